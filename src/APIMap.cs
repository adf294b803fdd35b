/*
 * Builds the map requests. Only HexagonsData sends form parameters, passing the caller's
 * dictionary as it is; the others put any id or coordinates in the path.
 */
using System.Collections.Generic;

public static class APIMap
{
  public static string MODULE = ServerDef.HOST + "/api/map/";

	public static ValderixRequest TerrainData() {
    return new ValderixRequest(MODULE + "terrains", null);
  }
	
	public static ValderixRequest MonsterData() {
    return new ValderixRequest(MODULE + "monsters", null);
  }

  public static ValderixRequest MonsterInfo(int monsterID) {
    return new ValderixRequest(MODULE + "monsters/info/" + monsterID, null);
  }
	
	public static ValderixRequest MapSetting() {
    return new ValderixRequest(MODULE + "settings", null);
  }

  public static ValderixRequest HexagonsData(Dictionary<string, string> colArrayData) {
    return new ValderixRequest(MODULE + "hexagons", colArrayData);
  }

  public static ValderixRequest HexagonInfo(HexCoord hexCoord) {
    // Both coordinates are cast to int before they go into the path. This is the only map request
    // that passes an explicit timeout, 5f.
    return new ValderixRequest(MODULE + "hexagon_info/" + (int) hexCoord.hx + "/" + (int) hexCoord.hy, null, timeout: 5f);
  }
	
	public static ValderixRequest Refresh() {
    return new ValderixRequest(MODULE + "refresh", null);
  }
}
