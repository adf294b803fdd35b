/*
 * Checks the map's messages, missions, rankings, user info and classes by building the user info
 * block with its panels, then pressing its buttons and reading the server's account and the rows
 * shown. SignIn puts a scene with the common objects in place and signs in through the account
 * manager's promise. Prefab builds and registers the row objects the panels load by path. Toggle
 * waits for a slide-down panel's private hidden flag to change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using StandInServer;
using Xunit;

// Messages, missions, rankings, user info and classes (SocialLiveTests.cs: notifications and live updates).
public partial class SocialTests : GameTest
{
	// Signs alice in as the sign-in screen does, in a scene holding the common objects.
	static void SignIn(int countryIndex = 0)
	{
		// The scene is registered and loaded and given one step before sign-in, so the common
		// objects exist when the provider runs.
		EngineLoop.RegisterScene("Social", () => Scenes.Common(countryIndex));
		UnityEngine.SceneManagement.SceneManager.LoadScene("Social");
		EngineLoop.Step();
		bool done = false;
		// The flag is set only when the sign-in promise resolves. A rejected sign-in leaves it
		// false and the assert fails.
		Singleton<AccountProviderManager>.Instance.DoSignIn(new ProviderDalteTo("alice", "secret")).Then(() => done = true);
		Assert.True(RunUntil(() => done));
	}

	static T Prefab<T>(string path) where T : Component
	{
		T item = null;
		EngineLoop.Build(() => {
			// The instance is built and registered under path. The panels load their rows from
			// that path.
			item = SceneKit.Add<T>();
			Resources.Register(path, item.gameObject);
		});
		return item;
	}

	// The map's user info block with its four panels wired in full, as the map screen holds them.
	static UserInfo BuildUserInfo()
	{
		UserInfo info = null;
		EngineLoop.Build(() => {
			info = new GameObject("UserInfo", typeof(RectTransform)).AddComponent<UserInfo>();
			info.messagePanel = SceneKit.Add<MessagePanel>(null, info.transform);
			info.missionPanel = SceneKit.Add<MissionPanel>(null, info.transform);
			info.rankingPanel = SceneKit.Add<RankingPanel>(null, info.transform);
			info.userInfoPanel = SceneKit.Add<UserInfoPanel>(null, info.transform);
			// Wire fills the rest of the block's parts. The ranking drop-down's list is wired on
			// its own, and the mission detail's close image and confirm text are added by hand.
			SceneKit.Wire(info);
			SceneKit.Wire(info.rankingPanel.dropDownList.dropDownMenu.listViewSelect);
			ModalMissionDetail detail = info.missionPanel.modalMissionDetail;
			detail.btnClose.image = detail.btnClose.gameObject.AddComponent<Image>();
			SceneKit.Add<Text>("Text", detail.btnConfirm.transform);
		});
		// A tenth of a second lets the built panels run their start before a test uses them.
		RunUntil(() => false, 0.1f);
		return info;
	}


	static bool Done(RSG.IPromise promise)
	{
		bool done = false;
		promise.Then(() => done = true);
		// Uses RunUntil's default wait. A promise that never resolves gives false.
		return RunUntil(() => done);
	}

	/// <summary>
	/// GetComponentsInChildren skips inactive children by default, so hidden rows are not counted.
	/// </summary>
	static T[] Shown<T>(Component list) where T : Component => list.GetComponentsInChildren<T>();

	[Fact]
	public void MessagesShowTabsUnreadMarksDetailAndDeletePrivate()
	{
		// Class membership is added before sign-in so the group tab has a message to show.
		World.ByName("alice").Classes.Add(1);
		MapScene.Register();
		Assert.True(MapScene.Open());
		Assert.True(RunUntil(() => Singleton<MessageCenter>.Instance.GetPrivateMessages().Count == 1));
		Prefab<MessageItem>("Prefabs/Map/Messages/ItemMessage");
		UserInfo info = BuildUserInfo();
		MessagePanel panel = info.messagePanel;

		info.btnMessage.onClick.Invoke();
		Assert.True(RunUntil(() => panel.IsLoaded()));
		// The first tab holds a single unread welcome message.
		MessageItem welcome = Assert.Single(Shown<MessageItem>(panel.listView));
		Assert.Equal("Welcome", welcome.txtTitle.text);
		Assert.True(welcome.btnUnread.gameObject.activeSelf);

		panel.toggleGroupMsg.isOn = true;
		MessageItem homework = Assert.Single(Shown<MessageItem>(panel.listView));
		Assert.Equal("Homework", homework.txtTitle.text);
		// Group messages offer no delete button.
		Assert.False(homework.btnDelete.gameObject.activeSelf);

		panel.togglePrivateMsg.isOn = true;
		MessageItem hello = Assert.Single(Shown<MessageItem>(panel.listView));
		Assert.Equal("Hello Rival", hello.txtTitle.text);
		// Opening the private message fills the detail and clears its unread marker.
		hello.bntMessageItem.onClick.Invoke();
		Assert.Equal("Rival", panel.modalMsgDetail.txtSender.text);
		Assert.Equal("Rival says hi.", panel.modalMsgDetail.txtContent.text);
		Assert.False(hello.btnUnread.gameObject.activeSelf);

		panel.modalMsgDetail.btnDelete.onClick.Invoke();
		Modal("ModalConfirm")._btnPositive.onClick.Invoke();
		// Deleting after the confirm records message 11 on the server and empties the list.
		Assert.True(RunUntil(() => World.ByName("alice").DeletedMessages.Contains(11)));
		Assert.Empty(Shown<MessageItem>(panel.listView));

		panel.btnBack.onClick.Invoke();
		// Closing unloads the panel and stores the last check time.
		Assert.True(RunUntil(() => !panel.IsLoaded() && PreferenceManager.LastCheckMsgTime != ""));
	}

	/// <summary>
	/// Reads the panel's private hidden field through reflection, so the field name must stay as it
	/// is.
	/// </summary>
	static bool Hidden(SlideDownPanel panel) => (bool)typeof(SlideDownPanel).GetField("_isPanelHidden", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);

	// Presses the button and runs until the panel has slid in (open) or out.
	static void Toggle(SlideDownPanel panel, Button button, bool open)
	{
		button.onClick.Invoke();
		// Opening waits for Hidden to turn false, and closing waits for it to turn true.
		Assert.True(RunUntil(() => Hidden(panel) != open));
	}

	[Fact]
	public void MissionsStartQuitAndFinishOncePerPressAfterReopening()
	{
		SignIn();
		Prefab<MissionItem>("Prefabs/Map/Mission/MissionItem");
		UserInfo info = BuildUserInfo();
		MissionPanel panel = info.missionPanel;
		ModalMissionDetail detail = panel.modalMissionDetail;
		Account alice = World.ByName("alice");
		// Waits for exactly one mission row and returns it.
		MissionItem Item() { Assert.True(RunUntil(() => Shown<MissionItem>(panel.listView).Length == 1)); return Shown<MissionItem>(panel.listView)[0]; }

		// The panel is opened, closed and opened again before any action. The request count
		// further down shows each action still makes only two refreshes.
		Toggle(panel, info.btnMission, true);
		Toggle(panel, panel.btnBack, false);
		Toggle(panel, info.btnMission, true);
		Assert.Equal("First steps", Item().textMissionName.text);
		Item().missionItem.onClick.Invoke();
		detail.btnConfirm.onClick.Invoke();
		Assert.True(RunUntil(() => alice.MissionId == 1));

		// After a mission starts, the panel slides out on its own.
		Assert.True(RunUntil(() => Hidden(panel)));
		Toggle(panel, info.btnMission, true);
		Assert.True(Item().textTitle.gameObject.activeSelf);
		Item().missionItem.onClick.Invoke();
		int before = Asked("/api/missions/mission_list");
		detail.btnConfirm.onClick.Invoke();
		Modal("ModalConfirm")._btnPositive.onClick.Invoke();
		Assert.True(RunUntil(() => alice.MissionId == 0));
		// A second's wait gives any extra refresh time to arrive before the count.
		RunUntil(() => false, 1f);
		// One refresh from the mission action and one from the panel's handler, however often it was opened.
		Assert.Equal(before + 2, Asked("/api/missions/mission_list"));

		// Setting the progress on the server to 2 makes the next confirm finish the mission.
		alice.MissionId = 1;
		alice.MissionProgress = 2;
		Toggle(panel, panel.btnBack, false);
		Toggle(panel, info.btnMission, true);
		Item().missionItem.onClick.Invoke();
		detail.btnConfirm.onClick.Invoke();
		Assert.True(RunUntil(() => alice.DoneMissions.Contains(1) && Item().textMissionName.text == "Quiz time"));
		// Finishing gives two of item 4 and moves on to the next mission.
		Assert.Equal(2, alice.Bag[4].count);
	}

	[Fact]
	public void RankingsShowEachTypeAndScopeAndAClassWithNoRowsShowsNone()
	{
		World.ByName("alice").Classes.Add(1);
		SignIn();
		// Rankings are loaded before the panel is built, so it has data when it opens.
		Assert.True(Done(Singleton<RankingDataManager>.Instance.RefreshRankings()));
		Prefab<ListViewSimple>("Prefabs/Map/Ranking/BlockRanks");
		foreach (string row in new[] { "No1", "No2", "No3", "Self", "General" }) Prefab<RankItem>("Prefabs/Map/Ranking/Rank" + row);
		ToggleButton toggle = Prefab<DropDownMenuItem>("Prefabs/GUI/DropDownList/DropDownMenuItem").toggleButton;
		toggle.targetGraphic = SceneKit.Add<Image>("Off", toggle.transform);
		toggle.graphic = SceneKit.Add<Image>("On", toggle.transform);
		UserInfo info = BuildUserInfo();
		RankingPanel panel = info.rankingPanel;
		string[] Rows()
		{
			// Waits half a second for the rows to rebuild, then lists each as nickname and number.
			RunUntil(() => false, 0.5f);
			return panel.scrollContentFitter.GetComponentsInChildren<RankItem>().Select(r => r.textNickname.text + " " + r.textNumber.text).ToArray();
		}

		Toggle(panel, info.btnRanking, true);
		Assert.True(RunUntil(() => panel.scrollContentFitter.gameObject.activeSelf));
		Assert.Equal(new[] { "Alice 3", "Rival 3" }, Rows());
		panel.toggleAnswerRank.isOn = true;
		Assert.Equal(new[] { "Alice 0", "Rival 0" }, Rows());
		// Turning off the self-rank toggle leaves these two rows unchanged.
		panel.toggleWorldSelfRank.isOn = false;
		Assert.Equal(new[] { "Alice 0", "Rival 0" }, Rows());

		panel.dropDownList.btnOpenMenu.onClick.Invoke();
		RunUntil(() => false, 0.5f);
		panel.dropDownList.dropDownMenu.GetComponentsInChildren<DropDownMenuItem>().First(i => i.itemText.text == "Class 5A").toggleButton.isOn = true;
		panel.dropDownList.dropDownMenu.btnConfirm.onClick.Invoke();
		// The class picked from the drop-down has no rows for the answer ranking.
		Assert.Empty(Rows());
		panel.toggleTerritoryRank.isOn = true;
		Assert.Equal(new[] { "Alice 3", "Rival 3" }, Rows());
	}

	[Fact]
	public void FailedRankingMissionAndProfileLoadsHideTheLoadingModal()
	{
		SignIn();
		Prefab<MissionItem>("Prefabs/Map/Mission/MissionItem");
		UserInfo info = BuildUserInfo();
		MissionPanel missions = info.missionPanel;
		// Waits up to 3 seconds for the loading modal to hide.
		bool Unblocked() => RunUntil(() => !Modal("ModalLoading").modalPanelObject.activeSelf, 3f);

		// The rankings were never loaded.
		Toggle(info.rankingPanel, info.btnRanking, true);
		Assert.True(Unblocked());
		Toggle(info.rankingPanel, info.rankingPanel.btnBack, false);

		Toggle(missions, info.btnMission, true);
		Assert.True(RunUntil(() => Shown<MissionItem>(missions.listView).Length == 1));
		Shown<MissionItem>(missions.listView)[0].missionItem.onClick.Invoke();
		RunUntil(() => false, 0.3f);
		// The server token is changed, so the start request and the reopening list are refused.
		World.ByName("alice").Token = "expired";
		missions.modalMissionDetail.btnConfirm.onClick.Invoke();
		Assert.True(Unblocked());
		Toggle(missions, missions.btnBack, false);
		Toggle(missions, info.btnMission, true);
		Assert.True(Unblocked());
		// Reopening the panel shows the server's error code once the loading modal is gone.
		Assert.Equal("NOT_SIGNED_IN", Modal("ModalMessage")._message.text);
		Toggle(missions, missions.btnBack, false);

		Toggle(info.userInfoPanel, info.btnProfile, true);
		Assert.True(Unblocked());
	}

	[Fact]
	public void UserInfoShowsThePlayersDataRanksAndJoinedClasses()
	{
		World.ByName("alice").Classes.Add(1);
		SignIn();
		Assert.True(Done(Singleton<RankingDataManager>.Instance.RefreshRankings()));
		UserInfo info = BuildUserInfo();
		UserInfoPanel panel = info.userInfoPanel;

		Toggle(panel, info.btnProfile, true);
		Assert.True(RunUntil(() => panel.txtClassName.text == "Class 5A"));
		Assert.Equal(new[] { "500", "3", "1", "Ms. Lee", "avatar_1" },
			new[] { panel.txtMonmey.text, panel.txtLands.text, panel.txtLandsRank.text, panel.txtLeaderName.text, panel.imgCharacter.sprite.name });
		// With the default country the seat number field stays hidden.
		Assert.False(panel.joinClassPanel.ifSeatNumber.gameObject.activeSelf);
	}

	[Fact]
	public void JoinClassTellsWrongCodeWrongSeatAlreadyJoinedAndRefreshesTheClasses()
	{
		Account alice = World.ByName("alice");
		// The course is set on both the user and the character before signing in with country
		// index 1, which shows the seat number field.
		alice.User.current_course_id = alice.Gc.course_id = 2;
		SignIn(countryIndex: 1);
		Prefab<ClassItem>("Prefabs/Map/UserInfo/ClassItem");
		UserInfo info = BuildUserInfo();
		UserInfoPanel panel = info.userInfoPanel;
		JoinClassPanel join = panel.joinClassPanel;
		Modal tip = Modal("ModalTip");
		string Join(string code, string seat)
		{
			join.ifClassCode.text = code;
			join.ifSeatNumber.text = seat;
			// The tip is cleared before each press, so the wait catches the new message and not
			// the last one.
			tip._message.text = "";
			join.btnConfirm.onClick.Invoke();
			Assert.True(RunUntil(() => tip._message.text != ""));
			return tip._message.text;
		}

		Toggle(panel, info.btnProfile, true);
		panel.btnJoinClass.onClick.Invoke();
		Assert.True(join.ifSeatNumber.gameObject.activeInHierarchy);
		Assert.Equal("Wrong class code.", Join("NOPE", "1"));
		Assert.Equal("Wrong seat number.", Join("CLASS5A", "99"));
		Assert.Equal("You joined the class.", Join("CLASS5A", "5"));
		tip._btnPositive.onClick.Invoke();
		Assert.True(RunUntil(() => panel.txtClassName.text == "Class 5A" && !join.gameObject.activeSelf));
		// The server records the seat of the character that joined under key 1005.
		Assert.Equal(alice.Gc.id, World.Seats[1005]);
		panel.btnJoinClass.onClick.Invoke();
		// The code in lower case names the same class, so the answer is already joined.
		Assert.Equal("You have already joined this class.", Join("class5a", "6"));

		Toggle(panel.classesPanel, panel.btnShowClasses, true);
		ClassItem row = Assert.Single(panel.classesPanel.content.GetComponentsInChildren<ClassItem>());
		Assert.Equal("Class 5A Ms. Lee", row.txtClassname.text + " " + row.txtTeacherName.text);
	}
}
