// The start: builds the scene and runs it in real time, 50 frames a second, until Application.Quit or
// the end of input. Each typed line is a KeyCode name, "Component.Method [argument]", "wait SECONDS" or "show".
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine.StandIn;

public static class Program
{
	public static void Main()
	{
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Host.Start();
		float waitUntil = 0;
		float clock = 0;
		Engine.Run(() =>
		{
			clock += 0.02f;
			if (clock >= waitUntil && lines.TryTake(out string line))
			{
				if (line.StartsWith("wait "))
					waitUntil = clock + float.Parse(line.Substring(5), CultureInfo.InvariantCulture);
				else if (Host.Execute(line) is string output)
					Console.Write(output.EndsWith("\n") ? output : output + "\n");
			}
			return !(lines.IsCompleted && clock >= waitUntil);
		}, Host.Frame);
	}
}
