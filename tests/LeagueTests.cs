/*
 * Creates two leagues by posting to leagues.php before the game starts, then drives the league
 * windows through GameHandler to check the list items, the join and password flows, and league
 * creation. WithLeagues waits until both items exist and then steps 50 frames so that per-frame
 * text such as the time left is filled. Membership is read back from the secure "League" key,
 * which holds the league's id; the ids here follow creation order, 1 and 2.
 */
using System;
using System.Linq;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class LeagueTests : GameTest
{
	/// <summary>
	/// First throws when no item has that name, which fails the test.
	/// </summary>
	static LeagueItem Item(GameHandler gh, string name) =>
		gh.leagueListContent.GetComponentsInChildren<LeagueItem>().First(i => i.NameText.text == name);

	GameHandler WithLeagues()
	{
		StartServer();
		// The first league has a password and lasts 3 days; the second has an empty password,
		// which makes it public, and lasts 1 day.
		Post("leagues.php", ("create", "1"), ("device_id", "dev-a"), ("creator_name", "Anna"), ("name", "Pros"), ("password", "pw"), ("desc", "Only the best"), ("duration", "3"));
		Post("leagues.php", ("create", "1"), ("device_id", "dev-b"), ("creator_name", "Bob"), ("name", "Open"), ("password", ""), ("desc", "All welcome"), ("duration", "1"));
		GameHandler gh = StartReturning();
		gh.OpenLeagueWindow();
		Assert.True(Until(() => gh.leagueListContent.transform.childCount == 2));
		Frames(50);
		return gh;
	}

	[Fact]
	public void TheListShowsPlayersLocksAndTimeLeft()
	{
		GameHandler gh = WithLeagues();
		// The join list is opened on top of the League window.
		Assert.Equal(new[] { "League", "LeagueJoin" }, WindowManager.instance.windowStack.Select(w => w.id));
		LeagueItem pros = Item(gh, "Pros"), open = Item(gh, "Open");
		// The creator is counted as the league's first player.
		Assert.Equal("1 players", pros.PlayersText.text);
		Assert.Equal(Color.white, pros.PrivateImage.color);
		Assert.Equal(gh.disabledColor, open.PrivateImage.color);
		// Time left is cut down to whole units, so a fresh 3-day league reads 2d 23h and a 1-day
		// league reads 23h 59m.
		Assert.Matches(@"^2d 23h$", pros.TimeLeftText.text);
		Assert.Matches(@"^23h 59m$", open.TimeLeftText.text);

		open.EndDate = DateTime.Now.AddSeconds(-1);
		Frames(60);
		// Once EndDate has passed the item destroys itself, and a destroyed Unity object compares
		// false.
		Assert.False(open);
	}

	[Fact]
	public void APublicLeagueIsJoinedAtOnce()
	{
		GameHandler gh = WithLeagues();
		Engine.Click(Item(gh, "Open").GetComponent<Button>());
		Assert.Equal("Open", gh.leagueInfoPanel.transform.Find("TextName").GetComponent<Text>().text);
		Assert.Equal("Bob", gh.leagueInfoPanel.transform.Find("TextCreator").GetComponent<Text>().text);
		Assert.Equal("Public", gh.leagueInfoPanel.transform.Find("TextType").GetComponent<Text>().text);
		gh.JoinLeague();
		Assert.True(Until(() => !gh.joinLeagueButton.interactable));
		Assert.Equal("You joined the league!", NotificationManager.instance.messageText.text);
		// The second league created gets id 2.
		Assert.Equal(2, SecurePlayerPrefs.GetInt("League"));
		Assert.True(Until(() => Item(gh, "Open").PlayersText.text == "2 players"));
		gh.JoinLeague();
		// A second join is refused with a notification and leaves membership as it is.
		Assert.True(Until(() => NotificationManager.instance.messageText.text == "You are already in this league."));
	}

	[Fact]
	public void APrivateLeagueAsksForItsPassword()
	{
		GameHandler gh = WithLeagues();
		Engine.Click(Item(gh, "Pros").GetComponent<Button>());
		Assert.Equal("Private", gh.leagueInfoPanel.transform.Find("TextType").GetComponent<Text>().text);
		gh.JoinLeague();
		// A private league opens the password panel instead of joining at once.
		Assert.Equal("LeaguePasswordPanel", WindowManager.instance.GetCurrentWindow().id);
		gh.leaguePasswordJoin.text = "guess";
		gh.VerifyPasswordAndJoin();
		// A wrong password shows invalidPasswordImage and does not join.
		Assert.True(gh.invalidPasswordImage.activeSelf);
		gh.leaguePasswordJoin.text = "pw";
		gh.VerifyPasswordAndJoin();
		Assert.False(gh.invalidPasswordImage.activeSelf);
		Assert.True(Until(() => SecurePlayerPrefs.GetInt("League") == 1));
	}

	[Fact]
	public void CreatingALeagueStartsItsTimerOncePerPlayer()
	{
		GameHandler gh = StartReturning();
		gh.OpenLeagueWindow();
		gh.OpenLeagueMain();
		gh.OpenLeagueCreate();
		gh.CreateLeague();
		Settle();
		// An empty name creates nothing, so League stays 0.
		Assert.Equal(0, SecurePlayerPrefs.GetInt("League"));
		gh.leagueName.text = "Friday";
		// A duration value of 2 gives a timer that starts just under 48:00:00.
		gh.leagueDuration.value = 2;
		gh.CreateLeague();
		Assert.True(Until(() => SecurePlayerPrefs.GetInt("League") == 1));
		Assert.Equal("LeagueInfo", WindowManager.instance.GetCurrentWindow().id);
		Assert.Equal("League created!", NotificationManager.instance.messageText.text);
		Assert.True(Until(() => gh.leagueTimerText.transform.parent.gameObject.activeSelf && gh.leagueTimerText.text != string.Empty));
		Assert.Matches(@"^47:59:\d\d$", gh.leagueTimerText.text);
		gh.CloseLeagueInfo();
		gh.CreateLeague();
		// A player can run only one league, and the refusal is shown in the warning colour.
		Assert.True(Until(() => NotificationManager.instance.messageText.text == "You already have a league running."));
		Assert.Equal(NotificationManager.instance.warningColor, NotificationManager.instance.messageText.color);
		gh.CloseLeagueWindow();
	}
}
