/*
 * Keeps local lists of public, own and free courses from the server, each sorted by descending id.
 * It also keeps the current course and the integrated course's id. UpdateCoursesFromServer must
 * succeed before the getters and switch methods return anything useful. It parses the lists, picks
 * the current course from the user's course_id, then fetches the integrated course's id. Errors
 * there are shown as a tip and not rethrown. The switch and enroll methods send one request
 * through RequestManager and resolve with no value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;

public class CourseManager : Singleton<CourseManager>
{
	private const int UNKNOWN_COURSE_ID = -1;
	private const int DEFAULT_COURSE_COUNT = 10;

	private Course _currentCourse;
	
	private List<Course> _publicCourses = new List<Course>();
	private List<Course> _myCourses = new List<Course>();
	private List<Course> _freeCourses = new List<Course>();


	/// <summary>
	/// Stays -1 until getIntegratedCourseId succeeds; while it is -1, SwitchToIntegratedCourse
	/// rejects with a localized failure message.
	/// </summary>
	private int _integratedCourseId = UNKNOWN_COURSE_ID;

	public Course CurrentCourse()
	{
		return _currentCourse;
	}

	public List<Course> GetPublicCourses(int count = DEFAULT_COURSE_COUNT)
	{
		// Take gives at most count items from the id-descending cache, and ToList copies them, so
		// adding to or removing from the result leaves the cache unchanged.
		return _publicCourses.Take(count).ToList();
	}
	
	public List<Course> GetMyCourses(int count = DEFAULT_COURSE_COUNT)
	{
		return _myCourses.Take(count).ToList();
	}		
		
	public List<Course> GetFreeCourses(int count = DEFAULT_COURSE_COUNT)
	{
		return _freeCourses.Take(count).ToList();
	}

	public bool IsIntegratedCourse(int courseId)
	{
		// Checks only the first ten own courses, because GetMyCourses is called with its default
		// count.
		return GetMyCourses().Exists(c => c.id == courseId && c.course_code == Course.INTEGRATED_COURSE_CODE);
	}

	public IPromise SwitchToTaiwanCourse()
	{
		ValderixRequest req;
		// Since _myCourses is sorted by descending id, this finds the highest-id own course that
		// is not the integrated one.
		var toCourse = _myCourses.Find(c => c.course_code != Course.INTEGRATED_COURSE_CODE);
		// if toCourse != null, it means taiwan course exists, 
		// 		we switch course to toCourse
		// else toCourse does not exist,
		// 		we can not switch course, 
		// 		the only one way to get cource back is to request enroll api with course code in _freeCourses list.
		// 		so just pick one free course.

		if(toCourse == null)
		{
			// On a list sorted by descending id, Last is the free course with the lowest id; Last
			// throws InvalidOperationException if _freeCourses is empty.
			toCourse = _freeCourses.Last();
			req = APICoursesLobby.EnrollCourse(toCourse.course_code, string.Empty, string.Empty);
		}
		else
		{
			req = APICourses.SwitchCourse(toCourse.id);
		}

		return Singleton<RequestManager>.Instance.DoQuery(req).Then(res => 
		{
			return Promise.Resolved();
		});
	}

	public IPromise SwitchToIntegratedCourse()
	{
		if(_integratedCourseId == UNKNOWN_COURSE_ID) return Promise.Rejected(new Exception(I2.Loc.ScriptLocalization.Get("Request/Failed")));
		ValderixRequest req = APICourses.SwitchCourse(_integratedCourseId);
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(res => 
		{
			return Promise.Resolved();
		});
	}

	public IPromise UpdateCoursesFromServer()
	{
		ValderixRequest req = APICoursesLobby.GetCourses();
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response =>
		{
			return ParseResult(response.DataJSONObject());
		})
		.Then(() => 
		{
			// Runs only after the lists are parsed, so a failure in either step skips straight to
			// the Catch.
			return getIntegratedCourseId();
		})
		.Catch(err => 
		{
			// The error is shown and swallowed here, so callers see a resolved promise even when
			// loading failed.
			Singleton<ModalFactory>.Instance.ShowTip(err.Message);
		});
	}

	private IPromise getIntegratedCourseId()
	{
		ValderixRequest req = APICoursesLobby.GetCourseInfo(Course.INTEGRATED_COURSE_CODE);
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response =>
		{
			_integratedCourseId = response.DataJSONObject()["id"].AsInt;
			return Promise.Resolved();
		});
	}

	private IPromise ParseResult(SimpleJSON.JSONNode response)
	{
		_publicCourses = parseJsonToCourses(response["public_courses"].AsArray);
		_myCourses = parseJsonToCourses(response["own_courses"].AsArray);
		_freeCourses = parseJsonToCourses(response["free_courses"].AsArray);

		// Null when the user's course_id matches none of the own courses.
		_currentCourse = _myCourses.FirstOrDefault(c => c.id == UserManager.Instance.CurrentGc().course_id);
		return Promise.Resolved();
	}

	private List<Course> parseJsonToCourses(SimpleJSON.JSONArray array)
	{
		List<Course> courses = new List<Course>();
		foreach (SimpleJSON.JSONNode jsonData in array)
		{
			Course course = new Course();
			course.course_code = jsonData["course_code"].Value;
			course.course_name = jsonData["course_name"].Value;
			course.description = jsonData["description"].Value;
			course.id = jsonData["id"].AsInt;
			course.is_public = jsonData["is_public"].AsBool;
			course.language = jsonData["language"].Value;
			course.school_id = jsonData["school_id"].Value;
			// Both URLs sit one level deeper, inside a nested object under a "url" key.
			course.icon_url = jsonData["icon_url"]["url"].Value;
			course.intro_video_url = jsonData["intro_video_url"]["url"].Value;
			// If parsing fails, TryParse leaves the field at DateTime.MinValue.
			DateTime.TryParse(jsonData["start_datetime"].Value, out course.start_datetime);
			DateTime.TryParse(jsonData["end_datetime"].Value, out course.end_datetime);
			courses.Add(course);
		}

		return courses.OrderByDescending(c => c.id).ToList();
	}

	public IPromise EnrollCourseByCode(string code)
	{
		ValderixRequest req = APICoursesLobby.EnrollCourse(code, string.Empty, string.Empty);
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response =>
		{
			Singleton<ModalFactory>.Instance.ShowTip(I2.Loc.ScriptLocalization.Get("Map/UserInfo/Info/Class/ClassJoined"));
			return Promise.Resolved();
		})
		.Catch(err => 
		{
			Singleton<ModalFactory>.Instance.ShowTip(err.Message);
			// Rethrowing after the tip lets a caller's own Catch still run.
			throw err;
		});
	}

	public IPromise SwitchCourse(int ID)
	{
		ValderixRequest req = APICourses.SwitchCourse(ID);
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response =>
		{
			Singleton<ModalFactory>.Instance.ShowTip(I2.Loc.ScriptLocalization.Get("Course/CourseSwitched"));
			return Promise.Resolved();
		})
		.Catch(err => 
		{
			Singleton<ModalFactory>.Instance.ShowTip(err.Message);
			throw err;
		});
	}

	public bool IsEnrolled(int courseID)
	{
		// Like IsIntegratedCourse, this only sees the first ten own courses.
		return GetMyCourses().FirstOrDefault(c => c.id == courseID) != null;
	}
	
	/// <summary>
	/// check taiwan version: global build && not in integrated course.
	/// </summary>
	public bool IsTaiwanVersion()
	{
		// Any build whose country is not global never counts as this version, whatever the course.
		if(Singleton<BuildConfig>.Instance.Country != BuildConfig.COUNTRY_GLOBAL) return false;
		return !UserManager.Instance.CurrentGc().IsInIntegratedCourse();
	}
}
