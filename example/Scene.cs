// The game's scene, built in code as a Unity scene would hold it: the managers, the windows, the prefabs
// and the field. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using Lean;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// Builds the whole game scene in code; Host registers Build as scene 0, so it runs when that scene
/// loads. Small helpers create objects with the listed components, and Javelin, Athlete, Effect and
/// ListItem finish by passing their root to Engine.Prefab. Build creates the objects in groups
/// (managers, field, prefabs, assets, HUD, windows, intro, notifications) and stores each one in a
/// field of GameHandler, WindowManager, IntroManager, ShopManager, PlayerWindow or
/// NotificationManager. The windows made through the local W are collected and handed to
/// WindowManager at the end. The coach dialogs are made with Win directly, so they are left out of
/// that list.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Listed alphabetically. Build uses this list both forwards and reversed, so the same index
	/// can point at different countries in different lists.
	/// </summary>
	static readonly string[] Countries = { "Estonia", "Finland", "Germany", "Norway", "Sweden" };

	/// <summary>
	/// A null parent leaves the object at the root. With false, SetParent keeps the object's local
	/// position, rotation and scale, so they stay at their defaults under the new parent.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Puts RectTransform ahead of the other components, so every UI object gets one.
	/// </summary>
	static GameObject Ui(string name, Transform parent, params Type[] components) =>
		Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());

	/// <summary>
	/// Text defaults to empty. Host.Show skips Text whose text is empty, so such labels stay out of
	/// its listing until something fills them.
	/// </summary>
	static Text Txt(string name, Transform parent, string text = "")
	{
		Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// Image is added before Button, so the button has a graphic. With no onClick the button gets
	/// no listener, and a click does nothing.
	/// </summary>
	static Button Btn(string name, Transform parent, Action onClick = null)
	{
		Button b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		if (onClick != null) b.onClick.AddListener(() => onClick());
		return b;
	}

	/// <summary>
	/// Creates a placeholder asset whose name is its only distinguishing value, for example a
	/// Sprite named "Gold".
	/// </summary>
	static T Named<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

	/// <summary>
	/// A slider from 0 up to max, which is 1 unless given. It gets a Fill Area with a Fill image
	/// under it.
	/// </summary>
	static Slider Bar(string name, Transform parent, float max = 1)
	{
		Slider s = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
		s.maxValue = max;
		Ui("Fill", Ui("Fill Area", s.transform).transform, typeof(Image));
		return s;
	}

	static InputField Field(string name, Transform parent) => Ui(name, parent, typeof(InputField)).GetComponent<InputField>();

	/// <summary>
	/// The motion takes the window's id as its name. objectName lets the GameObject be named
	/// differently from the id. The window is deactivated last, so every window starts closed.
	/// </summary>
	static Window Win(string id, Transform parent, bool closeOnBack = true, bool pause = false, string objectName = null)
	{
		GameObject go = Ui(objectName ?? id, parent, typeof(CanvasGroup), typeof(EMOpenCloseMotion), typeof(Window));
		go.GetComponent<EMOpenCloseMotion>().motionName = id;
		Window w = go.GetComponent<Window>();
		w.id = id;
		w.closeOnBack = closeOnBack;
		w.pauseWhenOpen = pause;
		go.SetActive(false);
		return w;
	}

	/// <summary>
	/// The rigidbody is kinematic and the collider is off. The collider's center and the Tip child
	/// both sit at z 1.2, so the small 0.2 box covers the tip. The Tip is handed to the controller.
	/// </summary>
	static GameObject Javelin(string name)
	{
		GameObject j = Obj(name, null, typeof(Rigidbody), typeof(BoxCollider), typeof(Renderer), typeof(JavelinController));
		j.GetComponent<Rigidbody>().isKinematic = true;
		BoxCollider box = j.GetComponent<BoxCollider>();
		box.enabled = false;
		box.center = new Vector3(0, 0, 1.2f);
		box.size = new Vector3(0.2f, 0.2f, 0.2f);
		Obj("Arrow", j.transform);
		GameObject tip = Obj("Tip", j.transform);
		tip.transform.localPosition = new Vector3(0, 0, 1.2f);
		j.GetComponent<JavelinController>().actualTipGO = tip;
		Obj("ZeusTouch", j.transform);
		Obj("HotRod", j.transform);
		Obj("PS", j.transform, typeof(ParticleSystem));
		return Engine.Prefab(j);
	}

	/// <summary>
	/// Gravity is off. The body box is centered at y 1 and is 1.8 tall, so it spans y 0.1 to 1.9.
	/// The Hand sits at (0.3, 1.6, 0.2), tilted 35 degrees back about x, and is where the
	/// controller holds the javelin.
	/// </summary>
	static GameObject Athlete(string name)
	{
		GameObject p = Obj(name, null, typeof(Animator), typeof(Rigidbody), typeof(AudioSource), typeof(PlayerController));
		p.GetComponent<Rigidbody>().useGravity = false;
		BoxCollider body = p.AddComponent<BoxCollider>();
		body.center = new Vector3(0, 1, 0);
		body.size = new Vector3(0.5f, 1.8f, 0.5f);
		Obj("Body", p.transform, typeof(Renderer));
		GameObject hand = Obj("Hand", p.transform);
		hand.transform.localPosition = new Vector3(0.3f, 1.6f, 0.2f);
		hand.transform.localRotation = Quaternion.Euler(-35, 0, 0);
		PlayerController pc = p.GetComponent<PlayerController>();
		pc.javelinPosInHand = hand;
		pc.audioSource = p.GetComponent<AudioSource>();
		return Engine.Prefab(p);
	}

	/// <summary>
	/// The returned Transform is the prefab's root, which has a Sparks child with its own
	/// ParticleSystem.
	/// </summary>
	static Transform Effect(string name)
	{
		GameObject e = Obj(name, null, typeof(ParticleSystem), typeof(CFX_ShurikenThreadFix));
		Obj("Sparks", e.transform, typeof(ParticleSystem));
		return Engine.Prefab(e).transform;
	}

	/// <summary>
	/// With full, the item gets Level and the two ability icons. The highscore window uses the full
	/// item and the HUD list uses the short one.
	/// </summary>
	static GameObject ListItem(string name, bool full)
	{
		GameObject item = Ui(name, null, typeof(Image));
		Txt("Rank", item.transform);
		if (full) Txt("Level", item.transform);
		Txt("Name", item.transform);
		Txt("Length", item.transform);
		Ui("Country", item.transform, typeof(Image));
		Ui("Medal", item.transform, typeof(Image));
		if (full)
		{
			GameObject abilities = Ui("Abilities", item.transform);
			Ui("AbilityZeus", abilities.transform, typeof(Image));
			Ui("AbilityHotRod", abilities.transform, typeof(Image));
		}
		return Engine.Prefab(item);
	}

	/// <summary>
	/// Previews are not made into prefabs. They are placed at x 1000 and 1010, far from the field,
	/// which spans x -30 to 30.
	/// </summary>
	static GameObject PreviewOf(string name, float x)
	{
		GameObject p = Obj(name, null, typeof(PlayerPreview));
		p.transform.position = new Vector3(x, 0, 0);
		p.GetComponent<PlayerPreview>().javelinPosInHand = Obj("Hand", p.transform).transform;
		return p;
	}

	public static void Build()
	{
		// The managers are created first, so their components exist before any later step in Build
		// reads them.
		var managers = Obj("Managers", null, typeof(AdsManager), typeof(Purchaser), typeof(GooglePlayGamesManager), typeof(EventSystem), typeof(LeanLocalization));
		var gh = Obj("GameHandler", null, typeof(GameHandler)).GetComponent<GameHandler>();
		var wm = Obj("WindowManager", null, typeof(WindowManager)).GetComponent<WindowManager>();
		var intro = Obj("IntroManager", null, typeof(IntroManager)).GetComponent<IntroManager>();
		var shop = Obj("ShopManager", null, typeof(ShopManager)).GetComponent<ShopManager>();

		// Language phrases that the scene sets: a flag sprite and the coach's voice for each language.
		var flagPhrase = new LeanPhrase { Name = "LanguageFlag" };
		var voicePhrase = new LeanPhrase { Name = "CoachVoice" };
		// Each language adds one translation to each phrase, for example English gets the sprite
		// "EnglishFlag" and the clip "EnglishVoice".
		foreach (string lang in new[] { "English", "Finnish" })
		{
			flagPhrase.AddTranslation(lang).Object = Named<Sprite>(lang + "Flag");
			voicePhrase.AddTranslation(lang).Object = Named<AudioClip>(lang + "Voice");
		}
		// LeanLocalization.GetTranslation looks in these scene phrases before the text phrases
		// from Resources. So LanguageFlag and CoachVoice resolve here, for the sponsor board, the
		// coach voice and the language window's flag.
		managers.GetComponent<LeanLocalization>().Phrases.AddRange(new[] { flagPhrase, voicePhrase });

		// The field.
		var ground = Obj("Ground", null, typeof(BoxCollider), typeof(Renderer), typeof(ObjectSettings));
		ground.tag = "Ground";
		// The ground is centered at y -0.5 and is 1 high, so its top is at y 0. It is centered at
		// z 400 and 1000 long, so it spans z -100 to 900.
		ground.transform.position = new Vector3(0, -0.5f, 400);
		ground.GetComponent<BoxCollider>().size = new Vector3(60, 1, 1000);
		ground.GetComponent<ObjectSettings>().castShadows = false;
		var sponsorBoard = Obj("SponsorBoard", null, typeof(SpriteRenderer), typeof(LeanLocalizedSpriteRenderer));
		sponsorBoard.GetComponent<LeanLocalizedSpriteRenderer>().PhraseName = "LanguageFlag";
		var coachVoice = Obj("CoachVoice", null, typeof(AudioSource), typeof(LeanLocalizedAudioSource));
		coachVoice.GetComponent<LeanLocalizedAudioSource>().PhraseName = "CoachVoice";
		// The athlete starts 20 units before z 0. The power mark at z -4 lies between that start
		// and the throw line.
		gh.playerStartPos = Obj("PlayerStart", null);
		gh.playerStartPos.transform.position = new Vector3(0, 0, -20);
		gh.powerMark = Obj("PowerMark", null);
		gh.powerMark.transform.position = new Vector3(0, 0, -4);
		// This is a trigger, not a solid. Its box is centered at (0, 1, 0.5) with size (60, 2, 1),
		// so it covers x -30 to 30, which matches the ground's width, y 0 to 2 and z 0 to 1 around
		// the mark.
		gh.throwMark = Obj("ThrowMark", null, typeof(BoxCollider), typeof(ThrowLineController));
		BoxCollider line = gh.throwMark.GetComponent<BoxCollider>();
		line.isTrigger = true;
		line.center = new Vector3(0, 1, 0.5f);
		line.size = new Vector3(60, 2, 1);
		Obj("_Points", null);
		// Placed 6 units behind the start at 3 units high and pitched 10 degrees down.
		var camera = Obj("Main Camera", null, typeof(Camera), typeof(FollowObject), typeof(CameraMovement));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 3, -26);
		camera.transform.rotation = Quaternion.Euler(10, 0, 0);
		camera.GetComponent<CameraMovement>().speed = 10;
		gh.previewMale = PreviewOf("PreviewMale", 1000);
		gh.previewFemale = PreviewOf("PreviewFemale", 1010);

		// Prefabs.
		gh.malePrefab = Athlete("Male");
		gh.femalePrefab = Athlete("Female");
		// Two javelin prefabs, plain and golden. ownedJavelins starts empty.
		gh.javelins = new List<GameObject> { Javelin("Javelin"), Javelin("GoldenJavelin") };
		gh.ownedJavelins = new List<GameObject>();
		gh.hitEffectFirePrefab = Effect("HitEffectFire");
		gh.hitEffectLightningPrefab = Effect("HitEffectLightning");
		// The Text child is added before the root goes to Engine.Prefab, so the marker has its
		// text when it becomes a prefab.
		gh.pointGO = Obj("Marker", null, typeof(Billboard));
		Txt("Text", gh.pointGO.transform);
		Engine.Prefab(gh.pointGO);
		gh.resultFlagPrefabGlobal = Engine.Prefab(Obj("FlagGlobal", null, typeof(Renderer)));
		gh.resultFlagPrefabNational = Engine.Prefab(Obj("FlagNational", null, typeof(Renderer)));
		gh.highscoreListItem = ListItem("HighscoreItem", true);
		gh.screenHSListItem = ListItem("ScreenHighscoreItem", false);
		// The league item's image and its three texts are wired to LeagueItem before the root goes
		// to Engine.Prefab.
		gh.leagueListItem = Ui("LeagueItem", null, typeof(Image), typeof(Button), typeof(LeagueItem));
		LeagueItem li = gh.leagueListItem.GetComponent<LeagueItem>();
		li.PrivateImage = Ui("PrivateImage", li.transform, typeof(Image)).GetComponent<Image>();
		li.NameText = Txt("NameText", li.transform);
		li.PlayersText = Txt("PlayersText", li.transform);
		li.TimeLeftText = Txt("TimeLeftText", li.transform);
		Engine.Prefab(gh.leagueListItem);
		gh.countryPrefab = Ui("CountryButton", null, typeof(Image), typeof(Button));
		Ui("Image", gh.countryPrefab.transform, typeof(Image));
		Txt("Text", gh.countryPrefab.transform);
		Engine.Prefab(gh.countryPrefab);

		// Assets.
		gh.playerMoney = new IntReactiveProperty();
		gh.defaultPower = 20;
		gh.maxPower = 15;
		gh.velocityPowerMult = 1;
		gh.rateReminderIntervalDays = 3;
		gh.renderTextureMale = Named<RenderTexture>("MaleView");
		gh.renderTextureFemale = Named<RenderTexture>("FemaleView");
		gh.flagMaterial = new Material();
		gh.resultFlagMaterialGlobal = new Material();
		gh.resultFlagMaterialNational = new Material();
		// Flags take the countries reversed and textures take them in order. So countryFlags[0] is
		// the sprite named Sweden, while countryTextures[0] is the texture named Estonia.
		gh.countryFlags = Countries.Reverse().Select(c => Named<Sprite>(c)).ToList();
		gh.countryTextures = Countries.Select(c => Named<Texture>(c)).ToList();
		// Index 0 is gold, 1 silver, 2 bronze.
		gh.medals = new List<Sprite> { Named<Sprite>("Gold"), Named<Sprite>("Silver"), Named<Sprite>("Bronze") };
		gh.lockSprite = Named<Sprite>("Lock");
		gh.throwSound = Named<AudioClip>("Throw");
		gh.javelinHitSound = Named<AudioClip>("Hit");
		gh.footStepSounds = new[] { Named<AudioClip>("Step1"), Named<AudioClip>("Step2") };
		gh.maleYells = new[] { Named<AudioClip>("MaleYell") };
		gh.femaleYells = new[] { Named<AudioClip>("FemaleYell") };
		gh.openMenuSound = Named<AudioClip>("Open");
		gh.closeMenuSound = Named<AudioClip>("Close");
		// The menu sounds play through a second AudioSource on the Managers object.
		gh.menuAudioSource = managers.AddComponent<AudioSource>();
		gh.langColorSelected = Color.white;
		gh.langColorNotSelected = new Color(0.5f, 0.5f, 0.5f);
		gh.colorOwnScoreEntry = new Color(1, 0.9f, 0.3f);
		gh.defaultButtonColor = Color.white;
		gh.selectedButtonColor = new Color(0.3f, 0.7f, 1);
		gh.disabledColor = new Color(1, 1, 1, 0.3f);
		gh.selectedCharacterColor = Color.green;
		gh.unselectedCharacterColor = Color.white;

		// The HUD.
		Transform canvas = Ui("Canvas", null).transform;
		Transform hud = Ui("HUD", canvas).transform;
		gh.throwButton = Btn("ThrowButton", hud).gameObject;
		gh.leftButton = Btn("FootprintLeft", hud).gameObject;
		gh.rightButton = Btn("FootprintRight", hud).gameObject;
		// Throw is at the right and the footprints are at the left, 200 apart, all at height 200.
		gh.throwButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(1700, 200);
		gh.leftButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, 200);
		gh.rightButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(400, 200);
		gh.restartButton = Btn("RestartButton", hud, () => gh.Restart());
		gh.highscoresButton = Btn("HighscoresButton", hud, gh.OpenHighscores);
		// AdsManager.instance is read now, while Build runs, not when the button is clicked. The
		// Managers object with its AdsManager already exists at this point.
		gh.freeCoinsAdButton = Btn("FreeCoinsAdButton", hud, AdsManager.instance.ShowDailyInterstitial);
		gh.playerButton = Btn("PlayerButton", hud, gh.OpenPlayerWindow);
		gh.shopButton = Btn("ShopButton", hud, gh.OpenShopWindow);
		gh.tutorialButton = Btn("TutorialButton", hud, () => gh.StartTutorial());
		gh.leagueButton = Btn("LeagueButton", hud, gh.OpenLeagueWindow);
		gh.debugWindowButton = Btn("DebugWindowButton", hud, gh.OpenDebugWindow).gameObject;
		gh.moneyText = Txt("MoneyText", hud).gameObject;
		gh.playerNameText = Txt("PlayerNameText", hud).gameObject;
		gh.currentLengthValueText = Txt("CurrentLengthText", hud).gameObject;
		Txt("ProgressLevelText", hud);
		gh.experienceSlider = Bar("ExperienceSlider", hud);
		gh.powerSlider = Bar("PowerSlider", hud);
		gh.countryFlag = Ui("CountryFlag", hud, typeof(Image));
		gh.nationalRecordFlag = Ui("NationalRecordFlag", hud, typeof(Image)).GetComponent<Image>();
		gh.playerAbilityZeus = Ui("PlayerAbilityZeus", hud, typeof(Image));
		gh.playerAbilityHotRod = Ui("PlayerAbilityHotRod", hud, typeof(Image));
		gh.loader = Ui("Loader", hud, typeof(Image));
		gh.screenHSListContent = Ui("ScreenHighscores", hud);
		gh.leagueTimerText = Txt("LeagueTimerText", Ui("LeagueTimer", hud).transform);
		gh.panelShowResults = Ui("PanelShowResults", hud);
		Btn("ShowResultsButton", gh.panelShowResults.transform, gh.ShowResultActual);
		Txt("FPS", hud).gameObject.AddComponent<FPSCounter>();
		hud.gameObject.AddComponent<CheckAdsRemoved>();
		Transform tutorial = Ui("Tutorial", hud).transform;
		gh.tutorialSteps = new List<GameObject>();
		string[] steps = { "Run by tapping the footprints in turn.", "Hold the throw button to charge.", "Release it to throw.", "Start charging at the power mark.", "Throw before the line." };
		// The five texts become TutorialStep1 to TutorialStep5, each inactive and stored at index
		// i of tutorialSteps.
		for (int i = 0; i < steps.Length; i++)
		{
			GameObject step = Ui("TutorialStep" + (i + 1), tutorial, typeof(EMOpenCloseMotion));
			step.GetComponent<EMOpenCloseMotion>().motionName = "TutorialStep" + (i + 1);
			Txt("Text", step.transform, steps[i]);
			step.SetActive(false);
			gh.tutorialSteps.Add(step);
		}

		// Windows.
		Transform windows = Ui("Windows", canvas).transform;
		wm.panelDim = Ui("PanelDim", windows, typeof(Image));
		var all = new List<Window>();
		// Every window made through W is also recorded in all, which becomes WindowManager's
		// window list.
		Window W(string id, bool closeOnBack = true, bool pause = false, string objectName = null)
		{
			Window w = Win(id, windows, closeOnBack, pause, objectName);
			all.Add(w);
			return w;
		}

		// Only the main menu is created with pause set.
		W("Mainmenu", pause: true);
		Window language = W("Language");
		Ui("FinnishImage", language.transform, typeof(Image));
		Ui("EnglishImage", language.transform, typeof(Image));
		Ui("FlagImage", language.transform, typeof(Image), typeof(LeanLocalizedImage)).GetComponent<LeanLocalizedImage>().PhraseName = "LanguageFlag";
		gh.languageWindow = language.gameObject;
		Window settings = W("Settings");
		Txt("Text", Btn("ConnectDisconnect", settings.transform).transform).gameObject.AddComponent<LeanLocalizedText>().PhraseName = "Connect";
		gh.settingsWindow = settings.gameObject;
		Window graphics = W("SoundGraphics");
		// Each toggle passes its new value to its GameHandler handler.
		Ui("ToggleShadows", graphics.transform, typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddListener(gh.OnToggleShadows);
		Ui("ToggleSounds", graphics.transform, typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddListener(gh.OnToggleSound);
		Ui("ToggleAds", graphics.transform, typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddListener(gh.OnToggleAds);
		Txt("TextQuality", graphics.transform);
		// The slider's value is dropped, and OnChangeQuality is called without it.
		Bar("QualitySlider", graphics.transform).onValueChanged.AddListener(_ => gh.OnChangeQuality());
		gh.graphicsWindow = graphics.gameObject;
		W("Controls");
		Window highscores = W("Highscores");
		Txt("TitleText", highscores.transform);
		// These four buttons get no listener.
		foreach (string b in new[] { "ButtonGlobal", "ButtonCountry", "ButtonLeague", "ButtonClose" })
			Btn(b, highscores.transform);
		// The list order is Today, Week, Month, All.
		gh.HSresolutionButtons = new[] { "ButtonToday", "ButtonWeek", "ButtonMonth", "ButtonAll" }.Select(b => Btn(b, highscores.transform)).ToList();
		gh.prevHighscore = Btn("PreviousButton", highscores.transform, gh.PreviousHighscore);
		gh.nextHighscore = Btn("NextButton", highscores.transform, gh.NextHighscore);
		gh.noResultsText = Txt("NoResultsText", highscores.transform, "No results").gameObject;
		gh.highscoreListContent = Ui("List", highscores.transform);
		gh.highscoresWindow = highscores.gameObject;
		W("Failed");
		Window country = W("Country");
		gh.countryName = Txt("CountryName", country.transform).gameObject;
		gh.countryContent = Ui("Countries", country.transform);
		W("Rate");
		Window shopWindow = W("Shop");
		gh.shopScrollViewGO = Ui("ScrollView", shopWindow.transform, typeof(ScrollRect));
		// The foreach deconstruction gives each iteration its own key, so each Buy button buys its
		// own item: 10000 for HotRod, 15000 for ZeusTouch.
		foreach (var (key, price) in new[] { ("AbilityHotRod", 10000), ("AbilityZeusTouch", 15000) })
			shop.items.Add(new ShopManager.ShopItem { key = key, price = price, buyButton = Btn("Buy" + key, gh.shopScrollViewGO.transform, () => shop.BuyItem(key)) });
		// The id is Player but the GameObject is named PlayerPanel, so name lookups must use
		// PlayerPanel.
		Window playerWindow = W("Player", objectName: "PlayerPanel");
		PlayerWindow pw = playerWindow.gameObject.AddComponent<PlayerWindow>();
		pw.playerLevelText = Txt("LevelText", playerWindow.transform);
		pw.nameText = Txt("NameText", playerWindow.transform);
		pw.recordText = Txt("RecordText", playerWindow.transform);
		pw.totalThrowsText = Txt("TotalThrowsText", playerWindow.transform);
		pw.totalOverStepsText = Txt("TotalOverStepsText", playerWindow.transform);
		pw.renameField = Field("RenameField", playerWindow.transform).gameObject;
		Text renameText = Txt("RenameText", pw.renameField.transform);
		// RenameButton only shows the field. SaveNameButton passes the field's RenameText child to
		// GameHandler.
		Btn("RenameButton", playerWindow.transform, () => pw.renameField.SetActive(true));
		Btn("SaveNameButton", playerWindow.transform, () => gh.SavePlayerRename(renameText));
		Bar("SatisfactionSlider", Ui("SatisfactionBg", playerWindow.transform).transform, 100);
		gh.playerPreview = Ui("PlayerPreview", playerWindow.transform, typeof(RawImage));
		W("About");
		Window debug = W("Debug");
		debug.onOpen.AddListener(gh.OnDebugWindowStartOpen);
		debug.onClose.AddListener(gh.OnDebugWindowClosed);
		W("League");
		Window join = W("LeagueJoin");
		gh.leagueListContent = Ui("Leagues", join.transform);
		gh.joinLeagueButton = Btn("JoinLeagueButton", join.transform, gh.JoinLeague);
		gh.leagueInfoPanel = Ui("LeagueInfoPanel", join.transform);
		foreach (string t in new[] { "TextName", "TextCreator", "TextDesc", "TextPlayers", "TextType" })
			Txt(t, gh.leagueInfoPanel.transform);
		gh.leagueInfoPanel.SetActive(false);
		W("LeagueMain");
		Window create = W("LeagueCreate");
		gh.leagueName = Field("LeagueNameInput", create.transform);
		gh.leagueDesc = Field("LeagueDescInput", create.transform);
		gh.leaguePassword = Field("LeaguePasswordInput", create.transform);
		gh.leagueDuration = Ui("LeagueDuration", create.transform, typeof(Slider)).GetComponent<Slider>();
		gh.leagueDuration.minValue = 1;
		gh.leagueDuration.maxValue = 7;
		gh.createLeagueButton = Btn("CreateLeagueButton", create.transform, gh.CreateLeague);
		W("LeagueInfo");
		Window password = W("LeaguePasswordPanel");
		gh.leaguePasswordJoin = Field("PasswordInput", password.transform);
		gh.invalidPasswordImage = Ui("InvalidPasswordImage", password.transform, typeof(Image));
		Window reward = W("DailyReward", closeOnBack: false);
		GameObject rewardAmount = Ui("DailyReward", reward.transform, typeof(EMSimpleMotion));
		Txt("Text", rewardAmount.transform);
		// The same kind of bar is made in the Player window, on a 0 to 100 scale.
		Bar("SatisfactionSlider", reward.transform, 100);
		gh.rewardWindow = reward.gameObject;
		Window results = W("Results", closeOnBack: false);
		gh.lengthText = Txt("LengthText", results.transform);
		gh.recordText = Txt("RecordText", results.transform);
		gh.bestTodayText = Txt("BestTodayText", results.transform);
		gh.bestGlobalText = Txt("BestGlobalText", results.transform);
		gh.bestNationalText = Txt("BestNationalText", results.transform);
		Window offer = W("Offer");
		gh.removeAdsButtonText = Txt("Text", Btn("RemoveAdsButton", offer.transform).transform, "Remove ads");
		// The offer countdown starts at 24 hours, which is 86400 seconds.
		Txt("OfferTimeText", Ui("OfferTimer", offer.transform).transform).gameObject.AddComponent<Countdown>().totalSeconds = 24 * 3600;
		W("AdPanel");
		W("NoConnection", closeOnBack: false);

		// The intro's steps, then the coach's dialogs.
		intro.introSteps = new[]
		{
			W("IntroWelcome", false).gameObject, W("IntroName", false).gameObject, W("IntroGreet", false).gameObject,
			W("IntroCountry", false).gameObject, W("IntroGreetCountry", false).gameObject, W("IntroCharacter", false).gameObject,
			W("IntroSignIn", false).gameObject,
		};
		// Index 1 is IntroName. The seven steps are stored in the order they were listed, from
		// IntroWelcome at 0 to IntroSignIn at 6.
		Transform name = intro.introSteps[1].transform;
		gh.nameText = Txt("NameInputText", Field("NameInput", name).transform).gameObject;
		// This button starts out not interactable, so Host's click on it reports it as disabled.
		Btn("ContinueButton", name).interactable = false;
		Window greet = intro.introSteps[2].GetComponent<Window>();
		Txt("Text", greet.transform, "Welcome to the team, {name}!");
		greet.onOpen.AddListener(gh.GreetPlayer);
		Window home = intro.introSteps[3].GetComponent<Window>();
		Txt("HomeCountry", home.transform);
		// WindowManager's continue button is the one in the country step, not the one in the name
		// step, and it also starts out not interactable.
		wm.continueButton = Btn("ContinueButton", home.transform).gameObject;
		wm.continueButton.GetComponent<Button>().interactable = false;
		home.onOpen.AddListener(gh.CheckCountry);
		Window greetCountry = intro.introSteps[4].GetComponent<Window>();
		Txt("Text", greetCountry.transform, "The whole of {country} is watching!");
		greetCountry.onOpen.AddListener(gh.GreetCountry);
		Transform character = intro.introSteps[5].transform;
		gh.maleSelectedImage = Ui("MaleSelected", character, typeof(Image)).GetComponent<Image>();
		gh.femaleSelectedImage = Ui("FemaleSelected", character, typeof(Image)).GetComponent<Image>();
		// The nine dialogs are named Coach plus the id and are made with Win, not W. That keeps
		// them out of WindowManager's windows. Each closes by itself after 3 seconds.
		intro.coachFeedback = new[] { "Poor", "Decent", "Good", "Excellent", "Magnificent", "Outstanding", "CoachMoreSpeed", "CoachAimLower", "CoachAimHigher" }
			.Select(id => Win(id, windows, objectName: "Coach" + id).gameObject).ToList();
		intro.coachFeedback.ForEach(dialog => dialog.GetComponent<EMOpenCloseMotion>().closeAfterSeconds = 3);

		// This runs after the last W call, so the list holds every window, intro steps included,
		// but not the coach dialogs.
		wm.windows = all.Select(w => w.gameObject).ToArray();

		// Notifications.
		var notifications = Ui("Notifications", canvas, typeof(NotificationManager)).GetComponent<NotificationManager>();
		// The panel and the ability text both start hidden. NotificationManager turns them on
		// while a message is shown.
		notifications.panel = Ui("NotificationPanel", notifications.transform, typeof(BringToFront));
		notifications.messageText = Txt("NotificationText", notifications.panel.transform);
		notifications.panel.SetActive(false);
		notifications.abilityText = Txt("AbilityText", notifications.transform);
		notifications.abilityText.gameObject.SetActive(false);
	}
}
