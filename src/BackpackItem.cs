// One entry of a game character's backpack, built from the server's backpackitems list; not stored in SQLite.
public class BackpackItem {
	public int id { get; set; }
	public int count { get; set; }
	public int count_in_bag { get; set; }
	public int monster_id { get; set; }
	public int gamecharacter_id { get; set; }

	public Monster monster {
		get { return Singleton<PropsManager>.Instance.FindPropsByID(monster_id); }
	}
}
