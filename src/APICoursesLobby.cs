/*
 * Builds the course-lobby requests. The two lookups put the course code in the URL path, while
 * enrolling and joining send form parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class APICoursesLobby
{
  public static string MODULE = ServerDef.HOST + "/api/courses_lobby/";

  public static ValderixRequest GetCourses() {
    return new ValderixRequest(MODULE + "courses", null);
  }

  public static ValderixRequest GetCourseInfo(string course_code) {
    return new ValderixRequest(MODULE + "course_info/" + course_code, null);
  }

  /// <summary>
  /// The empty defaults are still added, so series_code and campaign_rewards are always sent, as
  /// empty strings when the caller omits them.
  /// </summary>
  public static ValderixRequest EnrollCourse(string course_code, string series_code = "", string campaign_rewards = "") {
    string url = MODULE + "enroll_course";
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("course_code", course_code);
    parameters.Add("series_code", series_code);
    parameters.Add("campaign_rewards", campaign_rewards);
    return new ValderixRequest(url, parameters);
  }

  /// <summary>
  /// role is sent as "student" unless the caller passes another value.
  /// </summary>
  public static ValderixRequest JoinIntegratedCourse(string role = "student") {
    string url = MODULE + "join_integrated_course";
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("role", role);
    return new ValderixRequest(url, parameters);
  }
}
