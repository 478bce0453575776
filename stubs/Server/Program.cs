// Stand-in of the game's web API (/unity3d/javelin/api/highscores.php, leagues.php, player.php): not the
// real server. It keeps everything in memory and answers from what was posted. The game reaches it as its
// http_proxy, so requests come in absolute form and are routed by path; any other path answers 200, which
// the game's connection check takes as being online.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class JavelinServer
{
	class Score { public string Name, Country, DeviceId, Abilities; public float Length; public int LeagueId; public DateTime Time; }
	class League { public int Id; public string DeviceId, CreatorName, Name, Desc, Password; public DateTime Start, End; public HashSet<string> Players = new HashSet<string>(); }

	const string Api = "/unity3d/javelin/api/";
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static void Main(string[] args)
	{
		WebApplication app = Build(args);
		if (!args.Any(a => a.StartsWith("--urls"))) app.Urls.Add("http://127.0.0.1:5080");
		app.Run();
	}

	public static WebApplication Build(string[] args)
	{
		var scores = new List<Score>();
		var leagues = new List<League>();
		var players = new Dictionary<string, Dictionary<string, string>>();
		int registrations = 0;
		object gate = new object();

		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		WebApplication app = builder.Build();

		app.MapGet(Api + "highscores.php", (HttpRequest r) =>
		{
			IQueryCollection q = r.Query;
			DateTime now = DateTime.UtcNow;
			int offset = int.TryParse(q["offset"], out int o) ? o : 0;
			DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
			string resolution = "all time";
			if (q.ContainsKey("today"))
			{
				from = now.Date.AddDays(offset); to = from.AddDays(1);
				resolution = from.ToString("d.M.yyyy", Inv);
			}
			else if (q.ContainsKey("week"))
			{
				from = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7) + 7 * offset); to = from.AddDays(7);
				resolution = "week " + ISOWeek.GetWeekOfYear(from) + "/" + ISOWeek.GetYear(from);
			}
			else if (q.ContainsKey("month"))
			{
				from = new DateTime(now.Year, now.Month, 1).AddMonths(offset); to = from.AddMonths(1);
				resolution = from.ToString("M/yyyy", Inv);
			}
			string country = q["country"];
			int top = int.TryParse(q["top"], out int t) ? t : int.MaxValue;
			lock (gate)
			{
				var rows = scores
					.Where(s => s.Time >= from && s.Time < to)
					.Where(s => !q.ContainsKey("country") || s.Country == country)
					.Where(s => !q.ContainsKey("league") || s.LeagueId.ToString(Inv) == q["league"])
					.GroupBy(s => s.DeviceId)
					.Select(g => g.OrderByDescending(s => s.Length).First())
					.OrderByDescending(s => s.Length)
					.Take(top)
					.Select((s, i) => new Dictionary<string, string>
					{
						["rank"] = (i + 1).ToString(Inv), ["name"] = s.Name, ["score"] = s.Length.ToString("0.00", Inv),
						["country"] = s.Country, ["device_id"] = s.DeviceId, ["abilities"] = s.Abilities,
						["level"] = players.TryGetValue(s.DeviceId, out var p) && p.TryGetValue("level", out string l) ? l : "1",
					}).ToList();
				return Results.Json(new { resolution, data = rows });
			}
		});

		app.MapPost(Api + "highscores.php", async (HttpRequest r) =>
		{
			IFormCollection f = await r.ReadFormAsync();
			lock (gate)
				scores.Add(new Score
				{
					Name = f["name"], Country = f["country"], DeviceId = f["device_id"], Abilities = f["abilities"],
					Length = float.Parse(f["length"], Inv), LeagueId = int.TryParse(f["league_id"], out int l) ? l : 0, Time = DateTime.UtcNow,
				});
			return "1";
		});

		string Date(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss'Z'", Inv);

		app.MapGet(Api + "leagues.php", (HttpRequest r) =>
		{
			DateTime now = DateTime.UtcNow;
			lock (gate)
			{
				if (r.Query.ContainsKey("status"))
				{
					League league = leagues.FirstOrDefault(x => x.Id.ToString(Inv) == r.Query["id"]);
					bool active = league != null && league.End > now;
					return Results.Json(new { utc_time = Date(now), active, name = league?.Name ?? string.Empty, end_date = league == null ? string.Empty : Date(league.End) });
				}
				var data = leagues.Where(x => x.End > now).Select(x => new Dictionary<string, string>
				{
					["id"] = x.Id.ToString(Inv), ["creator_name"] = x.CreatorName, ["name"] = x.Name, ["desc"] = x.Desc,
					["players"] = x.Players.Count.ToString(Inv), ["password"] = x.Password,
					["start_date"] = Date(x.Start), ["end_date"] = Date(x.End), ["created_date"] = Date(x.Start),
				}).ToList();
				return Results.Json(new { utc_time = Date(now), data });
			}
		});

		app.MapPost(Api + "leagues.php", async (HttpRequest r) =>
		{
			IFormCollection f = await r.ReadFormAsync();
			DateTime now = DateTime.UtcNow;
			string device = f["device_id"];
			lock (gate)
			{
				if (f["create"] == "1")
				{
					if (leagues.Any(x => x.DeviceId == device && x.End > now)) return "0";
					var league = new League
					{
						Id = leagues.Count + 1, DeviceId = device, CreatorName = f["creator_name"], Name = f["name"],
						Desc = f["desc"], Password = f["password"], Start = now, End = now.AddDays(int.Parse(f["duration"], Inv)),
					};
					league.Players.Add(device);
					leagues.Add(league);
					return league.Id.ToString(Inv);
				}
				League joined = leagues.FirstOrDefault(x => x.Id.ToString(Inv) == f["league_id"] && x.End > now);
				if (joined == null || !joined.Players.Add(device)) return "0";
				return (++registrations).ToString(Inv);
			}
		});

		app.MapPost(Api + "player.php", async (HttpRequest r) =>
		{
			IFormCollection f = await r.ReadFormAsync();
			lock (gate)
			{
				if (!players.TryGetValue(f["device_id"], out var player)) players[f["device_id"]] = player = new Dictionary<string, string>();
				foreach (var field in f) player[field.Key] = field.Value;
			}
			return "1";
		});

		app.MapFallback(() => "OK");
		return app;
	}
}
