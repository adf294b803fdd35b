/*
 * Builds a mission from one JSON object in the constructor and answers simple questions about it:
 * whether it has a reward, whether it is finished, and which props entry the reward points to. The
 * reward and config values come from JSON arrays and are read by position.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class Mission {
	public Mission(JSONNode jsonData) {
		this.restoreFromJson (jsonData);
	}
	public int id { get; set;}
	public string name {get;set;}
	public string description {get;set;}
	public int dependentMissionId {get;set;}
	public int parentMissionId {get; set;}
	public float finishRatio{get;set;}
	public string remainTimeText{get;set;}
	public string mode{ get; set;}
	public string rewardName{get; set;}
	public string rewardPropsUrl{get; set;}
	public int rewardCount{ get; set; } 

	public const string MODE_DEFAULT = "default";
	public const string MODE_STUDY = "study";
	public const string MODE_QUIZ = "quiz";

	public string configType {get; set;}
	public string configCostEnergy {get; set;}
	public string configNeedCorrectRate {get; set;}

	public const string MTYPE_QSET =  "do_question_set";
	public const string MTYPE_TEACHING = "teaching";
	public const string MTYPE_GATHER = "gather_something";

	public bool HasReward() {
		return this.rewardName != null && this.rewardName != string.Empty;
	}

	/// <summary>
	/// Completion means finishRatio parsed as exactly 1.0, so a ratio such as 0.99 counts as not
	/// complete.
	/// </summary>
	public bool IsComplete ()
	{
		return this.finishRatio == 1.0f;
	}

	public Monster Reward() {
		return PropsManager.Instance.FindPropsByUrl (this.rewardPropsUrl);
	}

	protected void restoreFromJson(JSONNode data) {
		// If any read throws, the catch only logs it, so every field assigned after the failing
		// read keeps its default; for example, mode stays null.
		try {
			this.id = (data ["id"]).AsInt;
			this.name = data ["name"];
			this.description = data ["description"];
			this.dependentMissionId = data ["dependent_mission_id"].AsInt;
			this.parentMissionId = data ["parent_mission_id"].AsInt;
			// reward is read as an array: index 0 goes to rewardName, index 1 is the props URL
			// that Reward looks up, and index 2 is the count.
			this.rewardName = data["reward"][0];
			this.rewardPropsUrl = data["reward"][1];
			this.rewardCount =data["reward"][2].AsInt;
			this.finishRatio = data["finish_ratio"].AsFloat;
			this.remainTimeText = data["remain_time_txt"];
			this.configType = data["config"][0];
			this.mode = data ["mode"];
		}
		catch (Exception ex) {
			Debug.Log("Parse Mission Error:" + ex.Message);
		}
	}
}
