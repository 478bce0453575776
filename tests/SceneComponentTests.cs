/*
 * Checks that Countdown formats the remaining time in its largest useful unit, counts from the
 * moment it is started, and removes its panel at zero. Counter places the Text and Countdown under
 * a Panel parent so that the panel's removal can be checked.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class SceneComponentTests : GameTest
{
	static Text Counter(float seconds)
	{
		var panel = new GameObject("Panel");
		var counter = new GameObject("Counter", typeof(Text), typeof(Countdown));
		counter.transform.SetParent(panel.transform);
		counter.GetComponent<Countdown>().SetSeconds(seconds);
		return counter.GetComponent<Text>();
	}

	[Theory]
	[InlineData(5400, "1 h")]
	[InlineData(601, "10 m")]
	[InlineData(151, "2 m 30 s")]
	[InlineData(31, "30 s")]
	public void CountdownShowsTheTimeLeftInItsUnit(float seconds, string shown)
	{
		Text text = Counter(seconds);
		Engine.Step();
		Assert.Equal(shown, text.text);
	}

	[Fact]
	public void CountdownStartedLateTakesOneSecondASecond()
	{
		for (int i = 0; i < 500; i++) Engine.Step();
		Text text = Counter(100);
		for (int i = 0; i < 11; i++) Engine.Step();
		// After 500 earlier steps, 11 steps take 100 down to 1 m 39 s, so the countdown runs from
		// its own start and not from the game's start.
		Assert.Equal("1 m 39 s", text.text);
	}

	[Fact]
	public void CountdownDestroysItsPanelWhenTimeRunsOut()
	{
		Text text = Counter(0);
		Engine.Step();
		// Unity's equality reports a destroyed Text as null.
		Assert.True(text == null);
		Assert.Null(GameObject.Find("Panel"));
	}
}
