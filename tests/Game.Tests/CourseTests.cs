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

	// From the menu to the lobby (the button shows once the course lists are in, off the integrated course).
	static CourseLobby OpenLobby()
	{
		MainMenu menu = Object.FindObjectOfType<MainMenu>();
		Assert.True(RunUntil(() => menu.btnCourseLobby.gameObject.activeSelf));
		menu.btnCourseLobby.onClick.Invoke();
		CourseLobby lobby = null;
		Assert.True(RunUntil(() => (lobby = Object.FindObjectOfType<CourseLobby>()) != null));
		EngineLoop.Step();
		return lobby;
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
		lobby.hotCourses.transform.GetChild(0).GetComponent<CourseItem>().btnCourse.onClick.Invoke();
		Assert.Equal("Math 101", lobby.courseModal.txtCourseName.text);
		lobby.courseModal.btnConfirm.onClick.Invoke();
		Assert.True(RunUntil(() => MapScene.Loaded && CourseManager.Instance.CurrentCourse()?.course_code == "MATH101", 30));
		Assert.Equal(2, alice.User.current_course_id);
		Assert.Contains(request, World.Requests);

		lobby = OpenLobby();
		lobby.currentCourse.btnCourse.onClick.Invoke();
		Assert.Equal("Math 101", lobby.courseModal.txtCourseName.text);
		Assert.False(lobby.courseModal.btnConfirm.gameObject.activeSelf);
	}
}
