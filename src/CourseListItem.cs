/*
 * A row for one course. It shows the course's name and icon and labels its button enroll or switch
 * by enrollment. A click opens the lobby's CourseModal with this course and its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;
using Valderix;

public class CourseListItem : MonoBehaviour {

    private const string LOBBY_OBJECT_NAME = "LobbySceneObject";

    private const string SWITCH_STRING = "Course/SwitchCourse";
    private const string ENROLL_STRING = "Course/EnrollCourse";

    public Image imgCourseImage;
    public Text txtCourseName;
    public Button btnSwitch;
    public Text txtBtn;

    private Course _course;

    public void SetCourse(Course course) {
        _course = course;

        // Needs a scene object named LobbySceneObject that carries a CourseLobby component.
        CourseModal courseModal = GameObject.Find (LOBBY_OBJECT_NAME).GetComponent<CourseLobby> ().courseModal;

        // Skips the icon both for null and for the literal string "null".
        if (course.icon_url != "null" && course.icon_url != null) {
            ImageUtil.SetImageSpriteFromeUrl (course.icon_url, imgCourseImage);
        }

        txtCourseName.text = _course.course_name;

        if (btnSwitch != null) {
            btnSwitch.onClick.AddListener (() => {
                courseModal.ShowPanel ();
                // The sprite is read at click time, not when the row is set up.
                courseModal.SetCourse (_course, imgCourseImage.sprite);
            });
        }

        txtBtn.text = ScriptLocalization.Get(!Singleton<CourseManager>.Instance.IsEnrolled(_course.id) ? ENROLL_STRING : SWITCH_STRING);
    }
}
