/*
 * Drives the settings screens of a started game through the GameHandler that StartReturning hands
 * back, then checks both what the scene shows and what is stored through SecurePlayerPrefs. Each
 * test opens windows in the same order a player would before changing a setting. The controls test
 * restarts the game and reads GameHandler.instance again, so it can check that button positions
 * saved before the restart come back afterwards.
 */
using System.Linq;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
	[Fact]
	public void FinnishUpdatesEveryLocalizedPartAndIsSaved()
	{
		// The setup lambda writes English into plain PlayerPrefs, so the first label check can
		// expect the English text before any switch.
		GameHandler gh = StartReturning(() => PlayerPrefs.SetString("Language", "English"));
		gh.OpenSettings();
		Assert.Equal("Connect", Find<Button>("ConnectDisconnect").transform.Find("Text").GetComponent<Text>().text);
		// Switching to Finnish must update the button label, the flag image, the sponsor board
		// sprite, the coach voice clip and the two language highlight colours together.
		gh.OpenLanguage();
		gh.SetLanguageFinnish();
		gh.CloseLanguage();
		Assert.Equal("Yhdistä", Find<Button>("ConnectDisconnect").transform.Find("Text").GetComponent<Text>().text);
		Assert.Equal("FinnishFlag", Find<Image>("FlagImage").sprite.name);
		Assert.Equal("FinnishFlag", Find<SpriteRenderer>("SponsorBoard").sprite.name);
		Assert.Equal("FinnishVoice", Find<AudioSource>("CoachVoice").clip.name);
		Assert.Equal(gh.langColorSelected, Find<Image>("FinnishImage").color);
		Assert.Equal(gh.langColorNotSelected, Find<Image>("EnglishImage").color);
		// The choice is read back through SecurePlayerPrefs, even though the setup wrote plain
		// PlayerPrefs.
		Assert.Equal("Finnish", SecurePlayerPrefs.GetString("Language"));
		gh.OpenLanguage();
		// The English flag is checked without calling CloseLanguage, so selecting a language
		// applies it at once.
		gh.SetLanguageEnglish();
		Assert.Equal("EnglishFlag", Find<Image>("FlagImage").sprite.name);
		Assert.Equal(gh.langColorSelected, Find<Image>("EnglishImage").color);
	}

	[Fact]
	public void SoundAndGraphicsSettingsApplyAndAreSaved()
	{
		GameHandler gh = StartReturning();
		gh.OpenSettings();
		gh.OpenSoundGraphics();
		Slider quality = Find<Slider>("QualitySlider");
		// Quality level 4 is expected to show the label "Beautiful" and to be saved under Quality
		// once the window closes.
		quality.value = 4;
		Assert.Equal("Beautiful", Find<Text>("TextQuality").text);
		Find<Toggle>("ToggleShadows").isOn = true;
		Assert.Equal(ShadowCastingMode.On, gh.player.GetComponentInChildren<Renderer>().shadowCastingMode);
		// While shadows are on, the ground does not cast shadows but does receive them; turning
		// the toggle off at the end clears receiveShadows.
		Renderer ground = GameObject.Find("Ground").GetComponent<Renderer>();
		Assert.Equal(ShadowCastingMode.Off, ground.shadowCastingMode);
		Assert.True(ground.receiveShadows);
		AudioSource sound = gh.player.GetComponent<AudioSource>();
		gh.RightStep();
		Assert.Single(sound.playedOneShots);
		// Sound is turned off through a Host command instead of the Toggle property, so the next
		// step must leave the one-shot count at one.
		Assert.Null(Host.Execute("ToggleSounds.set_isOn false"));
		gh.LeftStep();
		Assert.Single(sound.playedOneShots);
		gh.CloseSoundGraphics();
		Assert.Equal(new[] { "Settings" }, OpenWindows());
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.Equal(4, SecurePlayerPrefs.GetInt("Quality"));
		Assert.Equal(1, SecurePlayerPrefs.GetInt("UseShadows"));
		Assert.Equal(0, SecurePlayerPrefs.GetInt("UseSound"));
		Find<Toggle>("ToggleShadows").isOn = false;
		Assert.False(ground.receiveShadows);
	}

	[Fact]
	public void ControlButtonsMoveInEditModeAndKeepTheirPlaces()
	{
		GameHandler gh = StartReturning();
		// The throw button is first moved outside edit mode and must stay at x 1700; the later
		// move after OpenControls takes the pointer position 500,300.
		Host.Execute("pointer 500 300");
		gh.MoveThrowButton();
		Assert.Equal(1700, gh.throwButton.GetComponent<RectTransform>().anchoredPosition.x);
		gh.OpenControls();
		Assert.True(gh.editMode);
		Assert.Equal(gh.colorEditModeOn, gh.throwButton.GetComponent<Image>().color);
		gh.MoveThrowButton();
		Host.Execute("pointer 100 600");
		gh.MoveLeftStepButton();
		gh.SaveControls();
		gh.CloseControls();
		Assert.False(gh.editMode);
		// RestartGame replaces the handler, so the test waits for frames and fetches
		// GameHandler.instance again before checking the saved positions.
		gh.RestartGame();
		Frames(2);
		gh = GameHandler.instance;
		Frames(2);
		Assert.Equal(new Vector2(500, 300), gh.throwButton.GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal(new Vector2(100, 600), gh.leftButton.GetComponent<RectTransform>().anchoredPosition);
		// ResetControls puts the throw button back at its default of 1700,200.
		gh.ResetControls();
		Assert.Equal(new Vector2(1700, 200), gh.throwButton.GetComponent<RectTransform>().anchoredPosition);
	}
}
