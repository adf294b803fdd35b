/*
 * Builds the mission requests. Listing, starting and quitting use the /api/missions/ paths with
 * the id in the URL. Completion instead posts the id as the mid parameter under the separate
 * /mission/ path.
 */
using System.Collections.Generic;

public class APIMissions {
  
  public static string MODULE = ServerDef.HOST + "/mission/";
  public static string MODULE_API_BASE = ServerDef.HOST + "/api/missions/";

  public static ValderixRequest MissionLists() {
    return new ValderixRequest(MODULE_API_BASE + "mission_list", null);
  }

  public static ValderixRequest StartMission(int missionId) {
    return new ValderixRequest(MODULE_API_BASE + "start_mission/" + missionId, null);
  }

  public static ValderixRequest QuitMission(int missionId) {
    return new ValderixRequest(MODULE_API_BASE + "quit_mission/" + missionId, null);
  }
  
  /// <summary>
  /// 完成關卡(狀態已全部提交)
  /// </summary>
  public static ValderixRequest CompleteMission(int missionId) {
    string url = MODULE + "finish_mission";
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add("mid", missionId.ToString());
    // Passes all its optional arguments explicitly (true, 10f, 3, false), where the other mission
    // calls rely on the defaults.
    return new ValderixRequest(url, parameters, true, 10f, 3, false);
  }
}
