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

	protected GameTest()
	{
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
		Frames(60);
		return GameHandler.instance;
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Host.Frame();
	}

	protected static bool Until(Func<bool> condition, float seconds = 10)
	{
		for (int i = 0; i < seconds * 50; i++)
		{
			if (condition()) return true;
			Host.Frame();
			Thread.Sleep(1);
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
