/*
 * Tests the content chooser, where the player goes down from publisher to subject, volume and
 * chapter, picks sections and confirms them to the server. OpenContentChoose registers the row
 * prefabs and the screen, then reaches the chooser through the main menu's content button.
 * OpenVolume continues past the hint and through the lists. Press waits for a row with a given
 * text, clicks it and steps the loop once before the next lookup. The tests check the picks saved
 * on the server account, the limit of twenty, and the tips shown.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ContentTests : GameTest
{
	// A list row: a button with its texts (name, parent path) and the Section the screen reads back.
	static void Block(string name)
	{
		// The row is registered as Prefabs/ContentChoose/<name>, with its Button on the same
		// object as the Section and two named Text children.
		Section row = SceneKit.Add<Section>(name);
		row.gameObject.AddComponent<Button>();
		SceneKit.Add<Text>("TextName", row.transform);
		SceneKit.Add<Text>("TextParent", row.transform);
		Resources.Register("Prefabs/ContentChoose/" + name, row.gameObject);
	}

	static ContentChoose OpenContentChoose()
	{
		EngineLoop.Build(() => {
			// One row kind for each level: publisher, subject, chapter and section.
			foreach (string name in new[] { "BlockPublisher", "BlockSubject", "BlockChapter", "BlockSection" }) Block(name);
			ContentChoose screen = MapScene.Screen<ContentChoose>("ContentChoose");
			SceneKit.Wire(screen);
			foreach (Button b in new[] { screen.btnConfirm, screen.btnPrevious }) SceneKit.Add<Text>("Text", b.transform);
			// The hint starts hidden, so the wait in OpenVolume only passes once the screen itself
			// shows it.
			screen.hintModal.SetActive(false);
			Resources.Register("Prefabs/Scenes/ContentChoose", screen.transform.parent.gameObject);
		});
		MapScene.Register();
		Assert.True(MapScene.Open());
		Object.FindObjectOfType<MainMenu>().btnContent.onClick.Invoke();
		Assert.True(RunUntil(() => ScenesController.currentScreenName == "ContentChoose"));
		return Object.FindObjectOfType<ContentChoose>();
	}

	// From the hint to choosing, down through the publisher and the subject to the volume's sections.
	static ContentChoose OpenVolume(string volume)
	{
		ContentChoose screen = OpenContentChoose();
		Assert.True(RunUntil(() => screen.hintModal.activeSelf));
		screen.btnChooseContent.onClick.Invoke();
		// Publishers are listed in the horizontal container; subjects, volumes and the lower
		// levels use the vertical one.
		Press(screen.hListViewContainer, "Valderix Press");
		Press(screen.vListViewContainer, "Math");
		Press(screen.vListViewContainer, volume);
		return screen;
	}

	static void Press(Transform list, string text)
	{
		// Waits for a Text with exactly this text, climbs from it to the nearest Button and clicks
		// it, then steps once so the click's effects run.
		Assert.True(RunUntil(() => list.GetComponentsInChildren<Text>().Any(t => t.text == text)));
		list.GetComponentsInChildren<Text>().First(t => t.text == text).GetComponentInParent<Button>().onClick.Invoke();
		EngineLoop.Step();
	}

	[Fact]
	public void ChosenSectionsAreSavedAndListed()
	{
		ContentChoose screen = OpenVolume("Math Volume 1");
		// Opening a chapter shows Select all, and Previous hides it again.
		Press(screen.vListViewContainer, "Numbers");
		Assert.True(screen.btnSelectAll.gameObject.activeSelf);
		screen.btnSelectAll.onClick.Invoke();
		Assert.True(screen.btnDeSelectAll.gameObject.activeSelf);
		screen.btnPrevious.onClick.Invoke();
		Assert.False(screen.btnSelectAll.gameObject.activeSelf);
		Press(screen.vListViewContainer, "Shapes");
		screen.btnConfirm.onClick.Invoke();
		Assert.True(RunUntil(() => World.ByName("alice").DoingSections.Count == 2));
		// The two saved ids are compared in sorted order, so the order of saving does not matter.
		Assert.Equal(new[] { 1002, 10011 }, World.ByName("alice").DoingSections.OrderBy(id => id));
		// Show mode lists the picks with their path.
		Assert.True(RunUntil(() => screen.vListViewContainer.GetComponentsInChildren<Text>().Any(t => t.text == "Counting")));
		// In show mode, each of the two picks shows a non-empty parent path.
		Assert.Equal(2, screen.vListViewContainer.GetComponentsInChildren<Text>().Count(t => t.name == "TextParent" && t.text != ""));
		Assert.True(PreferenceManager.HasDoingQset);
	}

	[Fact]
	public void PicksStopAtTwentyAndClearAllEmptiesThem()
	{
		// A volume of 21 sections, one more than may be picked.
		var units = new JsonArray();
		// Each unit is [id, name, order, empty list, volume id]; for i = 1 that is [2001, "Unit
		// 1", 1, [], 101], so all 21 units belong to volume 101.
		for (int i = 1; i <= 21; i++) units.Add(new JsonArray(2000 + i, "Unit " + i, i, new JsonArray(), 101));
		World.Seed["publishers"][0][2][0][2].AsArray().Add(new JsonArray(101, "Math Volume 2", 2016, 2, 0, 0, units));
		string overLimit = Term("ContentChoose/Tip/OverLimitMaxSection");
		ContentChoose screen = OpenVolume("Math Volume 2");
		// Select all on 21 sections checks only 20 and shows the over-limit tip.
		screen.btnSelectAll.onClick.Invoke();
		Assert.Equal(overLimit, MapScene.Tip);
		Assert.Equal(20, screen.vListViewContainer.GetComponentsInChildren<Section>().Count(s => s.GetChecked()));
		// The tip's positive button closes it, which clears MapScene.Tip.
		ModalFactory.Instance.modals[0]._btnPositive.onClick.Invoke();
		Assert.True(RunUntil(() => MapScene.Tip == ""));
		// A single press on the 21st section is refused the same way.
		Press(screen.vListViewContainer, "Unit 21");
		Assert.Equal(overLimit, MapScene.Tip);
		Assert.Equal(20, screen.vListViewContainer.GetComponentsInChildren<Section>().Count(s => s.GetChecked()));

		Assert.True(screen.btnDeSelectAll.gameObject.activeSelf);
		screen.btnDeSelectAll.onClick.Invoke();
		Assert.DoesNotContain(screen.vListViewContainer.GetComponentsInChildren<Section>(), s => s.GetChecked());
		// Confirming with nothing checked shows a tip and saves no sections.
		screen.btnConfirm.onClick.Invoke();
		Assert.Equal(Term("ContentChoose/Tip/AtLeastOneSection"), MapScene.Tip);
		Assert.Empty(World.ByName("alice").DoingSections);
	}

	// Show mode comes up at the start and on each Previous; each press of Previous still acts, and is logged, once.
	[Fact]
	public void PreviousFromChoosingActsOnce()
	{
		ContentChoose screen = OpenContentChoose();
		Singleton<BuildConfig>.Instance.EnvironmentIndex = 2; // a production build, which logs analytics
		Assert.True(RunUntil(() => screen.hintModal.activeSelf));
		// Cleared after the hint shows, so only the presses below are counted.
		UnityEngine.Analytics.Analytics.Events.Clear();
		for (int i = 0; i < 3; i++) {
			screen.btnChooseContent.onClick.Invoke();
			// Choose mode has hidden the Choose button before Previous is pressed.
			Assert.True(RunUntil(() => !screen.btnChooseContent.gameObject.activeSelf));
			screen.btnPrevious.onClick.Invoke();
		}
		Assert.Equal(3, UnityEngine.Analytics.Analytics.Events.Count(e => e.Value.Values.Contains("Previous")));
	}
}
