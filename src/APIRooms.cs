/*
 * Builds the battle-room requests. Most put their values in the URL path; Train sends x and y as
 * form parameters, and SubmitAnswer forwards the caller's answer parameters under the question id.
 */
using System.Collections.Generic;

public static class APIRooms
{
  public static string MODULE = ServerDef.HOST + "/api/rooms/";

  public static ValderixRequest ResumeFight() {
    return new ValderixRequest(MODULE + "resume_fight", null);
  }

	public static ValderixRequest GiveUp() {
    return new ValderixRequest(MODULE + "give_up", null);
  }

	public static ValderixRequest Attack(int x, int y, int hmId = -1, bool isSaveEnergyMode = false) {
    // The bool formats as True or False, so Attack(2, 5) builds attack/False/2/5. An hmId other
    // than -1 is added as one more segment.
    string url = MODULE + "attack/" + isSaveEnergyMode + "/" + x + "/" + y;

    if (hmId != -1)
      url += "/" + hmId;

    return new ValderixRequest(url, null);
  }

	public static ValderixRequest Train(int x, int y) {
    string url = MODULE + "train";
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("x", x.ToString());
    parameters.Add("y", y.ToString());

    return new ValderixRequest(url, parameters);
  }

	public static ValderixRequest SubmitAnswer(int qid, Dictionary<string, string> parameters) {
    return new ValderixRequest(MODULE + "submit/" + qid, parameters);
  }
}
