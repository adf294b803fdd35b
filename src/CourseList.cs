/*
 * A slide-down panel that lists whatever course set was last handed to SetCourses. Rows are
 * cleared before the panel slides in, rebuilt from that set once it has slid in, and cleared again
 * after it slides out. Each added row receives its Course through onCourseAdded. Initialize is
 * guarded, so Start and an outside caller set the panel up only once.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Collections.Generic;
using Valderix;

public class CourseList : SlideDownPanel {

    private const string PREFAB_LIST_PATH = "Prefabs/CourseLobby/CourseListItem";

    public ListViewLayout listCourse;
    public ScrollRect panel;
    public Text txtCourseType;

    private bool _isInitialized = false;

    /// <summary>
    /// Only read when the panel slides in, so SetCourses must be called before TogglePanel to take
    /// effect.
    /// </summary>
    private List<Course> _courses;

    protected override void beforePanelSlidedIn() {
        listCourse.ClearList ();
    }

    protected override void onPanelSlidedIn() {
        refreshCourse ();
    }

    protected override void onPanelSlidedOut() {
        base.onPanelSlidedOut ();
        listCourse.ClearList ();
    }

    void Start () {
        Initialize ();
    }

    public void SetCourses(List<Course> courses) {
        _courses = courses;
    }

    public void Initialize () {
        if (_isInitialized) {
            return;
        }

        // The list takes the scroll panel's size before InitProperties runs.
        listCourse.GetComponent<RectTransform> ().sizeDelta = new Vector2(
            panel.GetComponent<RectTransform> ().rect.width,
            panel.GetComponent<RectTransform> ().rect.height
        );

        base.init ();

        listCourse.InitProperties ();
        listCourse.ClearList ();
        listCourse.SetOnAddedEvent (onCourseAdded);

        btnBack.onClick.AddListener (() => {
            TogglePanel();
        });

        _isInitialized = true;
    }

    private void refreshCourse() {
        // If SetCourses was never called, _courses is null and the panel opens with an empty list.
        if (_courses != null) {
            foreach (var course in _courses) {
                listCourse.AddToList (PREFAB_LIST_PATH, course);
            }
        }
    }

    /// <summary>
    /// ListViewLayout calls this for each prefab it adds, where data is the object passed to
    /// AddToList.
    /// </summary>
    private void onCourseAdded(GameObject gameObject, object data, int order) {

        Course course = data as Course;
        CourseListItem courseItem = gameObject.GetComponent<CourseListItem> ();
        courseItem.SetCourse (course);

    }

    public void SetTitleText(string text) {
        txtCourseType.text = text;
    }
}
