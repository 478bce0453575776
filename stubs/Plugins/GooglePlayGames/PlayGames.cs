// Stand-in of the Google Play Games plug-in (a sign-in service): not the real plug-in. Sign-in succeeds
// with the player named by the settings GPG_PLAYER_ID and GPG_PLAYER_NAME, and fails when they are unset.
// No device is ever near, so advertising gets no connection request.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Nearby;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.Nearby
{
	public struct AdvertisingResult
	{
		public bool Succeeded;
		public string LocalEndpointName;
		public override string ToString() => $"[AdvertisingResult: Succeeded={Succeeded}, LocalEndpointName={LocalEndpointName}]";
	}

	public struct EndpointDetails
	{
		public string DeviceId, EndpointId, Name;
	}

	public struct ConnectionRequest
	{
		public EndpointDetails RemoteEndpoint;
	}

	public class NearbyConnectionClient
	{
		/// <summary>
		/// A fixed value here, where the plug-in returns the app's own bundle id.
		/// </summary>
		public string GetAppBundleId() => "javelin";

		/// <summary>
		/// appIdentifiers and advertisingDuration are ignored, and the result callback runs inside
		/// this call and always reports success, where the plug-in can report a failure.
		/// </summary>
		public void StartAdvertising(string name, List<string> appIdentifiers, TimeSpan? advertisingDuration,
			Action<AdvertisingResult> resultCallback, Action<ConnectionRequest> connectionRequestCallback) =>
			resultCallback(new AdvertisingResult { Succeeded = true, LocalEndpointName = name });
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public string userName { get; private set; } = string.Empty;
		public string id { get; private set; } = string.Empty;
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			string playerId = Environment.GetEnvironmentVariable("GPG_PLAYER_ID");
			string playerName = Environment.GetEnvironmentVariable("GPG_PLAYER_NAME");
			authenticated = !string.IsNullOrEmpty(playerId) && !string.IsNullOrEmpty(playerName);
			id = authenticated ? playerId : string.Empty;
			userName = authenticated ? playerName : string.Empty;
			callback(authenticated);
		}

		internal void SignOut()
		{
			authenticated = false;
			id = userName = string.Empty;
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static NearbyConnectionClient Nearby { get; } = new NearbyConnectionClient();

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		public ILocalUser localUser => user;

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void SignOut() => user.SignOut();
	}
}
