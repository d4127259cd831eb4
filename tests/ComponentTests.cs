/*
 * Tests single UI and gameplay components, some found in a booted scene and others built fresh
 * through Make. BootToMap saves a post-tutorial player with 50 lugnuts and stars on two levels.
 * ScreenFitting changes the static Screen size and orientation and restores portrait 1080 by 1920
 * in a finally block, because later code and other tests read the same values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
	/// <summary>
	/// The object stays inactive while wire sets fields, so whatever the component does on
	/// activation already sees them; extra component types come from parts.
	/// </summary>
	static T Make<T>(Action<T> wire, params Type[] parts) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name, parts);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		wire(c);
		go.SetActive(true);
		return c;
	}

	static string Text<T>() where T : Component
	{
		// Reads the Text on the same object as the first T that TestScene.Find returns.
		return TestScene.Find<T>().GetComponent<Text>().text;
	}

	static void BootToMap()
	{
		TestScene.Boot(() =>
		{
			PlayerPrefs.SetInt("playedTutorial", 3);
			PlayerPrefs.SetInt("ShownAgeGate", 1);
			PlayerPrefs.SetInt("lugnuts", 50);
			PlayerPrefs.SetInt("finishedLevel_0", 3);
			PlayerPrefs.SetInt("finishedLevel_1", 2);
		});
	}

	[Fact]
	public void CurrencyAndStarTexts()
	{
		BootToMap();
		Assert.Equal("50", MenuLogic.instance.textLugCurrency.text);
		Inventory.AddLugnuts(25, "test", true);
		MenuLogic.instance.UpdateCurrencyTextUI();
		Assert.Equal("75", MenuLogic.instance.textLugCurrency.text);

		MenuLogic.instance.TapToPlay();
		Engine.Frame();
		// The star total is 3 from finished level 0 plus 2 from level 1.
		Assert.Equal("5", Text<StarCountText>());
		PanelManager.Instance.EnableScreen(PanelID.MainNav);
		Assert.Equal("5", Text<FuelMaxDisplay>());
		Assert.Equal("75", Text<CoinDisplay>());

		// A cost of 76 against 75 lugnuts disables the button; at 75 it enables once the object is
		// switched off and on, so an equal balance is enough.
		Global.continueGameCost = 76;
		ContinueWithCurrencyButton cont = Make<ContinueWithCurrencyButton>(c => c.buttonText = c.gameObject.AddComponent<Text>(), typeof(Button));
		Assert.False(cont.GetComponent<Button>().interactable);
		Assert.Equal("EARN LUGNUTS TO CONTINUE", cont.buttonText.text);
		Global.continueGameCost = 75;
		cont.gameObject.SetActive(false);
		cont.gameObject.SetActive(true);
		Assert.True(cont.GetComponent<Button>().interactable);
		Assert.Equal("USE 75 LUGNUTS TO CONTINUE", cont.buttonText.text);
	}

	/// <summary>
	/// Moves the car by a fixed step each half-second frame for six seconds, so the speed comes
	/// from the change in position per frame.
	/// </summary>
	static string Drive(SpeedoController speedo, Car car, float metres)
	{
		for (int i = 0; i < 12; i++)
		{
			car.transform.position += new Vector3(metres, 0, 0);
			Engine.Frame(0.5f);
		}
		return speedo.txtSpeed.text;
	}

	[Fact]
	public void RaceHudAndResults()
	{
		TestScene.Boot();
		LockedStartButton start = TestScene.Find<LockedStartButton>();
		MenuLogic.instance.missionDetails.gameObject.SetActive(true);
		Engine.Frame();
		// The start button stays disabled until a level is chosen and a frame has run.
		Assert.False(start.GetComponent<Button>().interactable);
		Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(1);
		Engine.Frame();
		Assert.True(start.GetComponent<Button>().interactable);

		Garage.instance.ShowGarage(true);
		Car car = Car.currentPlayer;
		SpeedoController speedo = Make<SpeedoController>(s =>
		{
			s.needleParent = new GameObject("Needle").transform;
			s.txtSpeed = s.gameObject.AddComponent<Text>();
		});
		// 10 m per half second is 20 m/s; 44 fits that in miles per hour (44.7, cut down), and in
		// French 40 m/s shows 144, which is km/h.
		Assert.Equal("44", Drive(speedo, car, 10));
		Assert.InRange(speedo.needleParent.rotation.eulerAngles.z, 89f, 91f);
		Assert.Equal(Color.white, speedo.txtSpeed.color);
		LocManager.Instance.CurrentLanguage = LocManager.Languages.French;
		Assert.Equal("144", Drive(speedo, car, 20));
		Assert.Equal(Color.cyan, speedo.txtSpeed.color);

		// Confetti survives a frame at a milestone score of 60 but destroys itself at 59; the
		// claim button shows from 20, not 19.
		car.milestoneScore = 60;
		Confetti kept = Make<Confetti>(c => { });
		Engine.Frame();
		car.milestoneScore = 59;
		Confetti gone = Make<Confetti>(c => { });
		Engine.Frame();
		Assert.True(kept != null);
		Assert.True(gone == null);
		car.milestoneScore = 19;
		Assert.False(Make<ClaimRewardsButton>(c => { }).gameObject.activeSelf);
		car.milestoneScore = 20;
		Assert.True(Make<ClaimRewardsButton>(c => { }).gameObject.activeSelf);

		// With the boss-race level current, 10 points earn one star and a new speedometer switches
		// itself off after a frame.
		Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(3);
		Assert.Equal(GameMode.BossRace, Global.CurrentLevelInfo.gameMode);
		car.milestoneScore = 10;
		Assert.Equal(1, car.StarsEarned());
		SpeedoController hidden = Make<SpeedoController>(c => { });
		Engine.Frame();
		Assert.False(hidden.gameObject.activeSelf);
	}

	[Fact]
	public void CharacterArtFromSpriteOrBundle()
	{
		TestScene.Boot(null, true);
		Assert.True(Engine.RunUntil(() => AssetBundleLoader.Instance.bundlesDownloaded, 10f));
		Garage.instance.ShowGarage(true);
		Sprite cruz = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2());
		Texture2D tex = new Texture2D(2, 2);
		CarSprite[] art = { new CarSprite { carName = "Character_McQueen", texture = tex }, new CarSprite { carName = "Character_Cruz", carSprite = cruz } };

		Image player = Make<CharacterArtSwap>(a => a.carSprites = art, typeof(Image)).GetComponent<Image>();
		// A width of 4 shows the player sprite is not built from the 2 by 2 texture listed for
		// McQueen.
		Assert.Equal(4, player.sprite.texture.width);
		Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(0);
		// With level 0 current, the enemy image takes Cruz's sprite from the list as it is, and
		// the RawImage takes McQueen's texture.
		Image enemy = Make<CharacterArtSwap>(a => { a.carSprites = art; a.checksEnemyCar = true; }, typeof(Image)).GetComponent<Image>();
		Assert.Same(cruz, enemy.sprite);
		Assert.Same(tex, Make<CharacterTextureSwap>(a => a.carSprites = art, typeof(RawImage)).GetComponent<RawImage>().texture);
	}

	[Fact]
	public void ScreenFitting()
	{
		Screen.width = 1125;
		Screen.height = 2436;
		Screen.orientation = ScreenOrientation.AutoRotation;
		try
		{
			BootToMap();
			GameObject particles = GameObject.Find("Particles");
			TitleSplashPFX.visible = false;
			Engine.Frame();
			Assert.False(particles.activeSelf);

			MenuLogic.instance.TapToPlay();
			SagaArt art = TestScene.Find<SagaArt>();
			((RectTransform)art.transform.parent).offsetMin = new Vector2(0, 100);
			Engine.Frame();
			// With a bottom offset of 100 on the art's parent on this tall screen, the art moves
			// to z 1110 after a frame.
			Assert.Equal(1110f, art.transform.localPosition.z, 2);
			// The UI camera is in perspective at 15 degrees until OnSwitchToPreRace makes it
			// orthographic.
			Assert.Equal(15f, MenuLogic.instance.uiCam.fieldOfView);
			Assert.False(MenuLogic.instance.uiCam.orthographic);
			TestScene.Find<MissionDetails>().OnSwitchToPreRace();
			Assert.True(MenuLogic.instance.uiCam.orthographic);

			iPhoneXCompliance master = null, follower = null;
			Engine.Load(() =>
			{
				master = new GameObject("Master", typeof(RectTransform)).AddComponent<iPhoneXCompliance>();
				master.isMaster = true;
				follower = new GameObject("Follower", typeof(RectTransform)).AddComponent<iPhoneXCompliance>();
				follower.modifyInLandscape = true;
				follower.portraitScaleMult = new Vector3(1, 0.5f, 1);
				follower.landscapeScaleMult = new Vector3(2, 2, 1);
			});
			// In portrait the master moves down 80 and the follower takes its portrait scale; the
			// safe zone rejects x 30 and y 90 but accepts x 60.
			Assert.Equal(new Vector3(0, -80, 0), master.transform.localPosition);
			Assert.Equal(new Vector3(1, 0.5f, 1), follower.transform.localScale);
			Assert.False(iPhoneXCompliance.IsPosInSafeZone(new Vector3(30, 1200)));
			Assert.True(iPhoneXCompliance.IsPosInSafeZone(new Vector3(60, 1200)));
			Assert.False(iPhoneXCompliance.IsPosInSafeZone(new Vector3(600, 90)));

			Screen.width = 2436;
			Screen.height = 1125;
			// Swapping width and height and running two seconds lets the change to landscape be
			// seen; the follower then moves left 80 and the side margin grows, rejecting 60 and
			// accepting 120.
			Engine.Run(2f);
			Assert.True(iPhoneXCompliance.isLandscape);
			Assert.Equal(new Vector3(-80, 0, 0), follower.transform.localPosition);
			Assert.Equal(new Vector3(2, 2, 1), follower.transform.localScale);
			Assert.False(iPhoneXCompliance.IsPosInSafeZone(new Vector3(60, 600)));
			Assert.True(iPhoneXCompliance.IsPosInSafeZone(new Vector3(120, 600)));
			Assert.False(iPhoneXCompliance.IsPosInSafeZone(new Vector3(1200, 30)));

			iPhoneXVignette vig = Make<iPhoneXVignette>(v => { });
			Engine.Frame();
			Assert.True(vig == null);
		}
		finally
		{
			Screen.width = 1080;
			Screen.height = 1920;
			Screen.orientation = ScreenOrientation.Portrait;
		}
		BootToMap();
		MenuLogic.instance.TapToPlay();
		Engine.Frame();
		// Back on the default screen the art stays at z 0, iPhoneXCompliance leaves position at
		// zero and the origin counts as safe.
		Assert.Equal(0f, TestScene.Find<SagaArt>().transform.localPosition.z);
		iPhoneXCompliance plain = Make<iPhoneXCompliance>(c => { }, typeof(RectTransform));
		Assert.Equal(Vector3.zero, plain.transform.localPosition);
		Assert.False(iPhoneXCompliance.iPhoneX);
		Assert.True(iPhoneXCompliance.IsPosInSafeZone(Vector3.zero));
	}

	[Fact]
	public void OptionsLinksAndTabs()
	{
		TestScene.Boot();
		URLOpener links = TestScene.Find<URLOpener>();
		links.OpenURL_Privacy();
		links.OpenURL_EULA();
		links.OpenURL_MoreNick();
		links.OpenURL_SeeTheMovie();
		TestScene.Find<URLOpen>().UrlToOpen();
		Assert.Equal(new[] { links.url_privacy, links.url_eula, links.url_moreNick, links.url_seeTheMovie, "https://example.com/support" }, Engine.OpenedURLs);

		links.gameObject.SetActive(true);
		GameObject settings = links.transform.Find("SettingsScreen").gameObject, credits = links.transform.Find("CreditsScreen").gameObject;
		UIToggleButton[] tabs = links.GetComponentsInChildren<UIToggleButton>(true);
		Assert.True(settings.activeSelf);
		Assert.False(credits.activeSelf);
		// Toggling the second tab shows credits, sets its ToggledOn bool and sends Disable to the
		// first tab's animator as its last trigger.
		tabs[1].Toggle();
		Assert.False(settings.activeSelf);
		Assert.True(credits.activeSelf);
		Assert.True(tabs[1].anim.GetBool("ToggledOn"));
		Assert.Equal("Disable", tabs[0].anim.triggers[tabs[0].anim.triggers.Count - 1]);
		tabs[1].Toggle();
		TestScene.Find<UIToggleManager>().RegisterActiveButton(2);
		Assert.True(credits.activeSelf);
		TestScene.Find<UIToggleManager>().DeregisterAllButtons(false);
		tabs[1].Toggle();
		Assert.True(credits.activeSelf);
	}

	[Fact]
	public void SplinePositionHoldsPositionAndLerp()
	{
		SplinePosition p = new SplinePosition(Vector3.one, 0.5f);
		// The second call replaces both values given to the constructor.
		p.SetSplinePosition(Vector3.up, 0.75f);
		Assert.Equal(Vector3.up, p.position);
		Assert.Equal(0.75f, p.lerpValue);
	}
}
