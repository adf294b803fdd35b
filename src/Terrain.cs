/*
 * Maps terrain rows in the ORM store and refreshes them from the server. Refresh fetches terrain
 * data, deserializes the array and hands it to Create, and FindByName and TerrainNameList query
 * the stored rows.
 */
using RSG;
using System.Collections.Generic;
using System.Linq;

public class Terrain : ORMModel<Terrain>
{
  public const string TERRAIN_KIND_WILD = "wild";
  public const string TERRAIN_NAME_OCEAN = "ocean";

  [SQLite4Unity3d.PrimaryKey]
  public int id { get; set; }

  public string kind { get; set; }

  public string name { get; set; }

  // 地塊階級
  public int tier { get; set; }

  // 最大生命力
  public int max_hp { get; set; }

  // 是否可以部署小怪
  public bool can_place_monster { get; set; }

  // 地塊種類 + 名稱
  public string key
  {
    get
    {
      // Empty when kind or name is empty; otherwise the two are joined by an underscore, e.g. kind
      // "wild" and name "ocean" give "wild_ocean".
      if (kind == string.Empty || name == string.Empty)
        return string.Empty;

      return kind + "_" + name;
    }
  }

  public static Terrain FindByName(string name)
  {
    return Find(terrain => terrain.name == name);
  }

  public static List<string> TerrainNameList()
  {
    return All().Select(t => t.name).ToList();
  }

  public static IPromise Refresh()
  {
    return RequestManager.Instance.DoQuery(APIMap.TerrainData())
        .Then(response => afterGetTerrainData(response));
  }

  private static IPromise afterGetTerrainData(ServerResponse response)
  {
    List<Terrain> terrains = DeserializeArrayFromString(response.DataJSONObject().ToString());

    Create(terrains, true);

    return Promise.Resolved();
  }
}
