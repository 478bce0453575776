/*
 * Drives the game's scene frame by frame through the GameTest helpers, covering the first start
 * and intro, the daily reward, the offline window, the tutorial, a run and throw, power, results
 * and fouls. StartGame starts a new player with a server of the test's own. StartReturning seeds
 * prefs as for a player past the intro who took today's reward, and its callback can change them
 * before the game reads them.
 */
using System;
using System.Linq;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : GameTest
{
	[Fact]
	public void FirstStartMakesTheFieldAndOpensTheIntro()
	{
		GameHandler gh = StartGame();
		Assert.NotNull(gh.player);
		Assert.NotNull(gh.javelin);
		// Range(1, 15) times 10 gives the markers "10 m" to "150 m".
		string[] markers = GameObject.Find("_Points").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
		Assert.Equal(Enumerable.Range(1, 15).Select(i => i * 10 + " m"), markers);
		Assert.Equal(new[] { "IntroWelcome" }, OpenWindows());
		Assert.Equal("English", SecurePlayerPrefs.GetString("Language"));
		Assert.Equal("Simple", Find<Text>("TextQuality").text);
	}

	[Fact]
	public void LaterStartOpensTheDailyRewardAfterThreeSeconds()
	{
		// Deleting the Daily pref that StartReturning set leaves today's reward untaken, and its
		// window appears only after further frames.
		StartReturning(() => PlayerPrefs.DeleteKey("Daily"));
		Assert.Empty(OpenWindows());
		Frames(150);
		Assert.Equal(new[] { "DailyReward" }, OpenWindows());
	}

	[Fact]
	public void WithoutAConnectionTheNoConnectionWindowOpens()
	{
		// No server is started, so the game's requests go to the proxy the GameTest constructor
		// set, where no server of this test answers.
		Host.Start();
		Assert.True(Until(() => OpenWindows().Contains("NoConnection")));
	}

	[Fact]
	public void IntroStepsRunInOrderAndTheLastStartsTheTutorial()
	{
		GameHandler gh = StartGame();
		IntroManager intro = IntroManager.instance;
		intro.Continue();
		Find<Text>("NameInputText").text = "Matti";
		// CheckPlayerName must run after the text changes before the continue button turns
		// interactable.
		gh.CheckPlayerName();
		Assert.True(Find<Button>("ContinueButton").interactable);
		gh.SavePlayerName();
		intro.Continue();
		Assert.Equal("Welcome to the team, Matti!", Find<Window>("IntroGreet").transform.Find("Text").GetComponent<Text>().text);
		intro.Continue();
		gh.OpenCountryWindow();
		// The first country button clone is expected to set Estonia.
		Engine.Click(Find<Button>("CountryButton(Clone)"));
		gh.CloseCountryWindow();
		Assert.Equal("Estonia", Find<Text>("HomeCountry").text);
		intro.Continue();
		intro.Continue();
		gh.SelectMaleCharacter();
		gh.CloseCharacterSelectionWindow();
		Assert.Equal(6, SecurePlayerPrefs.GetInt("IntroStep"));
		Assert.Equal(new[] { "IntroSignIn" }, OpenWindows());

		// Leaving sign-in empties the window stack and disables throwing, and the no-skip tutorial
		// starts between 140 and 160 frames later.
		intro.Continue(false);
		Assert.Empty(WindowManager.instance.windowStack);
		Assert.False(gh.throwButton.GetComponent<Button>().interactable);
		Frames(140);
		Assert.False(Field<bool>(gh, "tutorialRunning"));
		Frames(20);
		Assert.True(Field<bool>(gh, "tutorialRunning"));
		Assert.True(gh.noSkipInTutorial);
	}

	[Fact]
	public void TutorialShowsStepsAndMovesTheCameraToTheMarks()
	{
		GameHandler gh = StartReturning();
		Vector3 cameraStart = Camera.main.transform.position;
		gh.StartTutorial();
		Frames(1);
		Assert.True(gh.tutorialSteps[0].activeSelf);
		Assert.True(gh.tutorialArrow.activeSelf);
		// Each call hides the previous step. After the third call the arrow is gone and the camera
		// aims at the power mark, and after the fourth it aims at the throw mark.
		gh.NextTutorialStep();
		Assert.False(gh.tutorialSteps[0].activeSelf);
		Assert.True(gh.tutorialSteps[1].activeSelf);
		gh.NextTutorialStep();
		gh.NextTutorialStep();
		Assert.False(gh.tutorialArrow.activeSelf);
		Assert.Equal(gh.powerMark.transform, Camera.main.GetComponent<CameraMovement>().target);
		gh.NextTutorialStep();
		Assert.Equal(gh.throwMark.transform, Camera.main.GetComponent<CameraMovement>().target);
		Frames(20);
		Assert.NotEqual(cameraStart, Camera.main.transform.position);
		// StopTutorial clears the camera target, returns the camera to where it started and hides
		// every step.
		gh.StopTutorial();
		Assert.Null(Camera.main.GetComponent<CameraMovement>().target);
		Assert.Equal(cameraStart, Camera.main.transform.position);
		Assert.True(gh.restartButton.interactable);
		Assert.All(gh.tutorialSteps, s => Assert.False(s.activeSelf));
	}

	[Fact]
	public void StepsDuringANoSkipTutorialAreIgnored()
	{
		GameHandler gh = StartReturning();
		// The no-skip tutorial makes steps start no run until StopTutorial.
		gh.StartTutorial(true);
		gh.RightStep();
		Assert.False(gh.running);
		gh.StopTutorial();
		gh.RightStep();
		Assert.True(gh.running);
	}

	[Fact]
	public void ARunAndThrowFliesPastTheThrowMarkWithTheCameraFollowing()
	{
		GameHandler gh = StartReturning();
		gh.RightStep();
		gh.RightStep();
		// Two right steps give a z velocity of 2, checked to 3 decimals.
		Assert.Equal(2f, gh.player.GetComponent<Rigidbody>().velocity.z, 3);
		gh.LeftStep();
		Host.Frame();
		Engine.Press(KeyCode.Space);
		Frames(2);
		Assert.True(gh.thrown);
		Assert.Equal(1, gh.player.GetComponent<Animator>().GetInteger("Throw"));
		Frames(20);
		Assert.Equal(gh.javelin, Camera.main.GetComponent<FollowObject>().target);
		// Early in the flight the collider is off. Thirty frames later the javelin has climbed and
		// the collider is on, so it can land.
		Assert.False(gh.javelin.GetComponent<Collider>().enabled);
		float height = gh.javelin.position.y;
		Frames(30);
		Assert.True(gh.javelin.position.y > height);
		Assert.True(gh.javelin.GetComponent<Collider>().enabled);
		Assert.True(Until(() => gh.onGround));
		Assert.True(gh.javelin.position.z > gh.throwMark.transform.position.z);
		Assert.True(gh.panelShowResults.activeSelf);
		// "23.45 m" parses as 23.45, the text before the first space.
		float length = float.Parse(Find<Text>("CurrentLengthText").text.Split(' ')[0]);
		Assert.True(length > 10, "length " + length);
		Vector3 landed = gh.javelin.position;
		Frames(10);
		Assert.Equal(landed, gh.javelin.position);
	}

	[Fact]
	public void PowerComesFromWhereChargingBeganAndEnded()
	{
		GameHandler gh = StartReturning();
		ThrowFromTheMarks(gh);
		// Charging at the power mark and releasing at the throw mark gives full power:
		// defaultPower plus maxPower.
		Assert.Equal(gh.defaultPower + gh.maxPower, gh.power, 3);
	}

	[Fact]
	public void ResultsAreShownSavedAndPosted()
	{
		// A record of 500 makes the throw fall short of it.
		GameHandler gh = StartReturning(() => PlayerPrefs.SetFloat("Record", 500));
		Throw(gh);
		gh.ShowResultActual();
		Frames(2);
		Assert.Equal("Results", WindowManager.instance.GetCurrentWindow().id);
		string length = Find<Text>("LengthText").text;
		Assert.Matches(@"^\d+\.\d\d m$", length);
		Assert.EndsWith("m short of your record", gh.recordText.text);
		Assert.StartsWith("Best of today by", Find<Text>("BestTodayText").text);
		Assert.Equal(1, SecurePlayerPrefs.GetInt("TotalThrowCount"));
		Assert.Equal(float.Parse(length.Split(' ')[0]), SecurePlayerPrefs.GetFloat("DayRecord"), 2);
		Assert.True(SecurePlayerPrefs.GetFloat("LevelExp") > 0);
		// The posted score comes back from the test's server as the highscore list's only row.
		Assert.True(Until(() => Find<Transform>("ScreenHighscores").childCount == 1));
		Assert.Equal(length, Find<Transform>("ScreenHighscores").GetChild(0).Find("Length").GetComponent<Text>().text);

		gh.CloseResults();
		Assert.Empty(WindowManager.instance.windowStack);
		Assert.False(gh.thrown);
		Assert.Contains(OpenWindows(), id => new[] { "Poor", "Decent", "Good", "Excellent", "Magnificent", "Outstanding" }.Contains(id));
	}

	[Fact]
	public void RunningOverTheLineIsAFoulWithNoResult()
	{
		GameHandler gh = StartReturning();
		// Eight steps without a throw cross the line, which is a foul counted once in
		// TotalOverSteps.
		Steps(gh, 8);
		Assert.True(Until(() => OpenWindows().Contains("Failed")));
		Assert.Equal(1, SecurePlayerPrefs.GetInt("TotalOverSteps"));
		Frames(50);
		Engine.Click(Find<Button>("ShowResultsButton"));
		Frames(2);
		Assert.DoesNotContain("Results", OpenWindows());
		// Closing the fail window clears failed and returns the player to the start position.
		gh.CloseFailWindow();
		Assert.False(gh.failed);
		Assert.Equal(gh.playerStartPos.transform.position, gh.player.position);
	}

	[Fact]
	public void AThrowReleasedAtTheLineIsNoFoul()
	{
		GameHandler gh = StartReturning();
		// A release exactly at the throw mark counts as no foul.
		ThrowFromTheMarks(gh);
		Assert.True(Until(() => gh.onGround));
		Assert.False(gh.failed);
		Assert.Equal(0, SecurePlayerPrefs.GetInt("TotalOverSteps"));
	}
}
