/*
 * Sends content updates: UpdateDoingSection sends its section ids as one bracketed string, and
 * CoursePublisherData is sent with no parameters.
 */
using System.Collections.Generic;

public class APIContents {
  public static string MODULE = ServerDef.HOST + "/api/contents/";

  public static ValderixRequest UpdateDoingSection(List<int> sectionIDs) {
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    string sectionIDStr = "[";

    // The last id closes the bracket, so the list 3, 8 builds "[3,8]".
    for (int sectionIndex = 0; sectionIndex < sectionIDs.Count; sectionIndex++) {
      if (sectionIndex == sectionIDs.Count - 1)
        sectionIDStr += sectionIDs[sectionIndex].ToString() + "]";
      else
        sectionIDStr += sectionIDs[sectionIndex].ToString() + ",";
    }

    // An empty list never enters the loop, so the bracket is closed here, which gives "[]".
    if (sectionIDs.Count == 0)
      sectionIDStr += "]";

    parameters.Add("section_ids", sectionIDStr);

    return new ValderixRequest(MODULE + "update_doing_sections", parameters, false);
  }

  public static ValderixRequest CoursePublisherData() {
    return new ValderixRequest(MODULE + "course_publisher_data", null, false);
  }
}
