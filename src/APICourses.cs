using UnityEngine;
using SimpleJSON;

public class APICourses
{
  public static string MODULE = ServerDef.HOST + "/api/courses/";

  public static ValderixRequest SwitchCourse(int courseId) {
    // Uses ValderixRequest's default flags since only URL and parameters are passed.
    return new ValderixRequest(MODULE + "switch_course/" + courseId.ToString(), null);
  }
}
