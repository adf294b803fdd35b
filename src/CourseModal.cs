/*
 * A bouncing modal that shows one course's image, name and scrollable description with a confirm
 * button. SetCourse fills it and chooses the button: hidden for the current course, switch for an
 * enrolled course, enroll otherwise. ShowPanel activates the object before scaling in, and
 * HidePanel deactivates it only after scaling out. Both actions show a loading modal, call
 * CourseManager, and reload the map scene on success.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;
using Pathfinding.Serialization.JsonFx;
using RSG;
using UnityEngine.EventSystems;
using Valderix;

public class CourseModal : MonoBehaviour {

    /// <summary>
    /// This duration is used for both the scale-in and the scale-out.
    /// </summary>
    public const float SCALE_TIME_IN_SECONDS = 0.2f;
    private const string SWITCH_STRING = "Course/SwitchCourse";
    private const string ENROLL_STRING = "Course/EnrollCourse";

    public Button btnConfirm;
    public Button btnCancel;
    public Image imgCourse;
    public Text txtCourseName;
    public ScrollableText courseDescription;
    public GameObject bouncePanel;

    private Course _course;
    private bool _isInitialized = false;

    void Start () {
        Initialize ();
    }

    public void SetCourse(Course course, Sprite courseSprite) {

        // The button is re-enabled on every call because a previous call for the current course
        // may have hidden it.
        btnConfirm.gameObject.SetActive (true);

        // A null sprite keeps the image from the previous course.
        if (courseSprite != null) {
            imgCourse.sprite = courseSprite;
        }

        _course = course;

        courseDescription.SetContentText (_course.description);

        // Viewing the current course (when it is among the own courses) offers no action;
        // otherwise the label and handler depend on enrollment.
        if (Singleton<CourseManager>.Instance.CurrentCourse () != null && _course.id == Singleton<CourseManager>.Instance.CurrentCourse ().id) {
            
            btnConfirm.gameObject.SetActive (false);

        } else if (Singleton<CourseManager>.Instance.IsEnrolled(_course.id)) {

            btnConfirm.GetComponentInChildren<Text> ().text = ScriptLocalization.Get (SWITCH_STRING);
            changeEnrollButtonListener(switchCourse);

        } else {

            btnConfirm.GetComponentInChildren<Text> ().text = ScriptLocalization.Get (ENROLL_STRING);
            changeEnrollButtonListener(enrollCourse);

        }
            
        txtCourseName.text = _course.course_name;
    }

    public void Initialize () {
        if (_isInitialized) {
            return;
        }

        // The cancel button is optional, and a missing one adds no listener.
        courseDescription.Initialize ();

        if (btnCancel != null) {
            btnCancel.onClick.AddListener (() => {
                HidePanel();
            });
        }

        _isInitialized = true;
    }

    public IPromise HidePanel () {
        return Singleton<EffectUtil>.Instance.Scale (bouncePanel, SCALE_TIME_IN_SECONDS, false).Then (() => {
            gameObject.SetActive (false);
        });
    }

    public IPromise ShowPanel () {
        gameObject.SetActive (true);
        return Singleton<EffectUtil>.Instance.ScaleBounce (bouncePanel, SCALE_TIME_IN_SECONDS);
    }

    /// <summary>
    /// Removing first leaves exactly one handler, so reusing the modal for another course never
    /// runs the previous course's action.
    /// </summary>
    private void changeEnrollButtonListener(UnityAction action) {
        btnConfirm.onClick.RemoveAllListeners ();
        btnConfirm.onClick.AddListener (action);
    }

    private void switchCourse() {
        
        Singleton<ModalFactory>.Instance.ShowLoadingModal (ModalFactory.HasBackground.Yes);
        // On success the map scene is reloaded so the new course takes effect; on failure the
        // loading modal is closed and CourseManager's tip shows the error.
        Singleton<CourseManager>.Instance.SwitchCourse(_course.id).Then(() => {
            Singleton<MapSceneManager>.Instance.ReloadScene();
            Singleton<ModalFactory>.Instance.HideLoadingModal();
        }).Catch(err => {
            Singleton<ModalFactory>.Instance.HideLoadingModal ();
        });

    }

    private void enrollCourse() {
        
        // Enrollment sends course_code rather than id. The scene reloads before the loading modal
        // is hidden, and a failure only hides the modal.
        Singleton<ModalFactory>.Instance.ShowLoadingModal (ModalFactory.HasBackground.Yes);
        Singleton<CourseManager>.Instance.EnrollCourseByCode(_course.course_code).Then(() => {
            Singleton<MapSceneManager>.Instance.ReloadScene();
            Singleton<ModalFactory>.Instance.HideLoadingModal();
        }).Catch(err => {
            Singleton<ModalFactory>.Instance.HideLoadingModal ();
        });

    }

}
