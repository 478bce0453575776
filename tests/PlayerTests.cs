/*
 * Covers player-facing features driven through GameHandler: profile and rename, character and
 * javelin choice, shop purchases, the offer window, the rating reminder, Google Play sign-in,
 * abilities, and reset and restart. Most tests seed plain PlayerPrefs values in StartReturning's
 * callback, before the game reads them, and check the results through SecurePlayerPrefs,
 * GameHandler fields or UI components. OpenWindows lists the ids of the open windows and is
 * checked after a close to confirm none is left.
 */
using System;
using System.Linq;
using System.Reflection;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
	[Fact]
	public void TheProfileShowsTheStatsAndRenames()
	{
		GameHandler gh = StartReturning(() =>
		{
			PlayerPrefs.SetFloat("Record", 61.5f);
			PlayerPrefs.SetInt("TotalThrowCount", 12);
			PlayerPrefs.SetInt("TotalOverSteps", 3);
			PlayerPrefs.SetFloat("Satisfaction", 70);
			PlayerPrefs.SetInt("Level", 4);
		});
		gh.OpenPlayerWindow();
		PlayerWindow pw = Find<PlayerWindow>("PlayerPanel");
		// The name shown is the default player name; the other four texts echo the seeded record,
		// throw, over-step and level values.
		Assert.Equal(new[] { "Matti", "61.5", "12", "3", "4" }, new[] { pw.nameText, pw.recordText, pw.totalThrowsText, pw.totalOverStepsText, pw.playerLevelText }.Select(t => t.text));
		Assert.Equal(70, pw.transform.Find("SatisfactionBg/SatisfactionSlider").GetComponent<Slider>().value);
		Text input = Find<Text>("RenameText");
		Button save = Find<Button>("SaveNameButton");
		input.text = "M";
		gh.CheckRenameName(input);
		// A one-character name keeps the save button disabled.
		Assert.False(save.interactable);
		input.text = " Maija ";
		gh.CheckRenameName(input);
		// A name padded with spaces passes the check and is saved trimmed everywhere it appears.
		Assert.True(save.interactable);
		gh.SavePlayerRename(input);
		Assert.Equal("Maija", pw.nameText.text);
		Assert.Equal("Maija", gh.playerNameText.GetComponent<Text>().text);
		Assert.Equal("Maija", SecurePlayerPrefs.GetString("PlayerName"));
		gh.ClosePlayerWindow();
		// Closing the window also hides the rename field.
		Assert.False(pw.renameField.activeSelf);
		Assert.Empty(OpenWindows());
	}

	[Fact]
	public void CharacterAndJavelinChoicesReplaceThePlayerAndPreviews()
	{
		GameHandler gh = StartReturning();
		Transform male = gh.player;
		gh.SelectFemaleCharacter();
		Frames(1);
		// Destroy takes effect at the end of the frame, so the old player compares false only
		// after Frames(1).
		Assert.False(male);
		Assert.Equal("Female(Clone)", gh.player.name);
		Assert.Equal(gh.renderTextureFemale, gh.playerPreview.GetComponent<RawImage>().texture);
		Assert.Equal(gh.selectedCharacterColor, gh.femaleSelectedImage.color);
		Assert.Equal(gh.unselectedCharacterColor, gh.maleSelectedImage.color);
		Assert.Equal(1, SecurePlayerPrefs.GetInt("PlayerCharacter"));
		// The current javelin is moved into the new character's hand.
		Assert.Equal(gh.player.Find("Hand").position, gh.javelin.position);

		gh.NextJavelin();
		// With only one javelin owned, NextJavelin stays on index 0.
		Assert.Equal(0, gh.currentJavelinIndex);
		gh.ownedJavelins.Add(gh.javelins[1]);
		gh.NextJavelin();
		Frames(1);
		// Once javelins[1] is owned, NextJavelin spawns its prefab and stores index 1.
		Assert.Equal("GoldenJavelin(Clone)", gh.javelin.name);
		Assert.Equal(1, SecurePlayerPrefs.GetInt("CurrentJavelin"));
		// Both previews hold only the new javelin in their hand, so the old preview copy has been
		// removed.
		Assert.All(new[] { gh.previewMale, gh.previewFemale }, p => Assert.Equal(new[] { "GoldenJavelin(Clone)" }, p.transform.Find("Hand").Cast<Transform>().Select(t => t.name)));
		gh.NextJavelin();
		// Stepping past the last owned javelin wraps to 0, and PrevJavelin wraps back to 1.
		Assert.Equal(0, gh.currentJavelinIndex);
		gh.PrevJavelin();
		Assert.Equal(1, gh.currentJavelinIndex);
	}

	[Fact]
	public void BuyingInTheShopTakesThePriceAndOwnsTheItem()
	{
		GameHandler gh = StartReturning(() => PlayerPrefs.SetInt("Money", 12000));
		gh.OpenShopWindow();
		Assert.Equal(new[] { "Shop" }, OpenWindows());
		// 12000 coins are not enough for ZeusTouch, so its buy button is disabled.
		Assert.False(Find<Button>("BuyAbilityZeusTouch").interactable);
		Engine.Click(Find<Button>("BuyAbilityHotRod"));
		// HotRod costs 10000 here: 12000 - 10000 leaves 2000.
		Assert.Equal(2000, gh.playerMoney.Value);
		Assert.True(SecurePlayerPrefs.GetBool("AbilityHotRod"));
		Assert.False(Find<Button>("BuyAbilityHotRod").interactable);
		gh.CloseShopWindow();
		gh.RestartGame();
		Frames(2);
		// After a restart the new GameHandler instance reads the owned ability and lights its
		// icon.
		Assert.Equal(Color.white, GameHandler.instance.playerAbilityHotRod.GetComponent<Image>().color);
	}

	[Fact]
	public void AnItemOwnedOrDearerThanTheCoinsIsNotBought()
	{
		GameHandler gh = StartReturning(() =>
		{
			PlayerPrefs.SetInt("Money", 12000);
			SecurePlayerPrefs.SetBool("AbilityHotRod", true);
		});
		// An owned item is not bought again, and ZeusTouch costs more than 12000, so both calls
		// leave the coins unchanged.
		ShopManager.instance.BuyItem("AbilityHotRod");
		ShopManager.instance.BuyItem("AbilityZeusTouch");
		Assert.Equal(12000, gh.playerMoney.Value);
		Assert.False(SecurePlayerPrefs.GetBool("AbilityZeusTouch"));
		gh.UpdatePlayerMoney(3000);
		ShopManager.instance.BuyItem("AbilityZeusTouch");
		// UpdatePlayerMoney adds to the coins: 12000 + 3000 = 15000, and ZeusTouch then takes all
		// of it, so it costs 15000.
		Assert.Equal(0, gh.playerMoney.Value);
	}

	[Fact]
	public void TheOfferKeepsItsTextWhileTheStoreIsDown()
	{
		GameHandler gh = StartReturning();
		gh.OpenOfferWindow();
		Assert.Equal(new[] { "Offer" }, OpenWindows());
		// The store gives no metadata for the product, so the button keeps its default text.
		Assert.Null(Purchaser.instance.GetProductMetadata("jm_remove_ads"));
		Assert.Equal("Remove ads", gh.removeAdsButtonText.text);
		Frames(2);
		// The offer's countdown shows 23 h.
		Assert.Equal("23 h", Find<Text>("OfferTimeText").text);
		gh.CloseOfferWindow();
		Assert.Empty(OpenWindows());
	}

	[Fact]
	public void TheRatingReminderFollowsItsDates()
	{
		GameHandler gh = StartReturning();
		// RatingTicks holds the date the reminder is next due; showing the window rewrites it to
		// today.
		long today = DateTime.Now.Date.Ticks;
		SecurePlayerPrefs.DeleteKey("RatingTicks");
		gh.CheckForRateWindow();
		Assert.Equal(new[] { "Rate" }, OpenWindows());
		Assert.Equal(today.ToString(), SecurePlayerPrefs.GetString("RatingTicks"));
		gh.CloseRateWindow();
		SecurePlayerPrefs.SetString("RatingTicks", DateTime.Now.Date.AddDays(-3).Ticks.ToString());
		gh.CheckForRateWindow();
		Assert.Equal(new[] { "Rate" }, OpenWindows());
		Assert.Equal(today.ToString(), SecurePlayerPrefs.GetString("RatingTicks"));
		gh.AskRatingLater();
		// After AskRatingLater the next check shows nothing.
		Assert.Empty(OpenWindows());
		gh.CheckForRateWindow();
		Assert.Empty(OpenWindows());
		SecurePlayerPrefs.SetString("RatingTicks", DateTime.Now.Date.AddDays(-3).Ticks.ToString());
		gh.CheckForRateWindow();
		Assert.Equal(new[] { "Rate" }, OpenWindows());
		gh.RateNow();
		Assert.Contains("OpenURL: market://details?id=", Log.ToString());
		Assert.Empty(OpenWindows());
		// RateNow pushes the due date about 30 days ahead and opens the store page through
		// OpenURL.
		Assert.Equal(30, Math.Round(TimeSpan.FromTicks(long.Parse(SecurePlayerPrefs.GetString("RatingTicks")) - DateTime.Now.Ticks).TotalDays));
		gh.CheckForRateWindow();
		Assert.Empty(OpenWindows());
		gh.NeverAskRating();
		// NeverAskRating pushes the due date about 9999 days ahead.
		Assert.Equal(9999, Math.Round(TimeSpan.FromTicks(long.Parse(SecurePlayerPrefs.GetString("RatingTicks")) - DateTime.Now.Ticks).TotalDays));
	}

	[Fact]
	public void GooglePlaySignInNamesThePlayerAndFlipsTheButton()
	{
		// These variables supply the signed-in player; the finally block clears them so other
		// tests sign in with no player.
		Environment.SetEnvironmentVariable("GPG_PLAYER_ID", "g-42");
		Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", "Tero");
		try
		{
			GameHandler gh = StartReturning();
			gh.OpenSettings();
			Button button = Find<Button>("ConnectDisconnect");
			Text text = button.transform.Find("Text").GetComponent<Text>();
			Engine.Click(button);
			Assert.True(Social.localUser.authenticated);
			// Sign-in takes the player name from the account, stores UseGPG = 1 and changes the
			// button to Disconnect.
			Assert.Equal("Tero", gh.playerNameText.GetComponent<Text>().text);
			Assert.Equal(1, SecurePlayerPrefs.GetInt("UseGPG"));
			Assert.Equal("Disconnect", text.text);
			// Saving the player finishes asynchronously, so the test waits for its log line before
			// signing out.
			Assert.True(Until(() => Log.ToString().Contains("Finished saving player")));
			Engine.Click(button);
			Assert.False(Social.localUser.authenticated);
			Assert.Equal("Connect", text.text);
			Assert.Equal(0, SecurePlayerPrefs.GetInt("UseGPG"));
			// The Connected callback on its own switches the button text back.
			gh.Connected();
			Assert.Equal("Disconnect", text.text);
			GooglePlayGamesManager.instance.StartAdvertising();
			Assert.Contains("OnAdvertisingResult: [AdvertisingResult: Succeeded=True", Log.ToString());
		}
		finally
		{
			Environment.SetEnvironmentVariable("GPG_PLAYER_ID", null);
			Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", null);
		}
	}

	[Fact]
	public void SignInAtStartFailsWithoutAPlayer()
	{
		// UseGPG = 1 tries to sign in at start; with no player supplied it fails and the default
		// name stays.
		GameHandler gh = StartReturning(() => PlayerPrefs.SetInt("UseGPG", 1));
		Assert.False(Social.localUser.authenticated);
		Assert.Equal("Matti", gh.playerNameText.GetComponent<Text>().text);
	}

	[Fact]
	public void AbilitiesShowLightUpAndChangeTheThrow()
	{
		GameHandler gh = StartReturning(() => PlayerPrefs.SetInt("AbilityHotRod", 1));
		Assert.Equal(Color.white, gh.playerAbilityHotRod.GetComponent<Image>().color);
		Assert.Equal(Color.black, gh.playerAbilityZeus.GetComponent<Image>().color);
		// CheckAbilities is non-public, so it is called by reflection with HotRod.
		typeof(GameHandler).GetMethod("CheckAbilities", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gh, new object[] { GameHandler.ActivateAbilities.HotRod });
		Assert.True(gh.HotRodActive);
		Assert.True(gh.hotRod.activeSelf);
		// Each activation adds to the TotalHotRod count and shows the ability name in a
		// notification.
		Assert.Equal(1, SecurePlayerPrefs.GetInt("TotalHotRod"));
		Assert.Equal("Hot Rod!", NotificationManager.instance.abilityText.text);

		ThrowFromTheMarks(gh);
		// HotRod raises the throw power to 1.05 times defaultPower + maxPower.
		Assert.Equal((gh.defaultPower + gh.maxPower) * 1.05f, gh.power, 3);
		Assert.True(Until(() => gh.onGround));
		Assert.NotNull(GameObject.Find("HitEffectFire(Clone)"));
		// HotRod's hit effect is fire; the lightning effect does not appear.
		Assert.Null(GameObject.Find("HitEffectLightning(Clone)"));
		gh.ShowResultActual();
		Settle();
		gh.OpenHighscores();
		gh.UpdateTodayHighscores();
		Assert.True(Until(() => gh.highscoreListContent.transform.childCount == 1));
		// The posted score carries the active ability, so its icon is lit in the player's row.
		Assert.Equal(Color.white, gh.highscoreListContent.transform.GetChild(0).Find("Abilities/AbilityHotRod").GetComponent<Image>().color);
	}

	[Fact]
	public void AboutDebugResetAndRestart()
	{
		GameHandler gh = StartReturning(() => PlayerPrefs.SetInt("AbilityHotRod", 1));
		gh.OpenAboutScreen();
		Assert.Equal(new[] { "About" }, OpenWindows());
		gh.CloseAboutScreen();
		gh.OpenDebugWindow();
		Assert.False(gh.debugWindowButton.activeSelf);
		gh.CloseDebugWindow();
		Assert.True(gh.debugWindowButton.activeSelf);
		Assert.Empty(OpenWindows());
		gh.ResetPlayer();
		Assert.False(SecurePlayerPrefs.HasKey("AbilityHotRod"));
		Assert.False(SecurePlayerPrefs.HasKey("IntroStep"));
		// ResetPlayer deletes the stored keys and also clears the in-memory ability flag.
		Assert.False(gh.abilityHotRod);
		gh.RestartGame();
		Frames(1);
		// RestartGame destroys the old handler and creates a new instance.
		Assert.False(gh);
		Assert.NotSame(gh, GameHandler.instance);
		// IntroStep was deleted, so the new game starts with the welcome intro.
		Assert.True(Until(() => OpenWindows().SequenceEqual(new[] { "IntroWelcome" })));
	}
}
