/*
 * Wraps the Google Play Games plugin for the game. A singleton, created on first use if the scene
 * has none, activates the Play Games platform when it wakes. It then offers sign-in, sign-out, an
 * authentication check and Nearby advertising. Sign-in and sign-out report back into GameHandler,
 * which refreshes its connection state and, after a successful sign-in, stores the player's name
 * and profile.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Nearby;
using System;

public class GooglePlayGamesManager : MonoBehaviour {
    
    private static GooglePlayGamesManager _instance;
    
    /// <summary>
    /// Looks for an existing component in the scene first; only when none is found does it create a
    /// "_GPGManager" object that survives scene loads.
    /// </summary>
    public static GooglePlayGamesManager instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GooglePlayGamesManager)) as GooglePlayGamesManager;
                if (_instance == null) {
                    var singleton = new GameObject("_GPGManager");                
                    DontDestroyOnLoad(singleton);
                    _instance = singleton.AddComponent<GooglePlayGamesManager>();
                }
            }
    
            return _instance;
        }
    }
    
    private static Action<AdvertisingResult> advertisingResultCallback;
    private static Action<ConnectionRequest> connectionRequestCallback;
    private static Action<bool> sendMessageCallback;

    
    /// <summary>
    /// Unity calls Awake at once when the getter adds this component, so Social.localUser already
    /// refers to the Play Games platform when the other methods run.
    /// </summary>
    void Awake () {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    // Use this for initialization
    void Start () {
        
    }
    
    public void StartAdvertising()
    {
        var list = new System.Collections.Generic.List<string>();
        // The app's own bundle id is the only service id advertised; results and incoming
        // connection requests are only logged and never accepted.
        list.Add(PlayGamesPlatform.Nearby.GetAppBundleId());

        PlayGamesPlatform.Nearby.StartAdvertising("Awesome Game Host", list, TimeSpan.Zero, 
        
        result => Debug.Log("OnAdvertisingResult: " + result), 
        
        request => Debug.Log("Received connection request: " + request.RemoteEndpoint.DeviceId + " " + request.RemoteEndpoint.EndpointId + " " + request.RemoteEndpoint.Name));
    }
    
    public void StartDiscovery()
    {
    }
    
    public bool IsAuthenticated()
    {
        if(Social.localUser.authenticated)
        {
            return true;
        } else 
        {
            return false;
        }
    }
    
    public void SignIn()
    {
        // The callback runs later with the outcome; on failure nothing in GameHandler is updated.
        Social.localUser.Authenticate(success => {
            if (success)
            {
                GameHandler.instance.CheckGooglePlayConnection();
                string playerName = Social.localUser.userName;
                GameHandler.instance.UpdatePlayerName(playerName);
                // The e-mail passed on is always empty, and the player is saved only when the user
                // id is not empty.
                string playerEmail = string.Empty;
                if(Social.localUser.id != string.Empty)
                {
                    GameHandler.instance.SavePlayer(Social.localUser, playerEmail);
                }
            }
        });
    }
    
    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        GameHandler.instance.CheckGooglePlayConnection();
    }
}
