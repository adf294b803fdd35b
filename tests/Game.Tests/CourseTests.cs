using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CourseTests : GameTest
{
	// The lobby screen: its items find the lobby by the name of the object it sits on.
	static void RegisterLobby()
	{
		EngineLoop.Build(() => {
			Resources.Register("Prefabs/CourseLobby/CourseItem", SceneKit.Add<CourseItem>("CourseItem").gameObject);
			CourseLobby lobby = MapScene.Screen<CourseLobby>("CourseLobby");
			lobby.name = "LobbySceneObject";
			foreach (ListViewLayout row in new[] { lobby.hotCourses, lobby.myCourses }) row._listview = row.transform;
			SceneKit.Add<Text>("Text", lobby.courseModal.btnConfirm.transform);
		});
	}

	// From the menu to the lobby (the button shows once the course lists are in, off the integrated course), until
	// it has settled: the course modal hidden, then the loading modal.
	static CourseLobby OpenLobby()
	{
		MainMenu menu = Object.FindObjectOfType<MainMenu>();
		Assert.True(RunUntil(() => menu.btnCourseLobby.gameObject.activeSelf));
		menu.btnCourseLobby.onClick.Invoke();
		CourseLobby lobby = null;
		Assert.True(RunUntil(() => (lobby = Object.FindObjectOfType<CourseLobby>()) != null
			&& !lobby.courseModal.gameObject.activeSelf && !Modal("ModalLoading").modalPanelObject.activeSelf));
		return lobby;
	}

	static CourseModal PressHotCourse(CourseLobby lobby, int row)
	{
		lobby.hotCourses.transform.GetChild(row).GetComponent<CourseItem>().btnCourse.onClick.Invoke();
		Assert.True(lobby.courseModal.gameObject.activeSelf);
		return lobby.courseModal;
	}

	[Theory]
	[InlineData(false, "/api/courses_lobby/enroll_course")]
	[InlineData(true, "/api/courses/switch_course/2")]
	public void PickingACourseMakesItCurrentAndReloadsTheMap(bool enrolled, string request)
	{
		var alice = World.ByName("alice");
		alice.User.current_course_id = alice.Gc.course_id = 3;
		alice.Courses = enrolled ? new List<int> { 2, 3 } : new List<int> { 3 };
		RegisterLobby();
		MapScene.Register(1);
		Assert.True(MapScene.Open());
		CourseLobby lobby = OpenLobby();
		// The hot row, newest first: Math 101, then the integrated course.
		CourseModal modal = PressHotCourse(lobby, 0);
		Assert.Equal("Math 101", modal.txtCourseName.text);
		Assert.Equal(Term(enrolled ? "Course/SwitchCourse" : "Course/EnrollCourse"), modal.btnConfirm.GetComponentInChildren<Text>().text);
		modal.btnConfirm.onClick.Invoke();
		Assert.True(RunUntil(() => MapScene.Loaded && CourseManager.Instance.CurrentCourse()?.course_code == "MATH101", 30));
		Assert.Equal(2, alice.User.current_course_id);
		Assert.Contains(request, World.Requests);

		lobby = OpenLobby();
		lobby.currentCourse.btnCourse.onClick.Invoke();
		Assert.Equal("Math 101", lobby.courseModal.txtCourseName.text);
		Assert.False(lobby.courseModal.btnConfirm.gameObject.activeSelf);
	}

	// Alice on course 3, owning only the given course, opens the map and the first hot course's modal.
	CourseModal OpenFirstHotCourse(int ownCourse)
	{
		var alice = World.ByName("alice");
		alice.User.current_course_id = alice.Gc.course_id = 3;
		alice.Courses = new List<int> { ownCourse };
		RegisterLobby();
		MapScene.Register(1);
		Assert.True(MapScene.Open());
		return PressHotCourse(OpenLobby(), 0);
	}

	// The server no longer knows the course: its error stays on show, no reload follows, the course is unchanged.
	[Fact]
	public void ARefusedEnrolmentShowsTheErrorAndKeepsTheCourse()
	{
		var alice = World.ByName("alice");
		CourseModal modal = OpenFirstHotCourse(3);
		World.Courses.RemoveAt(1);
		int signIns = Asked("/api/sign_in");
		modal.btnConfirm.onClick.Invoke();
		Assert.True(RunUntil(() => MapScene.Tip == "COURSE_NOT_FOUND"));
		Assert.False(RunUntil(() => MapScene.Tip != "COURSE_NOT_FOUND" || Asked("/api/sign_in") > signIns, 2));
		Assert.Equal(3, alice.User.current_course_id);
		Assert.Equal("SCI101", CourseManager.Instance.CurrentCourse().course_code);
	}

	// Her course is not among her own courses: the lobby still opens and a course's modal is still filled in.
	[Fact]
	public void ACurrentCourseOutsideHerOwnStillLetsHerPickOne()
	{
		CourseModal modal = OpenFirstHotCourse(2);
		Assert.Equal("Math 101", modal.txtCourseName.text);
		Assert.Equal(Term("Course/SwitchCourse"), modal.btnConfirm.GetComponentInChildren<Text>().text);
	}
}
