/*
 * Shows a course's icon and wires its button to open the lobby's course modal, passing the course
 * and the sprite shown at click time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CourseItem : MonoBehaviour {
	public Image courseImage;
	public Button btnCourse;
	private Course _course;
	
	private const string LOBBY_OBJECT_NAME = "LobbySceneObject";

	public void SetCourse(Course course)
	{
		// Skips loading when the URL is null or the literal text "null".
		if (course.icon_url != "null" && course.icon_url != null) {	
			ImageUtil.SetImageSpriteFromeUrl (course.icon_url, courseImage);
		}
		_course = course;
		addListener ();
	}
		
	private void addListener()
	{
		var courseModal = GameObject.Find (LOBBY_OBJECT_NAME).GetComponent<CourseLobby>().courseModal;
		if (btnCourse != null && courseModal != null) {
			// Clearing first keeps repeated SetCourse calls from stacking handlers.
			btnCourse.onClick.RemoveAllListeners ();
			btnCourse.onClick.AddListener(() => {	
					courseModal.ShowPanel();
					courseModal.SetCourse(_course, this.courseImage.sprite);
			});
		}
	}

}
