/*
 * Checks the saga map and the mission details panel built from saved progress. Each test writes
 * the tutorial stage, the per-level stars and any extra keys into PlayerPrefs before boot. It then
 * taps to play, lets the map settle for three seconds, and inspects the LevelButton components
 * collected from the nodes manager in level order. Later steps open a level's details through the
 * shared Global.CurrentLevelInfo, and sound checks count entries in the event manager's posted
 * list.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SagaMapTests
{
	static LevelButton[] Map(int stage, params int[] stars)
	{
		return Map(null, stage, stars);
	}

	/// <summary>
	/// Stars are stored per level index as finishedLevel_i. For example, Map(5, 3, 2, 0) means
	/// stage 5 with three stars on level 0, two on level 1, and a played level 2 with none. The
	/// more callback runs inside the same pre-boot setup to add extra keys. Inactive buttons are
	/// included, and sorting by levelID lines the array up with the level index.
	/// </summary>
	static LevelButton[] Map(Action more, int stage, params int[] stars)
	{
		TestScene.Boot(() =>
		{
			PlayerPrefs.SetInt("playedTutorial", stage);
			PlayerPrefs.SetInt("ShownAgeGate", 1);
			for (int i = 0; i < stars.Length; i++)
				PlayerPrefs.SetInt("finishedLevel_" + i, stars[i]);
			if (more != null)
				more();
		});
		MenuLogic.instance.TapToPlay();
		Engine.Run(3f);
		return SagaNodesManager.instance.GetComponentsInChildren<LevelButton>(true).OrderBy(b => b.levelID).ToArray();
	}

	/// <summary>
	/// A button counts as locked only when its lock icon is showing and it also rejects input.
	/// </summary>
	static bool Locked(LevelButton b)
	{
		return b.transform.Find("Icn_Lock").gameObject.activeSelf && !b.button.interactable;
	}

	static MissionDetails Open(int level)
	{
		// levelIndex is set on the fetched info before opening, so the panel and the later asserts
		// see the requested level.
		Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(level);
		Global.CurrentLevelInfo.levelIndex = level;
		MissionDetails.instance.Open();
		return MissionDetails.instance;
	}

	/// <summary>
	/// Counts posted sound events that exactly match the PlaySound prefix plus the event name.
	/// </summary>
	static int Posts(string e)
	{
		return Fabric.EventManager.Instance.Posted.Count(p => p == "PlaySound " + e);
	}

	static bool Posted(string e)
	{
		return Posts(e) > 0;
	}

	[Fact]
	public void MapShowsSavedProgress()
	{
		LevelButton[] b = Map(5, 3, 2, 0);
		Assert.True(TestScene.Open(PanelID.SagaMap));
		Assert.Equal(LevelsCSV.numberOfLevels, b.Length);
		// Only the three levels with saved progress get number labels, 1 to 3; the locked levels
		// are blank.
		Assert.Equal(new[] { "1", "2", "3", "", "" }, b.Take(5).Select(x => x.label.text));
		Assert.True(b[0].starImage_3.gameObject.activeSelf);
		Assert.True(b[1].starImage_2.gameObject.activeSelf && !b[1].starImage_3.gameObject.activeSelf);
		Assert.Contains("CompletedTransition", b[0].GetComponent<Animator>().triggers);
		// The third level, saved with 0 stars, is open but shows no star, while the two levels
		// after it are locked.
		Assert.False(Locked(b[2]) || b[2].starImage_1.gameObject.activeSelf);
		Assert.True(Locked(b[3]) && Locked(b[4]));
		Assert.Equal("Character_JacksonStorm", b[3].bossImage.sprite.name);
		Assert.Null(b[7].bossImage.sprite);
		Assert.Equal(0.01f, MenuLogic.instance.sagaMap.verticalNormalizedPosition, 4);
		Assert.False(MenuLogic.instance.thanksForPlayingMessage.activeSelf);
	}

	[Fact]
	public void AllCompleteUntilDismissed()
	{
		// With levels 0 to 7 each at one star, both the thanks message and the all-complete popup
		// show. After the dismissal is reported and the nodes are re-enabled, only the thanks
		// message remains, and AllNodesComplete is saved as 1.
		Map(5, 1, 1, 1, 1, 1, 1, 1, 1);
		MenuLogic menu = MenuLogic.instance;
		Assert.True(menu.thanksForPlayingMessage.activeSelf && menu.allLevelsCompletePopup.activeSelf);
		menu.allLevelsCompletePopup.GetComponent<SagaNodeManagerNotifier>().AllCompleteMessageDismissed();
		menu.allLevelsCompletePopup.SetActive(false);
		GameObject nodes = SagaNodesManager.instance.gameObject;
		nodes.SetActive(false);
		nodes.SetActive(true);
		Assert.True(menu.thanksForPlayingMessage.activeSelf);
		Assert.False(menu.allLevelsCompletePopup.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("AllNodesComplete"));
	}

	[Theory]
	[InlineData(2, 1)]
	[InlineData(3, 2)]
	public void TutorialLeavesOneLevel(int stage, int level)
	{
		LevelButton[] b = Map(stage, 3, 2);
		// During the tutorial only one level is interactable: stage 2 leaves level 1 and stage 3
		// leaves level 2. Stage 2 also shows the play hand and starts the map scrolled to 12500;
		// stage 3 leaves it at 0.
		Assert.Equal(new[] { level }, b.Where(x => x.button.interactable).Select(x => x.levelID));
		Assert.Equal(0.7f, b[0].label.color.r, 3);
		Assert.Equal(stage == 2, MenuFTUEContainer.instance.levelTwoPlayFTUEHand.activeSelf);
		Assert.Equal(stage == 2 ? 12500f : 0f, SagaNodesManager.instance.transform.parent.parent.localPosition.y);
	}

	[Fact]
	public void ScrollToBottom()
	{
		LevelButton[] b = Map(5, 3);
		SagaNodesManager s = SagaNodesManager.instance;
		MenuFTUEContainer.instance.welcomeFTUE.SetActive(true);
		// Scrolling to the bottom hides the welcome prompt, disables every button and jumps the
		// scroll parent to -10700. Over the next 11 seconds it travels back up to between 12000
		// and 12500, and the stars prompt opens.
		s.FTUEScrollToBottom();
		Assert.False(MenuFTUEContainer.instance.welcomeFTUE.activeSelf || b.Any(x => x.button.interactable));
		Assert.Equal(-10700f, s.transform.parent.parent.localPosition.y);
		Assert.False(MenuFTUEContainer.instance.starsFTUE.activeSelf);
		Engine.Run(11f);
		Assert.InRange(s.transform.parent.parent.localPosition.y, 12000f, 12500f);
		Assert.True(MenuFTUEContainer.instance.starsFTUE.activeSelf && TestScene.Open(PanelID.FTUE));
	}

	[Fact]
	public void UnlockAllLevels()
	{
		LevelButton[] b = Map(5);
		Assert.True(Locked(b[1]));
		SagaNodesManager.instance.UnlockAllLevels();
		Assert.DoesNotContain(b, Locked);
		Assert.Equal("8", b[7].label.text);
	}

	[Theory]
	[InlineData(2, 0, LevelButton.StarGateType.GATE_NOT_ENOUGH_STARS)]
	[InlineData(3, 0, LevelButton.StarGateType.GATE_NOT_TAPPED)]
	[InlineData(2, 1, LevelButton.StarGateType.NO_GATE)]
	public void GateClick(int stars0, int tapped, LevelButton.StarGateType gate)
	{
		// Level index 4 carries a 6-star gate, and the stars before it are stars0 plus three
		// levels at 1. With stars0 at 2 that makes 5, short of 6, so the gate stays up. With 3 it
		// makes 6, and the gate waits for a tap. With 2 and Gate4Unlocked already 1, there is no
		// gate.
		LevelButton l = Map(() => PlayerPrefs.SetInt("Gate4Unlocked", tapped), 5, stars0, 1, 1, 1)[4];
		bool shut = gate != LevelButton.StarGateType.NO_GATE;
		Assert.Equal(gate, l.starGateType);
		Assert.Equal("6", l.starGateNumber.text);
		Assert.Equal(shut, l.starGate.activeSelf);
		Assert.Equal(shut, l.onUnlockParticles.activeSelf);
		int unlocks = Posts("SFX/UI/SagaMap/LevelUnlock");
		// A click on a gate that has enough stars sets Gate4Unlocked, hides the gate and posts one
		// unlock sound. A click on a short gate shows the more-stars panel instead. Only an
		// ungated click opens the race panel, with levelIndex 4.
		l.Clicked();
		bool short6 = gate == LevelButton.StarGateType.GATE_NOT_ENOUGH_STARS;
		Assert.Equal(short6, SagaNodesManager.instance.moreStarsRequiredPanel.activeSelf);
		Assert.Equal(!short6, PlayerPrefs.GetInt("Gate4Unlocked") == 1);
		Assert.Equal(gate == LevelButton.StarGateType.GATE_NOT_TAPPED, !l.starGate.activeSelf && Posts("SFX/UI/SagaMap/LevelUnlock") == unlocks + 1);
		Assert.Equal(!shut, MissionDetails.instance.racePanel.activeInHierarchy);
		if (!shut)
			Assert.Equal(4, Global.CurrentLevelInfo.levelIndex);
	}

	[Fact]
	public void TutorialClickStartsRace()
	{
		LevelButton[] b = Map(2, 3);
		// At tutorial stage 2 a level click skips the details panel and goes straight to the race,
		// loading Interum and then the tutorial scene within five seconds.
		b[1].button.onClick.Invoke();
		Assert.Equal(1, Posts("SFX/UI/SagaMap/SelectLevel"));
		Assert.False(MissionDetails.instance.gameObject.activeSelf);
		Assert.Equal(1, Global.CurrentLevelInfo.levelIndex);
		Engine.Run(5f);
		Assert.Equal(new[] { "MainMenu", "Interum", "Tutorial_02" }, Engine.LoadedScenes.ToArray());
	}

	[Fact]
	public void RacePanel()
	{
		Map(5, 3, 2, 1);
		MissionDetails d = Open(2);
		Assert.False(d.bossPanel.activeSelf);
		Assert.Equal("3", d.raceHeaderLabel.text);
		Assert.Equal("Collect lugnuts", d.raceObjectiveLabel.text);
		Assert.Equal(new[] { "40", "70", "100", "75", "150", "225" }, d.raceTargetLabels.Concat(d.raceRewardLabels).Select(t => t.text));
		// Level 2, saved with one star, fills the progress slider to about a third, and after a
		// frame only the first node is marked as reached.
		Assert.Equal(0.33f, d.progressSlider.value, 3);
		Assert.False(d.dailyRewardButton.activeSelf);
		Engine.Frame();
		Assert.Equal(new[] { true, false }, d.progressNodes.Take(2).Select(n => n.triggers.Contains("NodeReachedIdle")));
		Assert.True(Posted("DX/LevelDetails/ShownEarnings"));
	}

	[Fact]
	public void GachaRewardShowsABox()
	{
		Map(5);
		MissionDetails d = Open(5);
		Assert.Equal("Jump ramps", d.raceObjectiveLabel.text);
		// Level 5's third reward is a box, shown as two-line text instead of a number.
		Assert.Equal("Reward\nBox", d.raceRewardLabels[2].text);
	}

	[Theory]
	[InlineData(3, "vs. Jackson Storm", "10", "300")]
	[InlineData(7, "Make perfect shifts", "3", "600")]
	public void BossPanel(int level, string objective, string target1, string reward3)
	{
		// Level 3 holds 2 stars and level 7 holds 1, which sets how many boss nodes count as
		// reached. The shifting level shows a separate opponent name and hides the seconds marker
		// that the other boss level shows.
		Map(5, 0, 0, 0, 2, 0, 0, 0, 1);
		MissionDetails d = Open(level);
		bool shifts = level == 7;
		Assert.False(d.racePanel.activeSelf);
		Assert.Equal(objective, d.bossObjectiveLabel.text);
		Assert.Equal(shifts, d.bossNameText.gameObject.activeSelf);
		Assert.Equal(shifts ? "vs. River Scott" : objective, d.bossNameText.text);
		Assert.Equal(!shifts, d.bossRaceSeconds[0].activeSelf);
		Assert.Equal(target1, d.bossTargetLabels[0].text);
		Assert.Equal(reward3, d.bossRewardLabels[2].text);
		Assert.Equal(shifts ? 1 : 2, d.bossProgressNodes.Count(n => n.triggers.Contains("NodeReached")));
		Assert.True(Posted("DX/LevelDetails/BossRace"));
	}

	[Fact]
	public void PreRaceGarage()
	{
		Map(5, 3, 2, 1);
		MissionDetails d = Open(2);
		// Switching to pre-race hides the map, shows the current car with the boosts enabled, and
		// posts the change sound.
		d.OnSwitchToPreRace();
		Assert.False(d.sagaMap.activeSelf);
		Assert.True(Garage.instance.currentCar.activeSelf && d.boostsGroup.activeSelf && !d.boostsGroupDisabled.activeSelf);
		Assert.False(d.changeCarButtons[0].activeSelf);
		Assert.True(Posted("DX/CarBoostSelect/ChangeAdd"));
	}

	[Fact]
	public void TutorialForcesBooster()
	{
		// At tutorial stage 3 the pre-race step holds the player to the magnet boost. Only that
		// button is enabled, navigation is off, one magnet boost is supplied, and the usual change
		// sound is not posted.
		Map(3, 3, 2);
		MissionDetails d = Open(2);
		d.OnSwitchToPreRace();
		Assert.True(TestScene.Open(PanelID.FTUE) && MenuFTUEContainer.instance.magnetBoostFTUEHand.activeSelf);
		Assert.True(d.enableMagnetBoostButton.enabled);
		Assert.False(d.enableSpeedBoostButton.enabled || d.enableMultiplierBoostButton.enabled);
		Assert.False(d.playButton.interactable || d.closeButton.interactable || d.backButton.interactable);
		Assert.Equal(1, Inventory.MagnetBoostCount());
		Assert.False(Posted("DX/CarBoostSelect/ChangeAdd"));
	}

	[Fact]
	public void ServerDesignForcesMultiplierBooster()
	{
		// With the server design at stage 3, the forced boost is the multiplier instead, as the
		// looping hand animator shows.
		TestScene.Boot(() => PlayerPrefs.SetInt("playedTutorial", 3), ota: true);
		Assert.True(Engine.RunUntil(() => AssetBundleLoader.Instance.bundlesDownloaded, 10f));
		MissionDetails d = Open(2);
		d.OnSwitchToPreRace();
		Assert.True(MenuFTUEContainer.instance.multiplierBoostFTUEHandAnimator.GetBool("shouldLoop"));
		Assert.False(d.enableSpeedBoostButton.enabled || d.enableMagnetBoostButton.enabled || d.playButton.interactable);
		Assert.False(d.changeCarButtons[0].activeSelf);
	}

	[Fact]
	public void CarSelectOnBossRace()
	{
		Map(5, 3, 2, 1);
		// Unlocking a second car shows its change button on the boss level, so Next and Previous
		// move between the two cars.
		Inventory.UnlockCharacter("Character_Cruz");
		MissionDetails d = Open(3);
		d.ShowCarSelect();
		Assert.True(d.boostsGroupDisabled.activeSelf && !d.boostsGroup.activeSelf && !d.sagaMap.activeSelf);
		Assert.True(d.changeCarButtons[1].activeSelf);
		d.NextCar();
		Assert.Equal("Character_Cruz", Garage.instance.currentCar.name);
		d.PreviousCar();
		Assert.Equal("Character_McQueen", Garage.instance.currentCar.name);
		d.HideGarage();
		Assert.False(Garage.instance.currentCar.activeSelf);
		d.ShowSagamap();
		Assert.True(TestScene.Open(PanelID.SagaMap));
	}
}
