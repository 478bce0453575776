using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test: its own prefs folder, a fresh engine, and on request the game's scene and a server of its own.</summary>
public abstract class GameTest : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "javelin-test-" + Guid.NewGuid().ToString("N"));
	WebApplication server;

	/// <summary>What the game logged.</summary>
	protected readonly StringWriter Log = new StringWriter();

	protected GameTest()
	{
		Console.SetOut(Log);
		Environment.SetEnvironmentVariable("JAVELIN_DATA", data);
		Engine.Proxy = new WebProxy("http://127.0.0.1:9");
		Engine.Reset();
	}

	/// <summary>The stand-in server on a free loopback port, with the game's requests sent to it.</summary>
	protected void StartServer()
	{
		server = JavelinServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
		server.StartAsync().Wait();
		Engine.Proxy = new WebProxy(server.Urls.First());
	}

	/// <summary>Posts to the stand-in server as another player's game would.</summary>
	protected static string Post(string page, params (string, string)[] fields)
	{
		using var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { Proxy = Engine.Proxy });
		var form = new System.Net.Http.FormUrlEncodedContent(fields.Select(f => new System.Collections.Generic.KeyValuePair<string, string>(f.Item1, f.Item2)));
		return http.PostAsync("http://ixrovik.example/unity3d/javelin/api/" + page, form).Result.Content.ReadAsStringAsync().Result;
	}

	protected static void PostScore(string name, string length, string country, string device, string abilities = "", string league = "0") =>
		Post("highscores.php", ("name", name), ("length", length), ("country", country), ("device_id", device), ("league_id", league), ("abilities", abilities));

	/// <summary>Sets prefs before the game starts, as an earlier run would have left them.</summary>
	protected static void Prefs(Action set)
	{
		set();
		PlayerPrefs.Save();
	}

	/// <summary>Loads the game's scene and runs until its start-up requests have come back.</summary>
	protected GameHandler StartGame(bool online = true)
	{
		if (online && server == null) StartServer();
		Host.Start();
		Settle();
		return GameHandler.instance;
	}

	/// <summary>A player who has been through the intro and took today's reward.</summary>
	protected GameHandler StartReturning(Action set = null)
	{
		Prefs(() =>
		{
			PlayerPrefs.SetInt("IntroStep", 6);
			PlayerPrefs.SetString("Daily", DateTime.Now.Date.Ticks.ToString());
			PlayerPrefs.SetString("PlayerName", "Matti");
			PlayerPrefs.SetString("Country", "Finland");
			set?.Invoke();
		});
		return StartGame();
	}

	/// <summary>Footprint steps, right then left, one a frame.</summary>
	protected static void Steps(GameHandler gh, int steps)
	{
		for (int i = 0; i < steps; i++)
		{
			if (i % 2 == 0) gh.RightStep(); else gh.LeftStep();
			Host.Frame();
		}
	}

	/// <summary>Runs some steps, charges and throws with Space, and waits for the javelin to land.</summary>
	protected static void Throw(GameHandler gh, int steps = 6)
	{
		Steps(gh, steps);
		Engine.Press(KeyCode.Space);
		Frames(2);
		Assert.True(Until(() => gh.onGround), "the javelin never landed");
	}

	/// <summary>Charges from the power mark and releases at the throw mark: full power.</summary>
	protected static void ThrowFromTheMarks(GameHandler gh)
	{
		gh.RightStep();
		gh.player.position = gh.powerMark.transform.position;
		gh.Charge();
		gh.player.position = gh.throwMark.transform.position;
		gh.Throw();
		gh.ActualThrow();
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Host.Frame();
	}

	/// <summary>Runs frames until no web request is pending, and a few more for what follows from the answers.</summary>
	protected static void Settle()
	{
		Frames(2);
		Until(() => Engine.PendingRequests == 0);
		Frames(5);
	}

	/// <summary>Runs frames until the condition holds, for at most this many seconds of real time.</summary>
	protected static bool Until(Func<bool> condition, float seconds = 10)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds)
		{
			if (condition()) return true;
			Host.Frame();
			if (Engine.PendingRequests > 0) Thread.Sleep(1);
		}
		return condition();
	}

	protected static T Field<T>(object target, string name) =>
		(T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);

	protected static string[] OpenWindows() => UnityEngine.Object.FindObjectsOfType<Window>().Select(w => w.id).ToArray();

	protected static T Find<T>(string name) where T : Component =>
		UnityEngine.Object.FindObjectsOfType<T>(true).First(c => c.name == name);

	public void Dispose()
	{
		Engine.Reset();
		server?.StopAsync().Wait();
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}
}
