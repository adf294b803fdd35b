/*
 * A database-mapped game character record holding course, room, quota and score fields, plus two
 * public lists filled from server JSON. RefreshDoingQuestionSetIDs and UpdateBackpackItems clear
 * and rebuild those lists; GetBackpackItems and GetBackpackItemsByKind then filter the backpack by
 * released monsters and PropsManager kind lists, and SetBackpackItemQuantity edits entries in
 * place.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SQLite4Unity3d;
using RSG;
using System;
using I2.Loc;
using SimpleJSON;

public class Gamecharacter : ORMModel<Gamecharacter>
{
    /// <summary>
    /// 0 - uninitial, 
    /// 1 - from mission, 
    /// 2 - from hexagon, 
    /// (3 - integrated course - not using now)
    /// </summary>

    public const int QUESTION_SOURCE_MISSION = 1;
    public const int QUESTION_SOURCE_SECTION = 2;

    public List<int> doingQuestionSetIDs = new List<int>();
    public List<BackpackItem> backpackItems = new List<BackpackItem>();

    [PrimaryKey]
    public int id { get; set; }

    public int user_id { get; set; }

    public int course_id { get; set; }

    public int question_source { get; set; }

    public float quota { get; set; }

    public float quota_maximum { get; set; }

    public int exp { get; set; }

    public int level { get; set; }

    public int room_id { get; set; }

    public int cell_id { get; set; }

    public int character_id { get; set; }

    public int current_group_id { get; set; }

    public int daily_reward_progress { get; set; }

    public int dead_times { get; set; }

    public int hexagon_occupation { get; set; }

    public int hexagon_occupation_rank { get; set; }

    public int money { get; set; }

    public int problem_solving { get; set; }

    public int problem_solving_rank { get; set; }

    public int q_point { get; set; }

    public int sent_msg_count { get; set; }

    public string doing_question_sets { get; set; }

    /// <summary>
    /// [Ignore] keeps this property out of the SQLite table.
    /// </summary>
    [Ignore]
    public int currentQuestionSource { get; set; }

    /// <summary>
    /// Gets the character's backpack items by kind.
    /// </summary>
    /// <returns>The character's backpack items.</returns>
    /// <param name="kind">
    /// Monster, Land, Prop, All。
    /// </param>
    public List<BackpackItem> GetBackpackItemsByKind(string kind)
    {
        List<BackpackItem> items = GetBackpackItems ();
        // Any other kind string yields an empty list. Monster, Land and Prop start from
        // GetBackpackItems, so only released monsters remain; they also need count_in_bag above
        // zero, dropping negative counts that GetBackpackItems keeps, and a Monster whose kind is
        // in the matching PropsManager list.
        switch(kind){
        case "All":
            return items;
        case "Monster":
            return items.Where(b=>b.count_in_bag > 0 && Monster.All().Where(m => PropsManager.KINDS_IN_MONSTER.Contains(m.kind)).Any(mo => mo.id == b.monster_id)).ToList();
        case "Land":
            return items.Where(b=>b.count_in_bag > 0 && Monster.All().Where(m => PropsManager.KINDS_IN_LAND.Contains(m.kind)).Any(mo => mo.id == b.monster_id)).ToList();
        case "Prop":
            return items.Where(b=>b.count_in_bag > 0 && Monster.All().Where(m => PropsManager.KINDS_IN_PROP.Contains(m.kind)).Any(mo => mo.id == b.monster_id)).ToList();
        }
        return new List<BackpackItem> ();
    }

    public IPromise SetBackpackItemQuantity (int monsterID, int number)
	{
		// A missing entry is not added here; the returned promise comes from MapManager.RefreshMap
		// instead of a resolved one.
		BackpackItem item = backpackItems.FirstOrDefault(b => b.monster_id == monsterID);
		if (item != null) {
			item.count_in_bag = number;
			return Promise.Resolved ();
		} else {
            return Singleton<MapManager>.Instance.RefreshMap ();
		}
	}

	public void RefreshDoingQuestionSetIDs(JSONNode data)
	{
        // Ids arrive as string entries of a JSON array, e.g. ["12","7"] gives 12 and 7; the flag
        // is true for any nonempty array.
        PreferenceManager.HasDoingQset = (data.Count != 0);
		doingQuestionSetIDs.Clear ();
        for (int i = 0; i < data.Count; i++) {
            doingQuestionSetIDs.Add(Convert.ToInt32((string)data[i]));
		}
	}

	public void UpdateBackpackItems(JSONNode backpackItemsJson)
	{
		// The list is cleared first, so a value Convert.ToInt32 cannot parse throws and leaves the
		// list partly rebuilt.
		backpackItems.Clear ();
        for (int i = 0; i < backpackItemsJson.Count; i++)
		{
            JSONNode j = backpackItemsJson[i];
			BackpackItem backpackItem = new BackpackItem ();
            backpackItem.id = Convert.ToInt32((string)j["id"]);
            backpackItem.count = Convert.ToInt32((string)j["count"]);
            backpackItem.count_in_bag = Convert.ToInt32((string)j["count_in_bag"]);
            backpackItem.monster_id = Convert.ToInt32((string)j["monster_id"]);
            backpackItem.gamecharacter_id = Convert.ToInt32((string)j["gamecharacter_id"]);
			backpackItems.Add (backpackItem);
		}
	}

	public BackpackItem FindBackpackItemByMonsterId(int id)
	{
		return backpackItems.FirstOrDefault (b => b.monster_id == id);
	}

	public void LeaveRoom(){
        room_id = -1;
		Save ();
	}
		
	public List<BackpackItem> GetBackpackItems()
	{
		// Keeps items with a nonzero bag count whose monster id is among PropsManager's released
		// monsters.
		List<int> ids = Singleton<PropsManager>.Instance.GetReleasedMonster ().Select (s => s.id).ToList ();
		return backpackItems.Where (i => i.count_in_bag != 0).Where (b => ids.Contains (b.monster_id) ).ToList();
	}
		
	public void AddQuota(float value)
	{
		// Clamps only at the top, e.g. quota 8, maximum 10, adding 5 gives 10; a negative value
		// lowers quota with no floor.
		quota = quota + value;
		if (quota > quota_maximum) 
		{
			quota = quota_maximum;
		}
	}
		
	public bool hasCharacter {
		// A character_id of -1 counts as no character.
		get { return character_id != -1; }
	}

    public bool IsInIntegratedCourse(){
        return Singleton<CourseManager>.Instance.IsIntegratedCourse(this.course_id);
    }
}
