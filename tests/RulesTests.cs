/*
 * Checks rules computed from stored values (sponsor satisfaction decay and gain, and experience
 * carried into a new level), the SecurePlayerPrefs store and its demo, Lean localization, and
 * several standalone scene components stepped frame by frame. DaysAgo gives the ticks of local
 * midnight a given number of days back, because the rules count whole days.
 */
using System;
using Lean;
using SecPlayerPrefs;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class RulesTests : GameTest
{
	static string DaysAgo(int days) => DateTime.Now.Date.AddDays(-days).Ticks.ToString();

	/// <summary>
	/// Satisfaction 50 after 3 days away becomes 35 (15 lost); 30 after 10 days would fall to -20
	/// but stops at 10; 50 after 1 day is unchanged.
	/// </summary>
	[Theory]
	[InlineData(50, 3, 35)]
	[InlineData(30, 10, 10)]
	[InlineData(50, 1, 50)]
	public void SatisfactionFallsFiveADayAwayButNotBelowTen(float before, int days, float after)
	{
		StartReturning(() =>
		{
			PlayerPrefs.SetFloat("Satisfaction", before);
			PlayerPrefs.SetString("LastThrowTicks", DaysAgo(days));
		});
		Assert.Equal(after, SecurePlayerPrefs.GetFloat("Satisfaction"));
		GameHandler.instance.CheckSponsorSatisfaction();
		// A second check on the same start does not take the loss again.
		Assert.Equal(after, SecurePlayerPrefs.GetFloat("Satisfaction"));
	}

	[Fact]
	public void TheFirstThrowOfADayPleasesTheSponsorUpToAHundred()
	{
		GameHandler gh = StartReturning(() =>
		{
			PlayerPrefs.SetFloat("Satisfaction", 60);
			PlayerPrefs.SetString("LastThrowTicks", DaysAgo(1));
		});
		Throw(gh);
		gh.ShowResultActual();
		float distance = float.Parse(gh.lengthText.text.Split(' ')[0]);
		// The first throw of a day adds 10 plus 0.005 per metre: from 60, a 60 m throw gives 70.3.
		Assert.Equal(70 + distance * 0.005f, SecurePlayerPrefs.GetFloat("Satisfaction"), 2);
		Assert.Equal("+Sponsor satisfaction", NotificationManager.instance.messageText.text);
	}

	[Fact]
	public void SatisfactionStopsAtAHundred()
	{
		GameHandler gh = StartReturning(() =>
		{
			PlayerPrefs.SetFloat("Satisfaction", 99.9f);
			PlayerPrefs.SetString("LastThrowTicks", DaysAgo(0));
		});
		Throw(gh);
		gh.ShowResultActual();
		// From 99.9 any gain stops at 100.
		Assert.Equal(100, SecurePlayerPrefs.GetFloat("Satisfaction"));
	}

	[Fact]
	public void ExperienceOverTheLevelsNeedCarriesIntoTheNextLevel()
	{
		GameHandler gh = StartReturning(() => PlayerPrefs.SetFloat("LevelExp", 790));
		Throw(gh);
		gh.ShowResultActual();
		int gained = (int)float.Parse(gh.lengthText.text.Split(' ')[0]);
		Assert.Equal(2, SecurePlayerPrefs.GetInt("Level"));
		// Experience gained is the throw's whole metres: 790 + 60 = 850 passes the 800 needed, so
		// the level becomes 2 and 50 carries over.
		Assert.Equal(790 + gained - 800, SecurePlayerPrefs.GetFloat("LevelExp"));
		Assert.Equal("2", GameObject.Find("ProgressLevelText").GetComponent<Text>().text);
	}

	[Fact]
	public void SecurePrefsKeepTypedValuesAndObjectsOverARestart()
	{
		SecurePlayerPrefs.SetInt("i", 7);
		SecurePlayerPrefs.SetFloat("f", 2.5f);
		SecurePlayerPrefs.SetString("s", "text");
		SecurePlayerPrefs.SetBool("b", true);
		new SecPlayerPrefs.SecureDataManager<SecureplayerPrefsDemoClass>("stats").Save(new SecureplayerPrefsDemoClass { playID = "p1", type = 3, incremental = true });
		// The values must survive an engine reset, which stands for a restart.
		Engine.Reset();
		Assert.Equal(7, SecurePlayerPrefs.GetInt("i"));
		Assert.Equal(2.5f, SecurePlayerPrefs.GetFloat("f"));
		Assert.Equal("text", SecurePlayerPrefs.GetString("s"));
		Assert.True(SecurePlayerPrefs.GetBool("b"));
		// A missing key returns the given default, 9.
		Assert.Equal(9, SecurePlayerPrefs.GetInt("missing", 9));
		SecureplayerPrefsDemoClass stats = new SecPlayerPrefs.SecureDataManager<SecureplayerPrefsDemoClass>("stats").Get();
		Assert.Equal(("p1", 3, true), (stats.playID, stats.type, stats.incremental));
		// A key with no saved object gives a default object, whose type is 0.
		Assert.Equal(0, new SecPlayerPrefs.SecureDataManager<SecureplayerPrefsDemoClass>("none").Get().type);
		SecurePlayerPrefs.DeleteKey("i");
		Assert.False(SecurePlayerPrefs.HasKey("i"));
	}

	[Fact]
	public void TheSecurePrefsDemoLogsWhatItStored()
	{
		new GameObject("Demo", typeof(SecurePlayerPrefsDemo));
		Engine.Step();
		// The demo logs seven values in this order, one per line.
		Assert.Equal(new[] { "0.1", "True", "100", "amazing!", "True", "10", "tester" }, Log.ToString().Trim().Split(Environment.NewLine));
	}

	[Fact]
	public void PhrasesFindAndAddOneTranslationALanguage()
	{
		var phrase = new LeanPhrase { Name = "Hello" };
		Assert.Null(phrase.FindTranslation("English"));
		LeanTranslation english = phrase.AddTranslation("English");
		Assert.Same(english, phrase.AddTranslation("English"));
		Assert.Same(english, phrase.FindTranslation("English"));
		// Translation lookup is case-sensitive, and AddTranslation returns the existing entry
		// instead of adding a second one.
		Assert.Null(phrase.FindTranslation("english"));
		Assert.Single(phrase.Translations);
	}

	[Fact]
	public void LocalizedPartsFallBackWhenThereIsNoTranslation()
	{
		LeanLocalization.CurrentLanguage = "English";
		var go = new GameObject("Label", typeof(LeanLocalizedText), typeof(LeanLocalizedImage));
		var text = go.GetComponent<LeanLocalizedText>();
		var image = go.GetComponent<LeanLocalizedImage>();
		text.PhraseName = "TextPublic";
		text.UpdateLocalization();
		Assert.Equal("Public", go.GetComponent<Text>().text);
		text.PhraseName = "NoSuchPhrase";
		text.UpdateLocalization();
		// Without AllowFallback an unknown phrase leaves the text as it was.
		Assert.Equal("Public", go.GetComponent<Text>().text);
		text.AllowFallback = true;
		text.FallbackText = "fallback";
		text.UpdateLocalization();
		Assert.Equal("fallback", go.GetComponent<Text>().text);
		image.PhraseName = "TextPublic";
		go.GetComponent<Image>().sprite = new Sprite();
		image.UpdateLocalization();
		// The phrase has no sprite translation, so the image's sprite is cleared.
		Assert.Null(go.GetComponent<Image>().sprite);
		image.AllowFallback = true;
		image.FallbackSprite = new Sprite { name = "fb" };
		image.PhraseName = "NoSuchPhrase";
		image.UpdateLocalization();
		Assert.Equal("fb", go.GetComponent<Image>().sprite.name);
		LeanLocalization.CurrentLanguage = "Finnish";
		text.PhraseName = "TextPublic";
		LeanLocalization.CurrentLanguage = "Finnish";
		// Assigning the language again refreshes the label, which now shows the Finnish text of
		// the current phrase.
		Assert.Equal("Julkinen", go.GetComponent<Text>().text);
	}

	[Fact]
	public void SceneComponentsDoWhatTheirCodeSays()
	{
		var camera = new GameObject("Camera", typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.rotation = Quaternion.Euler(20, 30, 0);
		camera.transform.position = new Vector3(0, 10, 0);
		var board = new GameObject("Board", typeof(Billboard));
		var target = new GameObject("Target");
		target.transform.position = new Vector3(3, 1, 100);
		var mover = new GameObject("Mover", typeof(CameraMovement)).GetComponent<CameraMovement>();
		mover.target = target.transform;
		mover.speed = 10;
		var follower = new GameObject("Follower", typeof(FollowObject)).GetComponent<FollowObject>();
		follower.target = target.transform;
		follower.offset = new Vector3(2, 7.5f, 0);
		var fps = new GameObject("Fps", typeof(FPSCounter));
		var parent = new GameObject("Parent");
		var front = new GameObject("Front", typeof(BringToFront));
		front.SetActive(false);
		front.transform.SetParent(parent.transform);
		new GameObject("Last").transform.SetParent(parent.transform);
		var effect = new GameObject("Effect", typeof(ParticleSystem));
		new GameObject("Sparks", typeof(ParticleSystem)).transform.SetParent(effect.transform);
		effect.GetComponent<ParticleSystem>().Play();
		effect.AddComponent<CFX_ShurikenThreadFix>();
		// Adding CFX_ShurikenThreadFix stops the playing system at once.
		Assert.False(effect.GetComponent<ParticleSystem>().isPlaying);

		Engine.Step();
		Assert.Equal(camera.transform.forward, board.transform.forward);
		// After one step the camera has moved 0.2 towards the target along z.
		Assert.Equal(new Vector3(0, 10, 0.2f), camera.transform.position);
		// After one step the follower has its y and z at target plus offset, but x has covered
		// only 0.3 of the way to 5.
		Assert.Equal(new Vector3(0.3f, 8.5f, 100), follower.transform.position);
		Assert.True(effect.GetComponentsInChildren<ParticleSystem>().Length == 2);
		Engine.Step();
		// A step later the fix restarts every system, the child included.
		Assert.All(effect.GetComponentsInChildren<ParticleSystem>(), p => Assert.True(p.isPlaying));
		front.SetActive(true);
		// Enabling BringToFront moves its object to the last sibling position.
		Assert.Equal(front.transform, parent.transform.GetChild(1));
		follower.freezeY = true;
		for (int i = 0; i < 30; i++) Engine.Step();
		Assert.InRange(follower.transform.position.x, 4, 5);
		// After 30 more steps x is close to 5, and freezeY keeps y at 8.5.
		Assert.Equal(8.5f, follower.transform.position.y, 3);
		// 25 frames stepped with no delay take far less than the half second of game time they stand for.
		Assert.True(int.Parse(fps.GetComponent<Text>().text.Substring(5)) > 200, fps.GetComponent<Text>().text);
	}

	[Theory]
	[InlineData(0, "TextMeshPro")]
	[InlineData(1, "TextMesh")]
	public void Benchmark03SpawnsGlyphs(int spawnType, string kind)
	{
		// One step spawns NumberOfNPC glyph objects of the kind chosen by SpawnType: 0 gives
		// TextMeshPro, 1 gives TextMesh.
		var bench = new GameObject("Bench", typeof(Benchmark03)).GetComponent<Benchmark03>();
		bench.SpawnType = spawnType;
		bench.NumberOfNPC = 3;
		bench.TheFont = new Font { material = new Material() };
		Engine.Step();
		if (kind == "TextMesh")
		{
			TextMesh[] meshes = UnityEngine.Object.FindObjectsOfType<TextMesh>();
			Assert.Equal(3, meshes.Length);
			// TextMesh glyphs are "@" at size 96 and use the given font's material.
			Assert.All(meshes, m => Assert.Equal(("@", 96, bench.TheFont.material), (m.text, m.fontSize, m.GetComponent<Renderer>().sharedMaterial)));
		}
		else
		{
			TMPro.TextMeshPro[] texts = UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>();
			Assert.Equal(3, texts.Length);
			Assert.All(texts, t => Assert.Equal(("@", TMPro.TextAlignmentOptions.Center), (t.text, t.alignment)));
		}
	}
}
