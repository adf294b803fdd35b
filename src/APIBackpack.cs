/// <summary>
/// Builds the backpack requests. Each method appends an action and its numbers to MODULE as path
/// segments and wraps the URL in a ValderixRequest with no parameters and true as the third
/// argument. Callers then send the request, for example through RequestManager.DoQuery.
/// </summary>
public class APIBackpack {
  /// <summary>
  /// Set once, when the class is first initialized, so it keeps whatever ServerDef.HOST returned at
  /// that moment.
  /// </summary>
  public static string MODULE = ServerDef.HOST + "/api/backpack/";

  public static ValderixRequest ShopItems() {
    return new ValderixRequest(MODULE + "shop_items", null, true);
  }

  public static ValderixRequest MonsterTranslations() {
    return new ValderixRequest(MODULE + "monsters_translation", null, true);
  }

	public static ValderixRequest BuyItems(int monsterID, int quantity) {
    return new ValderixRequest(MODULE + "buy/" + monsterID.ToString() + "/" + quantity.ToString(), null, true);
	}

	public static ValderixRequest SellItems(int monsterID, int quantity) {
    return new ValderixRequest(MODULE + "sell/" + monsterID.ToString() + "/" + quantity.ToString(), null, true);
	}

	/// <summary>
	/// quantity defaults to 1, so UseItems(7) builds use/7/1.
	/// </summary>
	public static ValderixRequest UseItems(int monsterID, int quantity = 1) {
    return new ValderixRequest(MODULE + "use/" + monsterID.ToString() + "/" + quantity.ToString(), null, true);
	}

	/// <summary>
	/// Without a target the path ends at the monster id, as place/hx/hy/id; a target adds its two
	/// coordinates after the id.
	/// </summary>
	public static ValderixRequest PlaceItem(int monsterID, HexCoord coord, HexCoord target = null) {
    if (target == null)
      return new ValderixRequest(MODULE + "place/" + coord.hx + "/" + coord.hy + "/" + monsterID.ToString(), null, true);

    return new ValderixRequest(MODULE + "place/" + coord.hx + "/" + coord.hy + "/" + monsterID.ToString() + "/" + target.hx + "/" + target.hy, null, true);
	}
}
