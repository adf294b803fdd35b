/*
 * Drives the hexagon map's lifecycle. InitMap subscribes to camera and hexagon events and moves
 * the camera to the selected hexagon or to the map centre. After that, each camera view change
 * renews the visible hexagons, and each hexagon update is passed on through MapUpdated. RefreshMap
 * pulls server data into map settings, hexagons, the current character, its backpack, fight checks
 * and messages. DestroyMap unsubscribes and clears the map setting, hexagons, selection and every
 * MapUpdated subscriber, so InitMap must run again, with a map setting in place, before the map is
 * used.
 */
using UnityEngine;
using RSG;

public class MapManager : Singleton<MapManager>
{
	public delegate void OnMapUpdated();
	public static event OnMapUpdated MapUpdated;

	public IPromise InitMap()
	{
		addListeners();
		return updateCameraView();
	}

	public  IPromise RefreshMap()
	{
		// Outside the HexagonMap screen no request is sent and the promise resolves at once.
		if (ScenesController.currentScreenName != "HexagonMap") {
			return Promise.Resolved();
		}

		ValderixRequest req = APIMap.Refresh();
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response => {
			return afterGetRefreshData(response);
		});
	}

	public IPromise DestroyMap()
	{
		removeListeners();
		// Setting the static event to null drops subscribers added by other classes too, not just
		// this one.
		MapUpdated = null;
		MapUtils.mapSetting = null;
		Singleton<HexagonManager>.Instance.ClearHexagons();
		Singleton<HexagonSelectManager>.Instance.ResetSelectedHexagon();
		return Promise.Resolved();
	}

	private IPromise updateMap()
	{
		// The renewal promise is not returned, so callers get an already resolved promise while
		// renewal and the sound still run.
		Singleton<HexagonManager>.Instance.RenewHexagonsInView().Then(() => {
			return afterMapViewUpdated();
		});
		return Promise.Resolved();
	}

	private IPromise updateCameraView()
	{
		Hexagon hexagon = Singleton<HexagonSelectManager>.Instance.selectedHexagon;
		// With nothing selected this reads mapSetting, so it must be set before InitMap.
		HexCoord hexCoord = hexagon == null ? MapUtils.mapSetting.centerCell : hexagon.hexCoord;
		return Singleton<CameraView>.Instance.MoveTo(hexCoord, 0.0f);
	}

	private void addListeners()
	{
		CameraView.ViewChangeCompleteSync += updateMap;
		HexagonManager.HexagonsUpdated += emitOnMapUpdated;
	}

	private void removeListeners()
	{
		CameraView.ViewChangeCompleteSync -= updateMap;
		HexagonManager.HexagonsUpdated -= emitOnMapUpdated;
	}

	private void emitOnMapUpdated()
	{
		if (MapUpdated != null) {
			MapUpdated();
		}
	}

	private IPromise afterMapViewUpdated()
	{
		Singleton<AudioController>.Instance.PlayMapFightingSound(1.0f);
		return Promise.Resolved();
	}

	private IPromise afterGetRefreshData(ServerResponse response)
	{
		SimpleJSON.JSONNode jsonMapSetting = response.DataJSONObject()["map_setting"];
		SimpleJSON.JSONNode jsonHexes = response.DataJSONObject()["hexagon_change"];
		SimpleJSON.JSONNode jsonGcData = response.DataJSONObject()["gc_data"];
		SimpleJSON.JSONNode jsonBackpackItems = response.DataJSONObject()["backpackitems"];

		ScheduledTask task = Singleton<MapSceneManager>.Instance.scheduledTaskManager.GetScheduledTask("ScheduledTaskRefreshMap");
		task.SetInterval(jsonMapSetting["refresh_interval"].AsInt);

		MapUtils.UpdateMapSetting(jsonMapSetting.ToString());
		Singleton<HexagonManager>.Instance.ParseHexagonData(jsonHexes);

		Gamecharacter gamecharacter = ORMModel<Gamecharacter>.UpdateAttributesFromJsonString(jsonGcData.ToString(), Singleton<UserManager>.Instance.CurrentGc());
		Singleton<MapMenu>.Instance.UpdateGcDataValues();
		gamecharacter.Save();

		gamecharacter.UpdateBackpackItems(jsonBackpackItems);

		Singleton<AttackManager>.Instance.FightingCheck();

		int new_msg_count = response.DataJSONObject()["new_msg_count"].AsInt;
		if (new_msg_count > 0) Singleton<MessageCenter>.Instance.RefreshAllMessages();

		return Promise.Resolved();
	}
}
