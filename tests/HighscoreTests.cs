/*
 * Seeds the scoring server with posted scores, starts the game, and checks how those scores appear
 * in the highscore window, as flags on the field and in the three-row screen list. Scores() must
 * run before StartReturning so the game's first fetch already sees the posts. Each test then opens
 * the window or calls one of the Update*Highscores methods and polls with Until, because the list
 * fills asynchronously. Rows, Cell and Ability find row parts by child name, so they break if the
 * row prefab's child names change.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HighscoreTests : GameTest
{
	/// <summary>
	/// Five posts from four devices; one device posts twice, 40 and then 50. The fourth post uses
	/// this device's identifier, so its row is the player's own entry. The last argument comes back
	/// as the row's ability flags: "11" lights both icons, "01" lights only Zeus, and no value
	/// leaves both dark.
	/// </summary>
	void Scores()
	{
		StartServer();
		PostScore("Anna", "70", "Sweden", "dev-a", "11");
		PostScore("Bob", "40", "Finland", "dev-b", "10");
		PostScore("Bob", "50", "Finland", "dev-b", "01");
		PostScore("Matti", "30", "Finland", SystemInfo.deviceUniqueIdentifier);
		PostScore("Cecil", "20", "Finland", "dev-c");
	}

	/// <summary>
	/// Children in sibling order, which is the rank order the assertions expect.
	/// </summary>
	static Transform[] Rows(GameHandler gh) => gh.highscoreListContent.transform.Cast<Transform>().ToArray();
	static string Cell(Transform row, string name) => row.Find(name).GetComponent<Text>().text;
	/// <summary>
	/// An ability icon is white when lit and black when not owned.
	/// </summary>
	static Color Ability(Transform row, string name) => row.Find("Abilities/" + name).GetComponent<Image>().color;

	[Fact]
	public void TheListShowsRanksMedalsTheOwnEntryAndAbilities()
	{
		Scores();
		GameHandler gh = StartReturning();
		gh.OpenHighscores();
		gh.UpdateTodayHighscores();
		// The content object becomes active only after the server reply has been turned into rows.
		Assert.True(Until(() => gh.highscoreListContent.activeSelf));
		Transform[] rows = Rows(gh);
		// Five posts give four rows: the two posts from one device become a single row, ranked by
		// its better score of 50.
		Assert.Equal(new[] { "#1", "#2", "#3", "#4" }, rows.Select(r => Cell(r, "Rank")));
		Assert.Equal(new[] { "Anna", "Bob", "Matti", "Cecil" }, rows.Select(r => Cell(r, "Name")));
		Assert.Equal("50.00 m", Cell(rows[1], "Length"));
		Assert.Equal("(1)", Cell(rows[0], "Level"));
		Assert.Equal("Sweden", rows[0].Find("Country").GetComponent<Image>().sprite.name);
		// Only the first three rows get a medal sprite; the fourth row's medal Image is disabled
		// rather than removed.
		Assert.Equal(new[] { "Gold", "Silver", "Bronze" }, rows.Take(3).Select(r => r.Find("Medal").GetComponent<Image>().sprite.name));
		Assert.False(rows[3].Find("Medal").GetComponent<Image>().enabled);
		// The own entry is the third row, matched by the device identifier and tinted with
		// colorOwnScoreEntry.
		Assert.Equal(gh.colorOwnScoreEntry, rows[2].GetComponent<Image>().color);
		Assert.NotEqual(gh.colorOwnScoreEntry, rows[0].GetComponent<Image>().color);
		Assert.Equal(new[] { Color.white, Color.white }, new[] { Ability(rows[0], "AbilityZeus"), Ability(rows[0], "AbilityHotRod") });
		Assert.Equal(new[] { Color.white, Color.black }, new[] { Ability(rows[1], "AbilityZeus"), Ability(rows[1], "AbilityHotRod") });
		Assert.Equal(new[] { Color.black, Color.black }, new[] { Ability(rows[3], "AbilityZeus"), Ability(rows[3], "AbilityHotRod") });
		Assert.StartsWith("Today's records - ", gh.highscoresWindow.transform.Find("TitleText").GetComponent<Text>().text);
		// The loader is hidden again once the rows are shown.
		Assert.False(gh.loader.activeSelf);
		gh.CloseHighscores();
		Assert.Empty(OpenWindows());
	}

	[Fact]
	public void ModesAndPeriodsAskForTheirOwnLists()
	{
		Scores();
		GameHandler gh = StartReturning();
		gh.OpenHighscores();
		// Local mode keeps only the scores from the player's country, so the single Swedish score
		// drops out and three Finnish rows remain.
		gh.SetHighscoreModeLocal();
		Assert.True(Until(() => gh.highscoreListContent.activeSelf));
		Assert.Equal(new[] { "Bob", "Matti", "Cecil" }, Rows(gh).Select(r => Cell(r, "Name")));
		Assert.Equal(gh.selectedButtonColor, Find<Image>("ButtonCountry").color);

		gh.SetHighscoreModeGlobal();
		gh.UpdateAllHighscores();
		Assert.True(Until(() => gh.highscoreListContent.activeSelf));
		Assert.Equal(4, Rows(gh).Length);
		Assert.Equal("All-time records", gh.highscoresWindow.transform.Find("TitleText").GetComponent<Text>().text);
		// The next-period button is hidden for all-time records, since there is no later period.
		Assert.False(gh.nextHighscore.gameObject.activeSelf);

		gh.UpdateWeekHighscores();
		// Moving one week with NextHighscore gives an empty list and shows the next button;
		// PreviousHighscore returns to the week that holds all four rows.
		gh.NextHighscore();
		Assert.True(Until(() => gh.noResultsText.activeSelf));
		Assert.True(gh.nextHighscore.gameObject.activeSelf);
		gh.PreviousHighscore();
		Assert.True(Until(() => gh.highscoreListContent.activeSelf && Rows(gh).Length == 4));
		gh.UpdateMonthHighscores();
		Assert.True(Until(() => gh.highscoreListContent.activeSelf && Rows(gh).Length == 4));
		Assert.Equal(gh.selectedButtonColor, Find<Image>("ButtonMonth").color);

		gh.SetHighscoreModeLeague();
		// No league has been joined, so league mode shows the no-results text, and the period
		// buttons are all hidden.
		Assert.True(Until(() => gh.noResultsText.activeSelf));
		Assert.Equal("League records", gh.highscoresWindow.transform.Find("TitleText").GetComponent<Text>().text);
		Assert.All(gh.HSresolutionButtons, b => Assert.False(b.gameObject.activeSelf));
	}

	[Fact]
	public void TheTopThreeAndTheRecordFlagsStandOnTheField()
	{
		Scores();
		GameHandler gh = StartReturning();
		// The on-screen list holds only the top three of the four rows.
		Assert.Equal(3, gh.screenHSListContent.transform.childCount);
		float z = gh.throwMark.transform.position.z;
		// Flags stand at the throw mark plus 1.45 units per metre: the 70 m global record sits
		// 101.5 ahead, the 50 m national record 72.5 ahead.
		Assert.Equal(z + 70 * 1.45f, GameObject.Find("FlagGlobalTop").transform.position.z, 3);
		Assert.Equal(z + 50 * 1.45f, GameObject.Find("FlagNationalTop").transform.position.z, 3);
		// The national record is the best score from the player's country (Finland), not the
		// global best.
		Assert.Equal("Finland", gh.nationalRecordFlag.sprite.name);
		Assert.Equal("Sweden", gh.resultFlagMaterialGlobal.mainTexture.name);
		Assert.Equal("Finland", gh.flagMaterial.mainTexture.name);

		PlayerPrefs.SetString("Country", "Sweden");
		// With the country changed to Sweden, the national record becomes the 70 m score, so that
		// flag moves onto the global one.
		gh.UpdateCountryFlag();
		Settle();
		Assert.Equal(z + 70 * 1.45f, GameObject.Find("FlagNationalTop").transform.position.z, 3);
		Assert.Equal("Sweden", gh.countryFlag.GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void AFinnishDeviceReadsAndPostsScoresWithAPoint()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under fi-FI the decimal separator is a comma, so lengthText shows a comma while the
		// posted and listed score uses a point.
		CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
		try
		{
			GameHandler gh = StartReturning();
			Throw(gh);
			gh.ShowResultActual();
			string length = gh.lengthText.text;
			// The player's own throw is the only score, so both flags wait for it to be posted and
			// fetched back.
			Assert.True(Until(() => GameObject.Find("FlagGlobalTop") != null && GameObject.Find("FlagNationalTop") != null));
			Assert.Equal(length.Replace(',', '.'), Find<Transform>("ScreenHighscores").GetChild(0).Find("Length").GetComponent<Text>().text);
			// float.Parse uses the current fi-FI culture, so it reads the comma form from
			// lengthText.
			float z = gh.throwMark.transform.position.z + float.Parse(length.Split(' ')[0]) * 1.45f;
			Assert.Equal(z, GameObject.Find("FlagGlobalTop").transform.position.z, 2);
			Assert.Equal(z, GameObject.Find("FlagNationalTop").transform.position.z, 2);
		}
		finally
		{
			// Restores the culture so that later tests parse with their own separator.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void WithNoScoresTheFieldHasNoFlagsAndTheListSaysNoResults()
	{
		// Without StartServer and posts there are no scores, so no record flag is created.
		GameHandler gh = StartReturning();
		Assert.Null(GameObject.Find("FlagGlobalTop"));
		gh.OpenHighscores();
		gh.UpdateTodayHighscores();
		Assert.True(Until(() => gh.noResultsText.activeSelf));
		Assert.Empty(Rows(gh));
	}
}
