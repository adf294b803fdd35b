/*
 * Keeps the mission list and the current mission id as last reported by the server, and sends
 * start, quit and complete actions. Each action shows a loading modal, sends its request and, on
 * success, reloads the whole list. Local state is therefore changed only by parseMissionList and
 * reflects the latest server reply.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RSG;

public class MissionCenter : Singleton<MissionCenter>
{
	public const int MISSION_UNKNOW = -1;

	private List<int> currentMissionIDs = new List<int>();
	private List<Mission> missions = new List<Mission>();

	public bool HasOngoingMission()
	{
		return currentMissionIDs.Count > 0;
	}

	public Mission CurrentMission()
	{
		// Returns null until the list has loaded, or when the current id matches no listed
		// mission.
		return missions.Find(m => currentMissionIDs.Contains(m.id));
	}

	public string CurrentMissionMode()
	{
		return CurrentMission() != null ? CurrentMission().mode : string.Empty;
	}

	public List<int> CurrentMissionIDs()
	{
		return currentMissionIDs;
	}

	public List<Mission> AllMissions()
	{
		return missions;
	}

	public bool IsNoMission()
	{
		return missions.Count == 0;
	}

	public bool IsCurrentMission(int missionId)
	{
		return currentMissionIDs.Any(mid => mid == missionId);
	}

	/// <summary>
	/// Unlike HasOngoingMission, this also requires the current id to appear in the mission list.
	/// </summary>
	public bool HasInProgressMission()
	{
		return missions.Any(m => currentMissionIDs.Contains(m.id));
	}

	public IPromise RefreshMissionList()
	{
		ValderixRequest req = APIMissions.MissionLists();
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response => {
			parseMissionList(response.DataJSONObject());
			return Promise.Resolved();
		});
	}

	public IPromise StartMission(int missionId)
	{
		return sendMissionAction(APIMissions.StartMission(missionId));
	}

	public IPromise QuitMission(int missionId)
	{
		return sendMissionAction(APIMissions.QuitMission(missionId));
	}

	public IPromise FinishMission(int missionId)
	{
		return sendMissionAction(APIMissions.CompleteMission(missionId));
	}

	public IPromise QuitCurrentMission()
	{
		List<Func<IPromise>> quitApiChain = new List<Func<IPromise>>();
		// The quit calls are wrapped first and run one after another by Promise.Sequence. Each
		// quit refreshes the list, which clears currentMissionIDs, and that happens only after
		// this loop has finished.
		foreach (int missionID in CurrentMissionIDs()) {
			quitApiChain.Add(() => QuitMission(missionID));
		}
		return Promise.Sequence(quitApiChain);
	}

	private IPromise sendMissionAction(ValderixRequest req)
	{
		// The loading modal is hidden on success and on failure; a failure still rejects the
		// returned promise.
		Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.No, string.Empty);
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response => {
			// The returned promise resolves once the mission list is refreshed.
			IPromise refresh = RefreshMissionList();
			Singleton<PublisherDataManager>.Instance.ForceRefreshAll();
			Singleton<ModalFactory>.Instance.HideLoadingModal();
			return refresh;
		}).Catch(err => {
			Singleton<ModalFactory>.Instance.HideLoadingModal();
			throw err;
		});
	}

	private void parseMissionList(SimpleJSON.JSONNode jsonData)
	{
		currentMissionIDs.Clear();
		missions.Clear();

		// A value of 0 means no current mission, so currentMissionIDs holds at most one id.
		int currentMissionID = jsonData["current_mission_id"].AsInt;
		if (currentMissionID != 0) {
			currentMissionIDs.Add(currentMissionID);
		}

		SimpleJSON.JSONNode missionList = jsonData["missions"];
		for (int i = 0; i < missionList.Count; i++) {
			missions.Add(new Mission(missionList[i]));
		}
	}
}
