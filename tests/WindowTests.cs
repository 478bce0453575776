/*
 * Tests the WindowManager singleton by comparing the ids held in windowStack, read bottom first,
 * with the windows OpenWindows reports as visible. Alongside the windows, the tests check their
 * side effects: the dim panel, the banner ad, the time scale and when notifications appear. Every
 * test starts the game with StartReturning and calls the manager directly. Escape is the exception
 * and goes through the engine with a few frames of waiting.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class WindowTests : GameTest
{
	static WindowManager Wm => WindowManager.instance;
	static string[] Stack() => Wm.windowStack.Select(w => w.id).ToArray();
	/// <summary>
	/// The banner view is read from the "bannerView" field of AdsManager; with ?. and == true, a
	/// missing view counts as hidden.
	/// </summary>
	static bool BannerShown() => Field<BannerView>(AdsManager.instance, "bannerView")?.IsShown == true;

	[Fact]
	public void OpeningStacksWindowsAndGoingBackReopensTheOneBelow()
	{
		StartReturning();
		Wm.OpenWindow("Settings");
		Wm.OpenWindow("SoundGraphics");
		// Both windows stay on the stack, but only the top one is visible.
		Assert.Equal(new[] { "Settings", "SoundGraphics" }, Stack());
		Assert.Equal(new[] { "SoundGraphics" }, OpenWindows());
		Assert.True(Wm.panelDim.activeSelf);
		Assert.True(BannerShown());
		Wm.GoBack();
		Assert.Equal(new[] { "Settings" }, Stack());
		Assert.Equal(new[] { "Settings" }, OpenWindows());
		// Opening a window that is already on the stack does not add a second entry.
		Wm.OpenWindow("Settings");
		Assert.Equal(new[] { "Settings" }, Stack());
		// Going back from the last window hides the dim panel and the banner.
		Wm.GoBack();
		Assert.Empty(OpenWindows());
		Assert.False(Wm.panelDim.activeSelf);
		Assert.False(BannerShown());
	}

	[Fact]
	public void AWindowThatIsNotClosedOnBackStays()
	{
		StartReturning();
		Wm.OpenWindow("Results");
		// Results does not close on GoBack, so it stays visible.
		Wm.GoBack();
		Assert.Equal(new[] { "Results" }, OpenWindows());
	}

	[Fact]
	public void EscapeGoesBackOrOpensTheMainMenuWhichPauses()
	{
		StartReturning();
		// With no window open, Escape opens Mainmenu and sets timeScale to 0; a second Escape
		// closes it and sets timeScale back to 1.
		Engine.Press(KeyCode.Escape);
		Frames(2);
		Assert.Equal(new[] { "Mainmenu" }, OpenWindows());
		Assert.Equal(0, Time.timeScale);
		Engine.Press(KeyCode.Escape);
		Frames(2);
		Assert.Empty(OpenWindows());
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AWindowMovedToTheBottomAppearsOnceTheOthersAreClosed()
	{
		StartReturning();
		Wm.OpenIfNoOtherWindowOpenOtherwiseMoveToBottom("Offer");
		Assert.Equal(new[] { "Offer" }, OpenWindows());
		Wm.OpenWindow("Settings");
		// While Settings is open, DailyReward goes to the bottom instead of opening, and asking
		// twice still leaves one entry.
		Wm.OpenIfNoOtherWindowOpenOtherwiseMoveToBottom("DailyReward");
		Wm.OpenIfNoOtherWindowOpenOtherwiseMoveToBottom("DailyReward");
		Assert.Equal(new[] { "DailyReward", "Offer", "Settings" }, Stack());
		Assert.Equal(new[] { "Settings" }, OpenWindows());
		// The first GoBack closes Settings and the second closes Offer, which leaves DailyReward
		// showing.
		Wm.GoBack();
		Wm.GoBack();
		Assert.Equal(new[] { "DailyReward" }, OpenWindows());
	}

	[Fact]
	public void ClearStackCloseAllAndOpenAll()
	{
		StartReturning();
		Wm.OpenWindow("Mainmenu");
		Wm.OpenWindow("Language");
		// ClearStack empties the stack but leaves Language visible.
		Wm.ClearStack();
		Assert.Empty(Wm.windowStack);
		Assert.Equal(new[] { "Language" }, OpenWindows());
		Wm.OpenWindow("Mainmenu");
		// CloseAll also brings timeScale back to 1 after Mainmenu was open.
		Wm.CloseAll();
		Assert.Empty(OpenWindows());
		Assert.Empty(Wm.windowStack);
		Assert.Equal(1, Time.timeScale);
		Wm.OpenAll();
		// Every id in Wm.windows must be among the open windows.
		Assert.Equal(Wm.windows.Length, OpenWindows().Intersect(Wm.windows.Select(w => w.GetComponent<Window>().id)).Count());
	}

	[Fact]
	public void NotificationsWaitForTheLastWindowToClose()
	{
		StartReturning();
		NotificationManager nm = NotificationManager.instance;
		Wm.OpenWindow("Settings");
		// A normal notification waits while a window is open; the urgent one, with true as its
		// third argument, shows at once in the warning colour.
		nm.AddNotification("queued", NotificationManager.NotificationType.Normal);
		Assert.False(nm.panel.activeSelf);
		nm.AddNotification("urgent", NotificationManager.NotificationType.Warning, true);
		Assert.Equal("urgent", nm.messageText.text);
		Assert.Equal(nm.warningColor, nm.messageText.color);
		// After 160 frames the urgent message is gone, and the queued one appears only when GoBack
		// closes the last window.
		Frames(160);
		Assert.False(nm.panel.activeSelf);
		Wm.GoBack();
		Assert.Equal("queued", nm.messageText.text);
		Assert.True(nm.panel.activeSelf);
		nm.ShowAbilityMessage("Hot Rod!");
		Assert.True(nm.abilityText.gameObject.activeSelf);
		// After 160 frames the ability text and the panel are both hidden.
		Frames(160);
		Assert.False(nm.abilityText.gameObject.activeSelf);
		Assert.False(nm.panel.activeSelf);
	}

	[Fact]
	public void CoachDialogsShowWithoutTheStackAndCloseThemselves()
	{
		StartReturning();
		// Coach dialogs open by enum or by name without entering the stack, and they close on
		// their own within 160 frames.
		IntroManager.instance.ShowCoachDialog(IntroManager.FeedbackType.Good);
		IntroManager.instance.ShowCoachDialog("CoachAimLower");
		Assert.Equal(new[] { "Good", "CoachAimLower" }, OpenWindows());
		Assert.Empty(Wm.windowStack);
		Frames(160);
		Assert.Empty(OpenWindows());
	}
}
