/*
 * Runs the battle flow end to end against the test server's world. Each test first changes that
 * world (the account's sections, the questions, the map's lands) and then calls OpenMap, which
 * registers the AnswerQuestion prefab built here, opens the map scene and brings up the map
 * screen. PressFight then starts a fight on a land, and the test answers through the question
 * screen's buttons. Results are checked both on the screen's dashboard and in the server's stored
 * state. The Question, AnswerButton and Dashboard helpers work only while a QuestionView is in the
 * scene.
 */
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BattleTests : GameTest
{
	/// <summary>
	/// Looked up by name on every use, so each access sees the account as the test has changed it
	/// so far.
	/// </summary>
	StandInServer.Account Alice => World.ByName("alice");

	// The "AnswerQuestion" screen as its prefab holds it: the question view with its panels, the named labels and
	// bodies the code finds by name, and the answer buttons tagged "AnswerButton".
	static void RegisterAnswerQuestion()
	{
		// Everything is built inside EngineLoop.Build, and the view's parent is registered as the
		// prefab only after every child below is in place.
		EngineLoop.Build(() => {
			QuestionView view = MapScene.Screen<QuestionView>("AnswerQuestion");
			SceneKit.Wire(view);
			// These are plain named children. The explanation test later takes a UniWebView
			// component from ExplanationBody, and nothing built here adds one.
			new GameObject("QuestionBody").transform.SetParent(view.transform, false);
			new GameObject("ExplanationBody").transform.SetParent(view.transform, false);
			// Both result panels get the same three labels, though Dashboard reads them by name
			// only from resultNoProps.
			foreach (GameObject panel in new[] { view.resultNoProps, view.resultWithProps })
				foreach (string label in new[] { "TextAttack", "TextMoney", "LabelAttack" }) SceneKit.Add<Text>(label, panel.transform);
			SceneKit.Add<Image>("ImageAwardProp", view.resultWithProps.transform);
			// Four buttons are added for a single choice and three check buttons for the fill-in
			// blanks. AnswerButton and the fill-in test find them by the text in their Text child.
			AnswerButtons<Button>(view.panelAnswer.panelSelection.selections, 4);
			PanelDynaFillin fillin = view.panelAnswer.panelDynaFillin;
			AnswerButtons<CheckButton>(fillin.selections, 3);
			SceneKit.Wire(fillin.fillInModal);
			fillin.swipePage.content = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
			for (int i = 0; i < 2; i++) new GameObject("page" + i, typeof(RectTransform)).transform.SetParent(fillin.swipePage.content, false);
			view.gameObject.SetActive(false);
			// The parent, not the view, is registered, so the prefab is the whole screen root with
			// the question view left inactive inside it.
			Resources.Register("Prefabs/Scenes/AnswerQuestion", view.transform.parent.gameObject);
		});
	}

	/// <summary>
	/// Adds count buttons named Answer0 to Answer(count-1), each tagged AnswerButton and given a
	/// child Text. T is Button or a subclass of it, such as CheckButton.
	/// </summary>
	static void AnswerButtons<T>(GameObject parent, int count) where T : Button
	{
		for (int i = 0; i < count; i++) {
			T button = SceneKit.Add<T>("Answer" + i, parent.transform);
			button.tag = "AnswerButton";
			SceneKit.Add<Text>("Text", button.transform);
		}
	}

	// Alice, doing the given sections (which decide her next question), on the map screen.
	void OpenMap(params int[] sections)
	{
		// Added before Launch, so the account already holds these sections when the game starts.
		Alice.DoingSections.AddRange(sections);
		// Cleared first, so later checks on LoadedUrls.Last() see only pages loaded in this
		// session.
		UniWebView.LoadedUrls.Clear();
		Launch();
		RegisterAnswerQuestion();
		MapScene.Register();
		Assert.True(MapScene.Open());
		Assert.True(MapScene.ToMap());
	}

	// Selects the land as a tap on it does and presses the attack/train button once the info panel shows it.
	static void PressFight(int x, int y)
	{
		HexagonInfoPanel panel = Singleton<HexagonInfoPanel>.Instance;
		// Clearing the owner text means the wait below passes only once the panel is filled for
		// this selection, not on text left from an earlier one.
		panel.landOwner.text = "";
		Singleton<HexagonSelectManager>.Instance.SelectHexagonOn(new HexCoord(x, y));
		Assert.True(RunUntil(() => panel.landOwner.text != ""));
		panel.btnAttack.onClick.Invoke();
	}

	static QuestionView Question => Object.FindObjectOfType<QuestionView>();

	/// <summary>
	/// All three must hold: the screen name, a QuestionView found in the scene, and its timer text
	/// active.
	/// </summary>
	static bool QuestionShown() => ScenesController.currentScreenName == "AnswerQuestion" && Question != null && Question.textTimeRemain.gameObject.activeSelf;

	/// <summary>
	/// Matches the choice label in the button's Text. First throws when no button carries that
	/// label.
	/// </summary>
	static Button AnswerButton(string label) =>
		Question.panelAnswer.panelSelection.selections.GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == label);

	/// <summary>
	/// Reads a single receive of at most 4096 bytes and waits up to 15000 ms for it. On timeout it
	/// returns an empty string, so the Contains checks fail instead of hanging.
	/// </summary>
	static string Receive(ClientWebSocket socket)
	{
		var buffer = new byte[4096];
		var received = socket.ReceiveAsync(buffer, default);
		return received.Wait(15000) ? Encoding.UTF8.GetString(buffer, 0, received.Result.Count) : "";
	}

	static Text Dashboard(string label) => Question.resultNoProps.GetComponentsInChildren<Text>().First(t => t.name == label);

	// The choice is shown shuffled (a dynamic question): the label pressed maps back to the stored answer.
	[Fact]
	public void AttackAnswerRightDamagesTheLandAndTellsTheOwner()
	{
		OpenMap(1001);
		// Marks the first stored question dynamic after the map opens, so its choices come
		// shuffled when it is shown.
		World.Questions[0]["info"]["is_dynamic"] = true;
		using var rival = new ClientWebSocket();
		rival.ConnectAsync(new Uri(Environment.GetEnvironmentVariable(GameServerAddress.Setting).Replace("http", "ws")), default).Wait();
		// Registers this raw connection as game character 3, so the server's messages for that
		// character arrive on it.
		rival.SendAsync(Encoding.UTF8.GetBytes("{\"action\":\"registerClientInfo\",\"data\":{\"userGCId\":\"3\"}}"), WebSocketMessageType.Text, true, default).Wait();

		// Seeds Unity's random generator with 3 before the fight starts, so any use of it while
		// the question is shown repeats across runs.
		UnityEngine.Random.InitState(3);
		PressFight(6, 1);
		Assert.True(RunUntil(QuestionShown));
		Assert.True(ORMModel<QuestionChoice>.FindByID(101).is_dynamic);
		// Two receives are joined because the attack notice and the map refresh arrive as separate
		// messages, and the checks do not depend on their order.
		string told = Receive(rival) + Receive(rival);
		Assert.Contains("hexagon_attacked_by", told);
		Assert.Contains("refreshMap", told);
		string page = File.ReadAllText(PreferenceManager.QuestionTmpHtmlPath);
		Assert.Contains("How many sides", page);
		// The question page is written to a temporary file and loaded into the web view as a file
		// URL.
		Assert.Equal("file://" + PreferenceManager.QuestionTmpHtmlPath, UniWebView.LoadedUrls.Last());
		// Takes the one-character order label in front of the choice text 3. For <span
		// class="order">C</span> 3< it yields C.
		string label = Regex.Match(page, "<span class=\"order\">(\\w)</span> 3<").Groups[1].Value;
		Assert.NotEqual("B", label);

		// Game time runs ten times faster from here, so time-driven steps up to the result finish
		// sooner.
		Time.timeScale = 10;
		AnswerButton(label).onClick.Invoke();
		Assert.True(RunUntil(() => Dashboard("TextAttack").text != ""));
		Assert.Equal("60", Dashboard("TextAttack").text);
		Assert.Equal("10", Dashboard("TextMoney").text);
		Assert.Equal(90, World.Map[(6, 1)].Hp);
		// The fight room is cleared on the server once the answer is judged.
		Assert.Null(Alice.Room);

		Question.btnResultExit.onClick.Invoke();
		Assert.True(RunUntil(() => ScenesController.currentScreenName == "HexagonMap" && Question == null));
		// The map menu's money, 500 on the map before the fight, shows 510 once the reward of 10
		// is counted.
		Assert.True(RunUntil(() => MapMenu.Instance.textMoney.text == "510"));
	}

	[Fact]
	public void TrainAFillInAnswerHealsTheLand()
	{
		// The land loses 50 hp on the server before the map opens.
		World.Map[(4, 0)].Hp -= 50;
		// An answer in quotes reaches the server as typed.
		World.Questions[2]["key"][0].AsArray().Add("\"Four\"");
		// Section 10011 leads to a fill-in question, so the fill-in panel shows and the selection
		// panel stays hidden.
		OpenMap(10011);
		PressFight(4, 0);
		Assert.True(RunUntil(QuestionShown));
		PanelDynaFillin panel = Question.panelAnswer.panelDynaFillin;
		Assert.True(panel.gameObject.activeSelf);
		Assert.False(Question.panelAnswer.panelSelection.gameObject.activeSelf);

		// Pressing blank 1 opens the fill-in modal where that blank's answer is typed.
		panel.selections.GetComponentsInChildren<CheckButton>().First(b => b.GetComponentInChildren<Text>().text == "1").onClick.Invoke();
		Assert.True(RunUntil(() => panel.fillInModal.gameObject.activeSelf));
		// Typed with the quotes, matching the key added to the question above.
		panel.fillInModal.inputField.text = "\"Four\"";
		panel.fillInModal.btnConfrim.onClick.Invoke();
		Time.timeScale = 10;
		panel.btnSubmit.onClick.Invoke();
		Assert.True(RunUntil(() => Dashboard("TextAttack").text != ""));
		Assert.Equal("30", Dashboard("TextAttack").text);
		// The label switches to the heal wording because this is a train on the player's own land.
		Assert.Equal(Term("Room/ResultPanel/HealValue"), Dashboard("LabelAttack").text);
		// Max hp − 50 + 30 gives max hp − 20, which holds only because the land started at full
		// hp.
		Assert.Equal(World.MaxHp(World.Map[(4, 0)].TerrainId) - 20, World.Map[(4, 0)].Hp);
	}

	// With no quota and too few questions both at once, the no-quota message (the slip: both resolved).
	[Fact]
	public void AttackNeedsAQuestionSetQuotaAndQuestions()
	{
		// Section 999 leaves too few questions for a fight.
		OpenMap(999);
		Alice.Gc.quota = 0;
		PreferenceManager.HasDoingQset = false;
		PressFight(6, 1);
		// With no question set chosen, the tip asks for content first, before quota or question
		// count matter.
		Assert.True(RunUntil(() => Modal("ModalTip")._message.text == Term("Map/Tip/ChooseContentFirst")));

		PreferenceManager.HasDoingQset = true;
		// The same button is pressed again without selecting the land again.
		Singleton<HexagonInfoPanel>.Instance.btnAttack.onClick.Invoke();
		Assert.True(RunUntil(() => Modal("ModalMessage")._message.text == Term("Map/Tip/NoQuota")));

		Alice.Gc.quota = 20;
		Singleton<HexagonInfoPanel>.Instance.btnAttack.onClick.Invoke();
		// With the quota restored, the only block left is the lack of questions.
		Assert.True(RunUntil(() => Modal("ModalMessage")._message.text == Term("Map/Tip/NoEnoughQ")));
		// None of the three refusals opened a room or left the map.
		Assert.Null(Alice.Room);
		Assert.Equal("HexagonMap", ScenesController.currentScreenName);
	}

	[Fact]
	public void TimeRunningOutSubmitsAWrongAnswerAndEndsTheFight()
	{
		// Section 1002 gives a true/false question whose choices are labelled O and X.
		OpenMap(1002);
		PressFight(6, 1);
		Assert.True(RunUntil(QuestionShown));
		Assert.Equal(new[] { "O", "X" }, Question.panelAnswer.panelSelection.selections.GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text));

		// At 30 times speed the question timer runs out within the longer wait given to RunUntil,
		// with no button pressed.
		Time.timeScale = 30;
		Assert.True(RunUntil(() => Dashboard("TextAttack").text != "", 30));
		// The wrong-answer icon shows that the timeout was judged as a wrong answer.
		Assert.Equal("icon_wrong", Question.imgAniCorrectOrNot.sprite.name);
		Assert.Equal("0", Dashboard("TextAttack").text);
		Assert.Equal("0", Dashboard("TextMoney").text);
		Assert.Null(Alice.Room);

		// Back on the map, its refresh brings no fight to resume.
		Time.timeScale = 1;
		// Counted before Exit, so the wait below needs a refresh made after leaving the result.
		int refreshes = Asked("/api/map/refresh");
		Question.btnResultExit.onClick.Invoke();
		Assert.True(RunUntil(() => ScenesController.currentScreenName == "HexagonMap" && Question == null && Asked("/api/map/refresh") > refreshes));
		// For a further 2 the screen must not switch back to the question, because the refresh
		// resumed nothing.
		Assert.False(RunUntil(() => ScenesController.currentScreenName == "AnswerQuestion", 2));
	}

	[Fact]
	public void APrebuiltQuestionPageThenGiveUp()
	{
		// Section 1003 gives the picture question, and its page text is read from the same
		// temporary file.
		OpenMap(1003);
		PressFight(6, 1);
		Assert.True(RunUntil(QuestionShown));
		Assert.Contains("Which picture shows a cat?", File.ReadAllText(PreferenceManager.QuestionTmpHtmlPath));
		Question.btnQuitFighting.onClick.Invoke();
		Assert.True(RunUntil(() => Alice.Room == null && ScenesController.currentScreenName == "HexagonMap" && Question == null));
		// Locally, the character's room_id is reset to -1.
		Assert.Equal(-1, Singleton<UserManager>.Instance.CurrentGc().room_id);
	}

	[Fact]
	public void AnInterruptedFightResumesOnTheMapAndWinsTheMonster()
	{
		// The room's monster is the first one on land (6, 0). Its Hm is stored as HmId, and the
		// win then removes that monster from the land.
		int hm = World.Map[(6, 0)].Monsters[0].Hm;
		// The room ends 30 seconds from now, so the resumed timer shows at most 00:30.
		Alice.Room = new StandInServer.Room { Id = 9, X = 6, Y = 0, Type = 1, QuestionId = 4, HmId = hm, OrgOwner = 3, Ends = DateTime.UtcNow.AddSeconds(30) };
		// room_id 9 on the character points at the same room, and the map picks it up when it
		// opens.
		Alice.Gc.room_id = 9;
		// At 95 exp the win's experience takes the character up, and level_up_data is then 2.
		Alice.Gc.exp = 95;
		OpenMap();
		Assert.True(RunUntil(QuestionShown));
		Assert.True(Question.imgFightingMonster.activeSelf);
		Assert.StartsWith("00:", Question.textTimeRemain.text);
		// The timer text reads 00:ss, and Substring(3) takes ss; for example, 00:28 gives 28.
		Assert.True(int.Parse(Question.textTimeRemain.text.Substring(3)) <= 30);
		Assert.Contains("What do plants need", File.ReadAllText(PreferenceManager.QuestionTmpHtmlPath));

		Time.timeScale = 10;
		AnswerButton("2").onClick.Invoke();
		// Waits for the props result panel and for a sprite on its award image, because this win
		// awards a prop.
		Assert.True(RunUntil(() => Question.resultWithProps.activeSelf && GameObject.Find("ImageAwardProp").GetComponent<Image>().sprite != null));
		Assert.Equal("backpack_pic", GameObject.Find("ImageAwardProp").GetComponent<Image>().sprite.name);
		Assert.Equal(2, Singleton<AttackManager>.Instance.GetAttackResult().level_up_data);
		// Bag slot 1 then holds a count of 3.
		Assert.Equal(3, Alice.Bag[1].count);
		Assert.Empty(World.Map[(6, 0)].Monsters);
	}

	// Fights the rival's land at (6, 1) with a wrong answer and waits for the result.
	void AnswerRivalLandWrong()
	{
		OpenMap(1002);
		PressFight(6, 1);
		Assert.True(RunUntil(QuestionShown));
		Time.timeScale = 10;
		// X is the wrong choice here; the explanation page names O as the correct answer.
		AnswerButton("X").onClick.Invoke();
		Assert.True(RunUntil(() => Dashboard("TextAttack").text != ""));
	}

	[Fact]
	public void AWrongAnswerThenTheExplanation()
	{
		AnswerRivalLandWrong();
		Assert.Equal("0", Dashboard("TextMoney").text);
		// The wrong answer leaves the rival's land at its max hp and brings no money.
		Assert.Equal(World.MaxHp(World.Map[(6, 1)].TerrainId), World.Map[(6, 1)].Hp);

		Question.btnResultExplanation.onClick.Invoke();
		// The explanation is written to its own temporary page and loaded as explanation.html.
		Assert.True(RunUntil(() => Question.panelExplanation.activeSelf && UniWebView.LoadedUrls.Last().EndsWith("explanation.html")));
		string page = File.ReadAllText(PreferenceManager.QExplanationTmpHtmlPath);
		Assert.Contains("All four sides of a square are equal.", page);
		Assert.Contains(Term("Question/CorrectAnswer") + ": <span class='answer-text'>O</span>", page);
		Assert.True(RunUntil(() => GameObject.Find("ExplanationBody").GetComponent<UniWebView>().IsShown));
	}

	// The server cannot give the explanation at first: its error shows, and a later press fetches it.
	[Fact]
	public void AFailedExplanationCanBeAskedForAgain()
	{
		AnswerRivalLandWrong();
		// Id 0 on the second stored question makes the server answer QUESTION_NOT_FOUND.
		World.Questions[1]["id"] = 0;
		Question.btnResultExplanation.onClick.Invoke();
		Assert.True(RunUntil(() => MapScene.Tip == "QUESTION_NOT_FOUND"));
		Assert.False(Question.panelExplanation.activeSelf);

		// Restoring id 2 lets the next press of the same button fetch the explanation.
		World.Questions[1]["id"] = 2;
		Question.btnResultExplanation.onClick.Invoke();
		Assert.True(RunUntil(() => Question.panelExplanation.activeSelf && UniWebView.LoadedUrls.Last().EndsWith("explanation.html")));
	}
}
