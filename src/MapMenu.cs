/*
 * Runs the map's top menu. On Start it wires the back, choose-content, shop and back-to-my-land
 * buttons, then fills the nickname, avatar and CurrentGc values from UserManager.
 * UpdateGcDataValues refreshes only the exp bar, power bar and money, so it can be called again
 * whenever those change. The nickname and avatar are set only at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Valderix.AnalyticsEvents;
using Pathfinding.Serialization.JsonFx;
using RSG;

public class MapMenu : Singleton<MapMenu> {
	public Button btnBack;
	public Button btnBackToMyLand;
	public Button btnChooseContent;
	public Button btnShop;
	public Text textNickname;
	public Text textMoney;
	public Text textLandLevel;
	public Button btnAvatar;
	public ValueBar powerBar;
	public Image expBar;
	public UserInfo info;
	public BackpackPanel backpackPanel;

	private void UpdatePowerBar() {
		powerBar.UpdateValueBar(Singleton<UserManager>.Instance.CurrentGc().quota, Singleton<UserManager>.Instance.CurrentGc().quota_maximum);
	}

	private void UpdateExpBar() {
		// For example, 50,000 exp fills 50,000 / 100,000 × 0.65 = 0.325; values above 100,000 go
		// past 0.65, and Unity clamps fillAmount at 1.
		float barMaximumExperience = 100000f;    // 100,000 單位量
		float barMaximumFillRate = 0.65f;        // 最大 65% 單位量
		if (expBar != null) {
			expBar.fillAmount = Singleton<UserManager>.Instance.CurrentGc().exp / barMaximumExperience * barMaximumFillRate;
		}
	}

	private void UpdateNickname() {
		if (textNickname != null) {
			textNickname.text = Singleton<UserManager>.Instance.CurrentUser().nickname;
		}
	}

	private void UpdateMoney() {
		if (textMoney != null) {
			textMoney.text = Singleton<UserManager>.Instance.CurrentGc().money.ToString();
		}
	}

	private void UpdateAvatarIcon() {
		if (btnAvatar != null) {
			string characterId = Singleton<UserManager>.Instance.CurrentGc().character_id.ToString();
			btnAvatar.image.sprite = Resources.Load<Sprite>("Images/Users/Characters/avatar_" + characterId);
			btnAvatar.image.color = new Color(255f, 255f, 255f, 255f);
			// The event logged depends on whether the user info panel is currently hidden, and the
			// backpack is closed before that panel toggles.
			btnAvatar.onClick.AddListener(() => {
				if (info.IsPanelHidden) {
					Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickAvatar());
				} else {
					Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickUserInfoAvatar());
				}
				backpackPanel.Hide();
				info.TogglePanel();
			});
		}
	}

	public void UpdateGcDataValues() {
		UpdateExpBar();
		UpdatePowerBar();
		UpdateMoney();
	}

	private void Start() {
		if (btnBack != null) {
			btnBack.onClick.AddListener(() => {
				backpackPanel.Hide();
				Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickBack());
				Singleton<ScenesController>.Instance.SwitchScreen("HexagonMap", "MainMenu");
			});
		}
		if (btnChooseContent != null) {
			btnChooseContent.onClick.AddListener(() => {
				Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickChooseContent());
				// Both choose-content and shop wait 0.3 s after the click before switching
				// screens.
				Singleton<TimerUtil>.Instance.WaitFor(0.3f).Then(() => {
					Singleton<ScenesController>.Instance.SwitchScreen("HexagonMap", "ContentChoose");
				});
			});
		}
		if (btnShop != null) {
			btnShop.onClick.AddListener(() => {
				Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickShop());
				Singleton<TimerUtil>.Instance.WaitFor(0.3f).Then(() => {
					Singleton<ScenesController>.Instance.SwitchScreen("HexagonMap", "Shop");
				});
			});
		}
		if (btnBackToMyLand != null) {
			btnBackToMyLand.onClick.AddListener(() => {
				// Without a map setting there is no centre cell to move to.
				if (MapUtils.mapSetting == null) {
					return;
				}
				Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickCompass());
				// The camera takes 0.5 s to reach the centre cell, and the centre hexagon is
				// selected only once that move resolves.
				Singleton<CameraView>.Instance.MoveTo(MapUtils.mapSetting.centerCell, 0.5f).
				Then(() =>
				{
					return Singleton<HexagonSelectManager>.Instance.SelectHexagonOn(MapUtils.mapSetting.centerCell);
				});
			});
		}
		UpdateNickname();
		UpdateAvatarIcon();
		UpdateGcDataValues();
	}
}
