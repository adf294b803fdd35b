/*
 * The course lobby screen shows public ("hot") courses, the user's own courses, and the current
 * course. Start shows a loading modal, wires the lists and buttons, and fills the lists. It hides
 * the modal once the CourseModal's hide animation has finished. The "more" buttons give the shared
 * CourseList the same course set the lobby list uses, retitle it, and toggle it. UpdateCourses is
 * public and rebuilds both lists and the current course each time it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Valderix;


public class CourseLobby : MonoBehaviour {

    private const string KEY_HOT_COURSE = "Course/HotCourse";
    private const string KEY_MY_COURSE = "Course/MyCourse";

    /// <summary>
    /// A more button shows only when its list holds more than this many courses: 5 courses show it,
    /// 4 hide it.
    /// </summary>
    private const int COUNT_MORE = 4;

    private const string PREFAB_PATH = "Prefabs/CourseLobby/CourseItem";

    public ListViewLayout hotCourses;
    public ListViewLayout myCourses;
    public CourseList courseList;
    public CourseModal courseModal;
    public CourseItem currentCourse;
    public Button btnMoreHot;
    public Button btnMoreMine;
    public Button btnBack;
    public RectTransform hotContainer;
    public RectTransform mineContainer;


    void Start () {

        Singleton<ModalFactory>.Instance.ShowLoadingModal (ModalFactory.HasBackground.Yes);

        initialize ();
        // The modal starts by scaling out and deactivating itself. The loading modal closes when
        // that promise resolves.
        courseModal.HidePanel ().Then (() => {
            Singleton<ModalFactory>.Instance.HideLoadingModal ();
        });

    }

    private void initialize () {
        // The sizes come from the container rects and are set before InitProperties.
        hotCourses.SetSize (new Vector2(hotContainer.rect.width, hotContainer.rect.height));
        myCourses.SetSize (new Vector2(mineContainer.rect.width, mineContainer.rect.height));
    
        hotCourses.InitProperties ();
        hotCourses.SetOnAddedEvent (onCourseAdded);

        myCourses.InitProperties ();
        myCourses.SetOnAddedEvent (onCourseAdded);

        btnBack.onClick.AddListener (() => {
            Singleton<ScenesController>.Instance.BackToPreviousScreen ();
        });

        btnMoreHot.onClick.AddListener (() => {
            courseList.SetCourses (Singleton<CourseManager>.Instance.GetPublicCourses (10));
            courseList.SetTitleText (ScriptLocalization.Get (KEY_HOT_COURSE));
            courseList.TogglePanel ();
        });

        btnMoreMine.onClick.AddListener (() => {
            courseList.SetCourses (Singleton<CourseManager>.Instance.GetMyCourses (10));
            courseList.SetTitleText (ScriptLocalization.Get (KEY_MY_COURSE));
            courseList.TogglePanel ();
        });

        // The lists fill before courseModal and courseList are initialized. Their own Start also
        // calls Initialize, but the guard makes the second call do nothing.
        UpdateCourses ();

        courseModal.Initialize ();
        courseList.Initialize ();
    }

    /// <summary>
    /// The same row callback as in CourseList, but for CourseItem prefabs.
    /// </summary>
    private void onCourseAdded(GameObject gameObject, object data, int order) {

        Course course = data as Course;
        CourseItem courseItem = gameObject.GetComponent<CourseItem> ();
        courseItem.SetCourse (course);
    }

    public void UpdateCourses () {

        // Update hot courses

        hotCourses.ClearList ();

        // Each count makes its own CourseManager call, separate from the calls that fill the lists
        // below.
        bool hasMoreHotCourses = Singleton<CourseManager>.Instance.GetPublicCourses (10).Count > COUNT_MORE;
        btnMoreHot.gameObject.SetActive (hasMoreHotCourses);

        bool hasMoreMineCourses = Singleton<CourseManager>.Instance.GetMyCourses (10).Count > COUNT_MORE;
        btnMoreMine.gameObject.SetActive (hasMoreMineCourses);

        foreach (var course in Singleton<CourseManager>.Instance.GetPublicCourses (10)) {
            hotCourses.AddToList (PREFAB_PATH, course);
        }
            
        // Update mine courses

        myCourses.ClearList ();

        // Own courses use the same CourseItem prefab and callback as hot courses.
        foreach (var course in Singleton<CourseManager>.Instance.GetMyCourses (10)) {
            myCourses.AddToList (PREFAB_PATH, course);
        }

        // Update current course; none is shown when it is not among the own courses.

        if (Singleton<CourseManager>.Instance.CurrentCourse () != null) {
            currentCourse.SetCourse (Singleton<CourseManager>.Instance.CurrentCourse ());
        }
    }
}
