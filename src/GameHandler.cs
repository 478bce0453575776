using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using SecPlayerPrefs;
using UnityEngine.SocialPlatforms;
using Boomlagoon.JSON;
using Lean;
using UnityEngine.SceneManagement;

public class GameHandler : MonoBehaviour
{
    [Header("General")]
    public int throwsBeforeAd = 10;
    public bool adBeforeQuitHasEnded = false;

    private bool updatePending = false;
    private bool quitWanted = false;

    private static GameHandler _instance;

    public GameObject currentSatisfactionText;
    public GameObject developerReset;
    public GameObject developerRestart;

    [Header("Offers")]
    public Text removeAdsButtonText;

    [Header("Player")]
    public List<GameObject> javelins;
    public List<GameObject> ownedJavelins;
    public IntReactiveProperty playerMoney;
    private string playerName;
    private float currentSatisfaction;
    private int totalThrowCount = 0;
    private int totalFailCount = 0;
    private float currentRecord;
    private float currentDayRecord;
    public float playerSpeed;
    public float defaultPower;
    public float maxPower;
    public float velocityPowerMult;
    private string google_player_id = string.Empty;
    public int rateReminderIntervalDays;
    public IntReactiveProperty Level;
    private float totalExperience = 0;
    public FloatReactiveProperty LevelExperience;
    public Slider experienceSlider;
    private string currentCountry = string.Empty;

    public GameObject playerStartPos;
    public GameObject malePrefab;
    public GameObject femalePrefab;

    public GameObject previewMale;
    public GameObject previewFemale;
    public GameObject playerPreview;

    public RenderTexture renderTextureMale;
    public RenderTexture renderTextureFemale;

    public Image maleSelectedImage;
    public Image femaleSelectedImage;

    private PlayerPreview malePreviewScript;
    private PlayerPreview femalePreviewScript;

    private PlayerCharacter playerCharacter;

    [Header("Colors")]
    public Color[] satisfactionColors;
    public Color langColorSelected;
    public Color langColorNotSelected;
    public Color colorOwnScoreEntry;
    public Color defaultButtonColor;
    public Color selectedButtonColor;
    public Color disabledColor;
    public Color selectedCharacterColor;
    public Color unselectedCharacterColor;
    public Color colorEditModeOn = new Color(0f, 255f, 0f, 255f);
    public Color colorEditModeOff = new Color(255f, 255f, 255f, 255f);

    public enum PlayerCharacter
    {
        Male,
        Female
    }

    [Header("Misc")]
    public Transform player;
    public Transform javelin;
    public GameObject javelinPrefab;
    public GameObject javelinPos;
    public Material flagMaterial;
    public Material resultFlagMaterialGlobal;
    public Material resultFlagMaterialNational;

    public Image nationalRecordFlag;

    [Header("UI Misc")]
    public GameObject panelShowResults;
    public GameObject noActiveLeagueText;
    public GameObject loader;
    public Slider powerSlider;
    public GameObject rewardWindow;
    public GameObject resultWindow;
    public GameObject languageWindow;
    public GameObject highscoresWindow;
    public GameObject graphicsWindow;
    public GameObject settingsWindow;
    public GameObject playerNameText;
    public GameObject noResultsText;
    public GameObject nameText;
    public GameObject failedWindow;
    public GameObject currentLengthValueText;
    public Text lengthText;
    public Text recordText;
    public Text bestTodayText;
    public Text bestGlobalText;
    public Text bestNationalText;
    public GameObject pointGO;
    public GameObject throwButton;
    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject countryPrefab;
    public GameObject countryContent;
    public GameObject countryFlag;
    public GameObject countryName;
    public GameObject moneyText;
    public GameObject debugWindowButton;

    [Header("Scene Stuff")]
    public GameObject throwMark;
    public GameObject powerMark;
    public GameObject resultFlagPrefabGlobal;
    public GameObject resultFlagPrefabNational;

    [Header("UI Scrollviews")]
    public GameObject highscoreListContent;
    public GameObject highscoreListItem;
    public GameObject screenHSListContent;
    public GameObject screenHSListItem;
    public GameObject leagueListContent;
    public GameObject leagueListItem;

    [Header("UI Buttons")]
    public Button restartButton;
    public Button highscoresButton;
    public Button freeCoinsAdButton;
    public Button playerButton;
    public Button shopButton;
    public Button tutorialButton;
    public Button leagueHSButton;
    public Button prevHighscore;
    public Button nextHighscore;
    public List<Button> HSresolutionButtons;

    [Header("UI Texts")]
    public Text angleText;
    public Text powerText;
    public Text speedText;

    [Header("Audio")]
    public AudioSource playerAudioSource;
    public AudioClip throwSound;
    public AudioClip javelinHitSound;
    public AudioClip[] footStepSounds;
    public AudioClip yellSound;
    public AudioClip[] maleYells;
    public AudioClip[] femaleYells;
    public AudioSource menuAudioSource;
    public AudioClip openMenuSound;
    public AudioClip closeMenuSound;

    [Header("Effects")]
    public Transform hitEffectFirePrefab;
    public Transform hitEffectLightningPrefab;
    public GameObject zeusTouch;
    public GameObject hotRod;

    [HideInInspector]
    public float angle;

    [HideInInspector]
    public float power;

    [HideInInspector]
    public bool thrown;

    [HideInInspector]
    public bool onGround;

    [HideInInspector]
    public FollowObject followObjectScript;

    [HideInInspector]
    public bool isCharging;

    [HideInInspector]
    public bool running;

    [HideInInspector]
    public bool failed;

    [HideInInspector]
    public bool countrySelected;

    [HideInInspector]
    public bool leftStep = true;

    [HideInInspector]
    public bool rightStep = true;

    private Vector3 startPosition;
    private Quaternion startRotation;
    private Vector3 startPositionJav;
    private Quaternion startRotationJav;

    public int currentJavelinIndex = 0;

    public enum HighscoreMode
    {
        National,
        Global,
        League
    }

    public GameObject shopScrollViewGO;
    public GameObject playerAbilityZeus;
    public GameObject playerAbilityHotRod;

    private HighscoreMode highscoreMode = HighscoreMode.Global;
    private string previousResolution = "today";

    private Vector3 originalCameraPosition;

    private Transform tip;

    private float distance = 0;

    private ParticleSystem pSystem;

    [HideInInspector]
    public bool editMode = false;

    private string selectedLeagueName = string.Empty;
    private string selectedLeaguePassword = string.Empty;
    private int selectedLeagueId;
    private int currentOffset;

    private Vector2 originalThrowButtonPosition;
    private Vector2 originalLeftButtonPosition;
    private Vector2 originalRightButtonPosition;

    [HideInInspector]
    public int useSound = 0;

    private int useShadows = 0;

    private bool hideAds = false;

    private string[] qualityNames;

    private int currentQualityIndex = 0;
    private Slider qualitySlider;
    private Text textQuality;
    private Toggle toggleShadows;
    private Toggle toggleSounds;
    private Toggle toggleAds;

    private Renderer[] renderers;

    private Rigidbody javelinRigidbody;

    private int dailyRewardAmount;

    private Vector3 powerStartPos;
    private Vector3 powerEndPos;

    [HideInInspector]
    public bool abilityZeusTouch = false;

    [HideInInspector]
    public bool abilityHotRod = false;

    [HideInInspector]
    public bool ZeusTouchActive = false;

    [HideInInspector]
    public bool HotRodActive = false;

    private Animator animator;
    private bool actuallyThrown = false;

    private Vector3 cameraStartPosition;

    private bool tutorialRunning = false;

    [HideInInspector]
    public bool noSkipInTutorial = false;

    public class TopScore
    {
        public TopScore()
        {
        }

        public float Length { get; set; }
        public string Country { get; set; }
    }

    public enum ActivateAbilities
    {
        None,
        HotRod,
        ZeusTouch,
        HotAndTouch
    }

    private TopScore topScoreNational = new TopScore{ Country = string.Empty, Length = 0 };
    private TopScore topScoreGlobal = new TopScore{ Country = string.Empty, Length = 0 };

    [Header("League")]
    public InputField leagueName;
    public InputField leagueDesc;
    public InputField leaguePassword;
    public InputField leaguePasswordJoin;
    public Slider leagueDuration;
    public GameObject leagueInfoPanel;
    public GameObject invalidPasswordImage;
    public Button joinLeagueButton;
    public Button createLeagueButton;
    public Text leagueTimerText;
    public Button leagueButton;

    public class League
    {
        public League(bool active = true)
        {
            Active = active;
            Name = "Default";
            EndDate = DateTime.MaxValue;
            StartDate = DateTime.MaxValue;
            CreatedDate = DateTime.MaxValue;
        }

        public int Id { get; set; }
        public int CreatorId { get; set; }
        public string CreatorName { get; set; }
        public string Name { get;set; }
        public string Description { get;set; }
        public string Password { get; set; }
        public bool Active { get; set; }
        public int Players { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public JSONObject JsonObj { get; set; }
    }

    private League currentLeague = new League { Active = false };
    private List<League> leagueList;

    [Header("Tutorial")]
    public GameObject tutorialArrow;
    public List<GameObject> tutorialSteps;

    public Sprite lockSprite;
    public List<Sprite> medals;
    public List<Sprite> countryFlags;
    public List<Texture> countryTextures;

    // Singleton
    public static GameHandler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GameHandler)) as GameHandler;
                if (_instance == null)
                {
                    GameObject container = new GameObject("_Game");
                    DontDestroyOnLoad(container);
                    _instance = container.AddComponent<GameHandler>();
                }
            }
            return _instance;
        }
    }

    public void CreateJavelin()
    {
        UpdatePreviews();

        Vector3 pos = startPositionJav;
        Quaternion rot = startRotationJav;

        if (javelin != null)
        {
            pos = javelin.position;
            rot = javelin.rotation;
        }

        if (javelinGO != null)
        {
            Destroy(javelinGO);
        }

        javelinGO = Instantiate(javelinPrefab, pos, rot);
        javelin = javelinGO.transform;
        javelinRigidbody = javelin.GetComponent<Rigidbody>();
        javelinRigidbody.velocity = Vector3.zero;
        tutorialArrow = javelin.FindChild("Arrow").gameObject;
        tutorialArrow.SetActive(false);

        tip = javelin.FindChild("Tip");

        zeusTouch = javelin.FindChild("ZeusTouch").gameObject;
        zeusTouch.SetActive(false);

        hotRod = javelin.FindChild("HotRod").gameObject;
        hotRod.SetActive(false);

        pSystem = javelin.FindChild("PS").GetComponent<ParticleSystem>();
        pSystem.Stop();

        SetGravityOff();
    }

    void Awake()
    {
        currentJavelinIndex = SecurePlayerPrefs.GetInt("CurrentJavelin", 0);
        javelinPrefab = javelins[currentJavelinIndex];

        ownedJavelins.Add(javelins[0]);

        foreach (GameObject obj in tutorialSteps)
        {
            if (!obj.activeInHierarchy)
            {
                obj.SetActive(true);
            }
        }

        if (panelShowResults.activeInHierarchy)
        {
            panelShowResults.SetActive(false);
        }

        countryFlags.Sort((i1, i2) => i1.name.CompareTo(i2.name));

        foreach (Transform child in countryContent.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Sprite sprite in countryFlags)
        {
            GameObject go = Instantiate(countryPrefab);
            go.transform.FindChild("Image").GetComponent<Image>().sprite = sprite;
            go.transform.FindChild("Text").GetComponent<Text>().text = sprite.name;
            go.transform.SetParent(countryContent.transform, false);
            go.transform.localScale = Vector3.one;

            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetCountryFlag();
            });
        }

        malePreviewScript = previewMale.GetComponent<PlayerPreview>();
        femalePreviewScript = previewFemale.GetComponent<PlayerPreview>();

        abilityHotRod = SecurePlayerPrefs.GetBool("AbilityHotRod", false);
        abilityZeusTouch = SecurePlayerPrefs.GetBool("AbilityZeusTouch", false);

        if (abilityHotRod)
        {
            playerAbilityHotRod.GetComponent<Image>().color = Color.white;
        }
        else
        {
            playerAbilityHotRod.GetComponent<Image>().color = Color.black;
        }

        if (abilityZeusTouch)
        {
            playerAbilityZeus.GetComponent<Image>().color = Color.white;
        }
        else
        {
            playerAbilityZeus.GetComponent<Image>().color = Color.black;
        }
    }

    private DateTime serverDateTimeAsLocalDateTime = DateTime.MinValue;

    private void CreateNewLeague(int id)
    {
        currentLeague = new League(false);
        currentLeague.Id = id;

        SecurePlayerPrefs.SetInt("League", id);
        SecurePlayerPrefs.Save();

        currentLeague.ObserveEveryValueChanged(o => o.Active).Subscribe(active => {
            if (active)
            {
                leagueTimerText.transform.parent.gameObject.SetActive(true);
                leagueButton.onClick.RemoveAllListeners();
                leagueButton.onClick.AddListener(() => {
                    OpenLeagueJoin();
                });

                Debug.Log("League activated!");
            }
            else
            {
                leagueTimerText.transform.parent.gameObject.SetActive(false);
                leagueButton.onClick.RemoveAllListeners();
                leagueButton.onClick.AddListener(() =>
                {
                    OpenLeagueMain();
                });

                Debug.Log("League deactivated!");
            }
        });
    }

    private void AssignPlayerCharacter()
    {
        Vector3 pos = playerStartPos.transform.position;
        Quaternion rot = Quaternion.identity;

        if (player != null)
        {
            pos = player.transform.position;
            rot = player.transform.rotation;
            Destroy(player.gameObject);
        }

        GameObject go = null;

        int selectedChar = SecurePlayerPrefs.GetInt("PlayerCharacter", 0);

        if (selectedChar == (int)PlayerCharacter.Male)
        {
            playerCharacter = PlayerCharacter.Male;
            playerPreview.GetComponent<RawImage>().texture = renderTextureMale;
            go = Instantiate(malePrefab, pos, rot);
        }
        else if (selectedChar == (int)PlayerCharacter.Female)
        {
            playerCharacter = PlayerCharacter.Female;
            playerPreview.GetComponent<RawImage>().texture = renderTextureFemale;
            go = Instantiate(femalePrefab, pos, rot);
        }

        player = go.transform;
        animator = player.GetComponent<Animator>();

        if (animator == null)
        {
            Debug.LogError("Animator not found from player");
        }

        PlayerController pc = go.GetComponent<PlayerController>();
        if (pc != null)
        {
            javelinPos = pc.javelinPosInHand;
            playerAudioSource = pc.audioSource;
        }
        else
        {
            Debug.LogError("Could not find player controller from player");
        }
    }

    public void SelectMaleCharacter()
    {
        SecurePlayerPrefs.SetInt("PlayerCharacter", (int)PlayerCharacter.Male);
        SecurePlayerPrefs.Save();

        maleSelectedImage.color = selectedCharacterColor;
        femaleSelectedImage.color = unselectedCharacterColor;

        AssignPlayerCharacter();
    }

    public void SelectFemaleCharacter()
    {
        SecurePlayerPrefs.SetInt("PlayerCharacter", (int)PlayerCharacter.Female);
        SecurePlayerPrefs.Save();

        femaleSelectedImage.color = selectedCharacterColor;
        maleSelectedImage.color = unselectedCharacterColor;

        AssignPlayerCharacter();
    }

    public void RightStep()
    {
        if (tutorialRunning && noSkipInTutorial) return;
        if (player == null) return;
        if (editMode) return;

        if (thrown) return;

        if (!rightStep) return;

        player.GetComponent<PlayerController>().AddMovementForce();

        leftStep = true;
        rightStep = false;
        running = true;

        if (useSound == 1)
        {
            PlayRightStepSound();
        }

        if (!noSkipInTutorial)
        {
            StopTutorial();
        }
    }

    public void LeftStep()
    {
        if (tutorialRunning && noSkipInTutorial) return;
        if (player == null) return;
        if (editMode) return;

        if (thrown) return;

        if (!leftStep) return;

        player.GetComponent<PlayerController>().AddMovementForce();

        rightStep = true;
        leftStep = false;
        running = true;

        if (useSound == 1)
        {
            PlayLeftStepSound();
        }

        if (!noSkipInTutorial)
        {
            StopTutorial();
        }
    }

    private void CheckLeagueStatus()
    {
        var url = "http://ixrovik.example/unity3d/javelin/api/leagues.php?status&id=" + currentLeague.Id;

        ObservableWWW
            .Get(url)
            .OnErrorRetry((Exception ex) => Debug.LogException(ex), 5, TimeSpan.FromSeconds(1))
                .Subscribe(
                    result => {
                        print("Finished checking league status");

                        JSONObject data = JSONObject.Parse(result);

                        Debug.Log("SERVER DATETIME BEFORE SYNC: " + serverDateTimeAsLocalDateTime);
                        serverDateTimeAsLocalDateTime = DateTime.Parse(data.GetString("utc_time")).ToLocalTime();
                        Debug.Log("SERVER DATETIME AFTER SYNC: " + serverDateTimeAsLocalDateTime);

                        currentLeague.Active = data.GetBoolean("active");

                        if (currentLeague.Active)
                        {
                            currentLeague.Name = data.GetString("name");
                            DateTime endDateTime = DateTime.Parse(data.GetString("end_date")).ToLocalTime();
                            currentLeague.EndDate = endDateTime;
                        }
                    })
                .AddTo(this);
    }

    private float GetLevelExp(int level = 0)
    {
        int baseValue = 400;

        int currentLevel = level;

        if (currentLevel == 0)
        {
            currentLevel = Level.Value + 1;
        }

        float needed = baseValue + currentLevel * baseValue * 0.5f;

        return needed;
    }

    void Start()
    {
        currentLeague.Id = SecurePlayerPrefs.GetInt("League", 0);
        CheckLeagueStatus();

        serverDateTimeAsLocalDateTime = DateTime.MinValue;

        Observable
            .Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(result => {
                serverDateTimeAsLocalDateTime = serverDateTimeAsLocalDateTime.AddSeconds(1);

                if (currentLeague.Active && currentLeague.EndDate != DateTime.MaxValue)
                {
                    TimeSpan leagueTimeLeft = (currentLeague.EndDate - serverDateTimeAsLocalDateTime);
                    leagueTimerText.text = ((int)leagueTimeLeft.TotalHours).ToString("00") + ":" + leagueTimeLeft.Minutes.ToString("00") + ":" + leagueTimeLeft.Seconds.ToString("00");

                    if (leagueTimeLeft.TotalSeconds <= 0)
                    {
                        currentLeague.Active = false;
                    }
                }

                // Update league list countdowns

                foreach (Transform child in leagueListContent.transform)
                {
                    LeagueItem item = child.GetComponent<LeagueItem>();

                    if (item != null)
                    {
                        TimeSpan time = (item.EndDate - serverDateTimeAsLocalDateTime);

                        if (time.TotalHours > 24)
                        {
                            item.TimeLeftText.text = time.Days.ToString("0d") + " " + time.Hours.ToString("0h");
                        }
                        else if (time.TotalHours > 1)
                        {
                            item.TimeLeftText.text = time.Hours.ToString("0h") + " " + time.Minutes.ToString("0m");
                        }
                        else if (time.TotalMinutes > 1)
                        {
                            item.TimeLeftText.text = time.Minutes.ToString("0m") + " " + time.Seconds.ToString("0s");
                        }
                        else
                        {
                            item.TimeLeftText.text = time.Seconds.ToString("0s");
                        }

                        if (time.TotalSeconds <= 0)
                        {
                            Destroy(item.gameObject);
                        }
                    }
                }
            });

        Observable
            .Timer(DateTime.Now.Date.AddDays(1), TimeSpan.FromDays(1), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(result => {
                CheckDailyReward();
                StartCoroutine(GetTopScores());
                StartCoroutine(GetTopScoresNational());
            });

        AssignPlayerCharacter();

        startPositionJav = javelinPos.transform.position;
        startRotationJav = javelinPos.transform.rotation;

        CreateJavelin();

        startPosition = player.position;
        startRotation = player.rotation;

        renderers = FindObjectsOfType<Renderer>();

        toggleShadows = graphicsWindow.transform.FindChild("ToggleShadows").GetComponent<Toggle>();
        toggleSounds = graphicsWindow.transform.FindChild("ToggleSounds").GetComponent<Toggle>();
        toggleAds = graphicsWindow.transform.FindChild("ToggleAds").GetComponent<Toggle>();
        textQuality = graphicsWindow.transform.FindChild("TextQuality").GetComponent<Text>();
        qualitySlider = graphicsWindow.transform.FindChild("QualitySlider").GetComponent<Slider>();
        qualityNames = QualitySettings.names;
        qualitySlider.minValue = 0;
        qualitySlider.maxValue = qualityNames.Length - 1;

        useSound = SecurePlayerPrefs.GetInt("UseSound", 1);

        // Setup quality setting
        currentQualityIndex = SecurePlayerPrefs.GetInt("Quality", QualitySettings.GetQualityLevel());
        Debug.Log("Quality index: " + currentQualityIndex + ", " + qualityNames[currentQualityIndex]);
        qualitySlider.value = currentQualityIndex;
        textQuality.text = qualityNames[currentQualityIndex];
        QualitySettings.SetQualityLevel(currentQualityIndex);

        useShadows = SecurePlayerPrefs.GetInt("UseShadows", 0);

        if (useShadows == 1)
        {
            toggleShadows.isOn = true;
            ShadowsOn();
        }
        else
        {
            toggleShadows.isOn = false;
            ShadowsOff();
        }

        cameraStartPosition = Camera.main.transform.position;

        originalThrowButtonPosition = new Vector2(throwButton.GetComponent<RectTransform>().anchoredPosition.x, throwButton.GetComponent<RectTransform>().anchoredPosition.y);
        originalLeftButtonPosition = new Vector2(leftButton.GetComponent<RectTransform>().anchoredPosition.x, leftButton.GetComponent<RectTransform>().anchoredPosition.y);
        originalRightButtonPosition = new Vector2(rightButton.GetComponent<RectTransform>().anchoredPosition.x, rightButton.GetComponent<RectTransform>().anchoredPosition.y);

        float x = SecurePlayerPrefs.GetFloat("ThrowButtonX", throwButton.GetComponent<RectTransform>().anchoredPosition.x);
        float y = SecurePlayerPrefs.GetFloat("ThrowButtonY", throwButton.GetComponent<RectTransform>().anchoredPosition.y);
        throwButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);

        x = SecurePlayerPrefs.GetFloat("LeftButtonX", leftButton.GetComponent<RectTransform>().anchoredPosition.x);
        y = SecurePlayerPrefs.GetFloat("LeftButtonY", leftButton.GetComponent<RectTransform>().anchoredPosition.y);
        leftButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);

        x = SecurePlayerPrefs.GetFloat("RightButtonX", rightButton.GetComponent<RectTransform>().anchoredPosition.x);
        y = SecurePlayerPrefs.GetFloat("RightButtonY", rightButton.GetComponent<RectTransform>().anchoredPosition.y);
        rightButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);

        power = 0;

        playerMoney.Subscribe(_ => moneyText.GetComponent<Text>().text = playerMoney.Value.ToString());

        Level = new IntReactiveProperty(SecurePlayerPrefs.GetInt("Level", 1));
        LevelExperience = new FloatReactiveProperty(SecurePlayerPrefs.GetFloat("LevelExp", 0));
        totalExperience = SecurePlayerPrefs.GetFloat("Experience", 0);

        playerMoney.Value = SecurePlayerPrefs.GetInt("Money", 0);
        UpdatePlayerMoney();

        playerName = SecurePlayerPrefs.GetString("PlayerName", string.Empty);
        currentRecord = SecurePlayerPrefs.GetFloat("Record", 0);
        currentDayRecord = SecurePlayerPrefs.GetFloat("DayRecord", 0);
        UpdatePlayerName(playerName);
        UpdateCountryFlag();

        currentSatisfaction = SecurePlayerPrefs.GetFloat("Satisfaction", 50);
        currentCountry = SecurePlayerPrefs.GetString("Country", string.Empty);

        totalThrowCount = SecurePlayerPrefs.GetInt("TotalThrowCount", 0);
        totalFailCount = SecurePlayerPrefs.GetInt("TotalOverSteps", 0);

        GameObject playerPanel = WindowManager.instance.windows.FirstOrDefault(obj => obj.name == "PlayerPanel");

        if (playerPanel != null)
        {
            PlayerWindow playerWindow = playerPanel.GetComponent<PlayerWindow>();
            Level.SubscribeToText(playerWindow.playerLevelText);
            Level.SubscribeToText(GameObject.Find("ProgressLevelText").GetComponent<Text>());
        }

        LevelExperience.Subscribe(_ =>
            {
                float needed = GetLevelExp();

                experienceSlider.value = (LevelExperience.Value / needed);

                if (LevelExperience.Value >= needed)
                {
                    float over = 0;

                    if (LevelExperience.Value > needed)
                    {
                        over = LevelExperience.Value - needed;
                    }

                    LevelExperience.Value = over;
                    Level.Value++;
                }

                SecurePlayerPrefs.SetFloat("LevelExp", LevelExperience.Value);
                SecurePlayerPrefs.SetFloat("Experience", totalExperience);
                SecurePlayerPrefs.SetInt("Level", Level.Value);
                SecurePlayerPrefs.Save();
            });

        hideAds = SecurePlayerPrefs.GetBool("HideAds", false);
        if (hideAds)
        {
            AdsManager.instance.HideAds();
        }
        else
        {
            AdsManager.instance.ShowAds();

        }

        if (SecurePlayerPrefs.GetInt("UseGPG", 0) == 1)
        {
            GooglePlayGamesManager.instance.SignIn();
        }

        loader.SetActive(false);

        distance = 0f;

        powerSlider.minValue = 0f;
        powerSlider.maxValue = maxPower;

        originalCameraPosition = Camera.main.transform.position;

        followObjectScript = Camera.main.GetComponent<FollowObject>();
        followObjectScript.target = null;

        SetGravityOff();
        UpdateLength(Vector3.zero);

        if (SecurePlayerPrefs.HasKey("Language"))
        {
            string currentLang = SecurePlayerPrefs.GetString("Language", "English");
            LeanLocalization.CurrentLanguage = currentLang;
        }
        else
        {
            string selectedLanguage = string.Empty;

            switch (Application.systemLanguage)
            {
                case SystemLanguage.Finnish:
                    selectedLanguage = "Finnish";
                    break;
                case SystemLanguage.English:
                    selectedLanguage = "English";
                    break;
                default:
                    selectedLanguage = "English";
                    break;
            }

            LeanLocalization.CurrentLanguage = selectedLanguage;
            SecurePlayerPrefs.SetString("Language", selectedLanguage);
        }

        SetLanguageColors();

        float zPos = throwMark.transform.position.z;
        for (int i = 1; i <= 15; i++)
        {
            Vector3 position = new Vector3(0, -0.45f, zPos + i * 14.5f);
            GameObject go = Instantiate(pointGO, position, Quaternion.identity);
            go.transform.parent = GameObject.Find("_Points").transform;

            float value = i * 10;
            go.transform.GetComponentInChildren<Text>().text = value + " m";
        }
            
        CheckSponsorSatisfaction();

        StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    if (IntroNotFinished())
                    {
                        IntroManager.instance.Show();
                    }
                    else
                    {
                        Invoke("CheckDailyReward", 3);
                    }
                }
                else
                {
                    WindowManager.instance.OpenWindow("NoConnection", false, true, false);
                }
            }));

        if (WindowManager.instance.windowStack.Count <= 0 && !hideAds)
        {
            AdsManager.instance.HideBanner();
        }

        restartButton.interactable = true;
        tutorialButton.interactable = true;

        // get highscores
        StartCoroutine(GetTopScores());
        StartCoroutine(GetTopScoresNational());
    }

    private IEnumerator checkInternetConnection(Action<bool> action)
    {
        WWW www = new WWW("http://www.google.com");
        yield return www;

        if (www.error != null)
            action(false);
        else
            action(true);
    }

    private void CheckInternetConnectivity()
    {
        StartCoroutine(checkInternetConnection((isConnected) =>
            {
                if (!isConnected)
                {
                    WindowManager.instance.OpenWindow("NoConnection", false, true, false);
                }
            }));
    }

    void Update()
    {
        if (quitWanted && !updatePending && adBeforeQuitHasEnded)
        {
            AdsManager.instance.Destroy();
            Application.Quit();
        }
    }

    void LateUpdate()
    {
        if (!actuallyThrown)
        {
            startPositionJav = javelinPos.transform.position;

            if (javelin != null)
            {
                javelin.position = startPositionJav;
            }
        }
    }

    void FixedUpdate()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            Restart();
        }

        if (Input.GetKeyDown(KeyCode.Space) && !thrown)
        {
            Charge();
        }

        if (Input.GetKeyUp(KeyCode.Space) && !thrown)
        {
            Throw();
        }

        if (isCharging)
        {
            Debug.DrawRay(powerStartPos, powerEndPos, Color.red);
        }
    }

    public bool IntroNotFinished()
    {
        return SecurePlayerPrefs.GetInt("IntroStep", 0) < IntroManager.instance.introSteps.Length - 1;
    }

    public void CheckDailyReward()
    {
        if (IntroNotFinished())
        {
            return;
        }

        string check_daily = SecurePlayerPrefs.GetString("Daily", DateTime.Now.Date.AddDays(-1).Ticks.ToString());
        long lastDaily = long.Parse(check_daily);
        long nextDaily = DateTime.Now.Date.Ticks;
        TimeSpan ts = TimeSpan.FromTicks(nextDaily - lastDaily);

        if (ts.TotalDays >= 1)
        {
            WindowManager.instance.OpenIfNoOtherWindowOpenOtherwiseMoveToBottom("DailyReward", true, true, false);
            PrepareReward();
        }
    }

    public void PrepareReward()
    {
        float currentSatisfaction = SecurePlayerPrefs.GetFloat("Satisfaction", 50);
        dailyRewardAmount = (int)((50f * (currentSatisfaction / 100f)) * currentSatisfaction);

        Window window = rewardWindow.GetComponent<Window>();

        if (window != null)
        {
            rewardWindow.transform.FindChild("DailyReward").FindChild("Text").GetComponent<Text>().text = "+" + dailyRewardAmount;
            UpdateSatisfactionSlider(window.transform);
        }
        else
        {
            Debug.LogError("Could not find reward window!");
        }
    }

    private void UpdateSatisfactionSlider(Transform sliderParentTransform)
    {
        float currentSatisfaction = SecurePlayerPrefs.GetFloat("Satisfaction", 50);

        Transform slTransform = sliderParentTransform.FindChild("SatisfactionSlider");

        if (slTransform == null)
        {
            slTransform = sliderParentTransform.FindChild("SatisfactionBg").FindChild("SatisfactionSlider");
        }

        Slider sl = slTransform.GetComponent<Slider>();
        sl.value = currentSatisfaction;

        Image fillImage = sl.transform.FindChild("Fill Area").FindChild("Fill").GetComponent<Image>();
        fillImage.color = Color.Lerp(Color.red, Color.green, currentSatisfaction / 100f);
    }

    public void GetReward()
    {
        Window currentWindow = WindowManager.instance.GetCurrentWindow();
        EMSimpleMotion motion = currentWindow.transform.FindChild("DailyReward").GetComponent<EMSimpleMotion>();
        motion.PlayMotion();
        currentWindow.GetComponent<CanvasGroup>().interactable = false;
    }

    public void CloseDailyRewardWindow()
    {
        SecurePlayerPrefs.SetString("Daily", DateTime.Now.Date.Ticks.ToString());
        SecurePlayerPrefs.Save();

        UpdatePlayerMoney(dailyRewardAmount);

        WindowManager.instance.CloseWindow("DailyReward");
    }

    public void CheckSponsorSatisfaction()
    {
        long today = DateTime.Now.Date.Ticks;
        string lastThrowTicks = SecurePlayerPrefs.GetString("LastThrowTicks", today.ToString());
        // Days already taken off are counted from the day they were taken.
        long lastThrow = Math.Max(long.Parse(lastThrowTicks), long.Parse(SecurePlayerPrefs.GetString("SatisfactionTicks", "0")));
        DateTime nextDay = DateTime.Now.Date;
        DateTime prev = new DateTime(lastThrow);
        TimeSpan ts = TimeSpan.FromTicks(nextDay.Ticks - prev.Ticks);
        double days = ts.TotalDays;
        if (days > 1)
        {
            currentSatisfaction -= (float)days * 5f;
            SecurePlayerPrefs.SetString("SatisfactionTicks", today.ToString());
        }

        if (currentSatisfaction < 10)
        {
            currentSatisfaction = 10;
        }

        SecurePlayerPrefs.SetFloat("Satisfaction", currentSatisfaction);
        SecurePlayerPrefs.Save();
    }

    public void UpdatePlayerMoney(int add = 0)
    {
        if (add > 0 || add < 0)
        {
            playerMoney.Value += add;
        }
        if (playerMoney.Value < 0)
        {
            playerMoney.Value = 0;
        }

        SecurePlayerPrefs.SetInt("Money", playerMoney.Value);
        SecurePlayerPrefs.Save();
    }

    public void UpdatePlayerName(string name = "")
    {
        if (name != string.Empty)
        {
            playerName = name;
            playerNameText.GetComponent<Text>().text = playerName;
            SecurePlayerPrefs.SetString("PlayerName", playerName);
            SecurePlayerPrefs.Save();
        }
        else
        {
            playerName = SecurePlayerPrefs.GetString("PlayerName", "Unknown");
            playerNameText.GetComponent<Text>().text = playerName;
        }
    }

    public void UpdateCountryFlag()
    {
        string countryName = SecurePlayerPrefs.GetString("Country", string.Empty);
        currentCountry = countryName;

        Sprite sprite = countryFlags.Find(x => x.name == countryName);
        Texture texture = countryTextures.Find(x => x.name == countryName);

        if (sprite != null)
        {
            countryFlag.SetActive(true);
            countryFlag.GetComponent<Image>().sprite = sprite;
            flagMaterial.mainTexture = texture;

            StartCoroutine(GetTopScoresNational()); // update flags on the field
        }
        else
        {
            countryFlag.SetActive(false);
        }
    }

    public void SetLanguageColors()
    {
        switch (LeanLocalization.CurrentLanguage)
        {
            case "Finnish":
                languageWindow.transform.FindChild("FinnishImage").GetComponent<Image>().color = langColorSelected;
                languageWindow.transform.FindChild("EnglishImage").GetComponent<Image>().color = langColorNotSelected;
                break;
            case "English":
                languageWindow.transform.FindChild("EnglishImage").GetComponent<Image>().color = langColorSelected;
                languageWindow.transform.FindChild("FinnishImage").GetComponent<Image>().color = langColorNotSelected;
                break;
            default:
                languageWindow.transform.FindChild("EnglishImage").GetComponent<Image>().color = langColorSelected;
                languageWindow.transform.FindChild("FinnishImage").GetComponent<Image>().color = langColorNotSelected;
                break;
        }
    }

    public void SetGravityOn()
    {
        if (javelin == null) return;

        Rigidbody rb = javelin.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = false;
            rb.useGravity = true;
        }

        foreach (Rigidbody component in javelin.GetComponentsInChildren<Rigidbody>())
        {
            component.isKinematic = false;
            component.useGravity = true;
        }

        pSystem.Play();
    }

    public void SetGravityOff()
    {
        if (javelin == null) return;

        Rigidbody rb = javelin.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = true;
            rb.useGravity = false;
            rb.velocity = Vector3.zero;
        }

        foreach (Rigidbody component in javelin.GetComponentsInChildren<Rigidbody>())
        {
            component.isKinematic = true;
            component.useGravity = false;
            component.velocity = Vector3.zero;
        }
    }

    public void SetParticleSystemOff()
    {
        pSystem.Stop();
    }

    private GameObject javelinGO;

    public void Restart(bool afterThrow = false)
    {
        Debug.Log("Restarting.");

        if (tutorialRunning)
        {
            StopTutorial();
        }

        StartCoroutine(GetTopScores());
        StartCoroutine(GetTopScoresNational());

        animator.Play("DudeIdle", -1, 0);
        animator.SetInteger("Charging", 0);
        animator.SetInteger("Throw", 0);

        restartButton.interactable = true;
        tutorialButton.interactable = true;

        actuallyThrown = false;

        StopPlayer();

        javelinRigidbody.velocity = Vector3.zero;
        CancelInvoke("OpenResults");
        running = false;
        failed = false;
        leftStep = true;
        rightStep = true;
        editMode = false;
        loader.SetActive(false);
        followObjectScript.target = null;
        power = 0;
        thrown = false;
        onGround = false;
        isCharging = false;
        angle = 0;
        player.position = startPosition;
        player.rotation = startRotation;

        javelin.position = startPositionJav;
        javelin.rotation = startRotationJav;
        CreateJavelin();

        Camera.main.transform.position = originalCameraPosition;

        if (afterThrow)
        {
            int totalThrows = SecurePlayerPrefs.GetInt("TotalThrowCount", 0);

            if (totalThrows % throwsBeforeAd == 0)
            {
                if (!hideAds)
                {
                    AdsManager.instance.ShowInterstitial();
                }
            }

            if (totalThrows % (throwsBeforeAd + 1) == 0)
            {
                if (!hideAds)
                {
                    OpenOfferWindow();
                }
            }

            Invoke("CheckAbilitiesInvoked", 1f);

            // Commentary
            if (distance <= 20f)
            {
                IntroManager.instance.ShowCoachDialog(IntroManager.FeedbackType.Poor);
            }
            else if (distance > 20f && distance <= 50f)
            {
                IntroManager.instance.ShowCoachDialog(IntroManager.FeedbackType.Decent);
            }
            else if (distance > 50f && distance <= 80f)
            {
                IntroManager.instance.ShowCoachDialog(IntroManager.FeedbackType.Good);
            }
            else if (distance > 80f && distance <= 100f)
            {
                IntroManager.instance.ShowCoachDialog(IntroManager.FeedbackType.Excellent);
            }
            else if (distance > 100f && distance <= 120f)
            {
                IntroManager.instance.ShowCoachDialog(IntroManager.FeedbackType.Magnificent);
            }
            else if (distance > 120f)
            {
                IntroManager.instance.ShowCoachDialog(IntroManager.FeedbackType.Outstanding);
            }
        }

        UpdateLength(Vector3.zero);
    }

    public void ShowAdAndCloseAdPanel()
    {
        AdsManager.instance.ShowInterstitial();
        CloseAdPanel();
    }

    public void CloseAdPanel()
    {
        WindowManager.instance.CloseWindow("AdPanel");
    }

    private void CheckAbilitiesInvoked()
    {
        CheckAbilities(ActivateAbilities.None);
    }

    private void CheckAbilities(ActivateAbilities activate = ActivateAbilities.None)
    {
        switch (activate)
        {
            case ActivateAbilities.HotRod:
                HotRodActive = true;
                ZeusTouchActive = false;
                break;
            case ActivateAbilities.ZeusTouch:
                ZeusTouchActive = true;
                HotRodActive = false;
                break;
            case ActivateAbilities.HotAndTouch:
                HotRodActive = true;
                ZeusTouchActive = true;
                break;
            default:
                HotRodActive = false;
                ZeusTouchActive = false;
                break;
        }

        int rand = UnityEngine.Random.Range(0, 100);

        if ((rand >= 45 && rand <= 55) || ZeusTouchActive)
        {
            if (abilityZeusTouch)
            {
                zeusTouch.SetActive(true);
                ZeusTouchActive = true;

                IncrementStatistics("TotalZeusTouch", 1);
            }
        }
        else
        {
            zeusTouch.SetActive(false);
            ZeusTouchActive = false;
        }

        if ((rand >= 50 && rand <= 60) || HotRodActive)
        {
            if (abilityHotRod)
            {
                hotRod.SetActive(true);
                HotRodActive = true;

                IncrementStatistics("TotalHotRod", 1);
            }
        }
        else
        {
            hotRod.SetActive(false);
            HotRodActive = false;
        }

        if (ZeusTouchActive && !HotRodActive)
        {
            NotificationManager.instance.ShowAbilityMessage(LeanLocalization.GetTranslationText("TouchOfZeus") + "!");
        }
        else if (HotRodActive && !ZeusTouchActive)
        {
            NotificationManager.instance.ShowAbilityMessage(LeanLocalization.GetTranslationText("HotRod")+ "!");
        }
        else if (ZeusTouchActive && HotRodActive)
        {
            NotificationManager.instance.ShowAbilityMessage(LeanLocalization.GetTranslationText("HotTouch")+ "!");
        }
    }

    public void QuitGame()
    {
        StartCoroutine(UpdateStats());

        if (!hideAds)
        {
            adBeforeQuitHasEnded = false;
            if (!AdsManager.instance.ShowInterstitial(true))
            {
                adBeforeQuitHasEnded = true;
            }
        }
        else
        {
            adBeforeQuitHasEnded = true;
        }

        quitWanted = true;
    }

    public void OpenResults()
    {
        WindowManager.instance.OpenIfNoOtherWindowOpenOtherwiseMoveToBottom("Results", true, true, false);
    }

    public void CloseResults()
    {
        AdsManager.instance.HideBanner(true);

        WindowManager.instance.CloseWindow("Results");
        Restart(true);
    }

    public void ShowResult()
    {
        if (failed) return;

        panelShowResults.SetActive(true);
        StartCoroutine(GetTopScores());
        StartCoroutine(GetTopScoresNational());
    }

    public void ShowResultActual()
    {
        panelShowResults.SetActive(false);

        CheckInternetConnectivity();
        CheckSponsorSatisfaction();

        string length = distance.ToString("F2");
        string record = currentRecord.ToString("F2");

        string lastThrowTicks = SecurePlayerPrefs.GetString("LastThrowTicks", DateTime.Now.Date.AddDays(-5).Ticks.ToString());
        long lastThrow = long.Parse(lastThrowTicks);
        long nextDay = DateTime.Now.Date.Ticks;
        TimeSpan ts = TimeSpan.FromTicks(nextDay - lastThrow);

        if (ts.TotalDays >= 1 && distance > 0)
        {
            currentDayRecord = 0f;
            currentSatisfaction += 10;

            NotificationManager.instance.AddNotification("+" + LeanLocalization.GetTranslationText("TextSponsorSatisfaction"), NotificationManager.NotificationType.Normal);
        }

        float satisfaction = (distance * 0.005f);
        currentSatisfaction += satisfaction;

        int expAmount = (int)(distance * 1f);
        totalExperience += expAmount;
        LevelExperience.Value += expAmount;

        if (currentSatisfaction > 100)
        {
            currentSatisfaction = 100;
        }

        SecurePlayerPrefs.SetFloat("Satisfaction", currentSatisfaction);

        Debug.Log("Show results: " + distance + ", " + length + " m");
        lengthText.text = length + " m";

        if (distance > currentRecord)
        {
            float rec = distance - currentRecord;
            recordText.text = LeanLocalization.GetTranslationText("BrokeRecord").Replace("{0}", rec.ToString("0.00"));
        }
        else
        {
            float miss = currentRecord - distance;
            recordText.text = LeanLocalization.GetTranslationText("MissedRecord").Replace("{0}", miss.ToString("0.00"));
        }

        if (distance > currentDayRecord)
        {
            float dayRec = distance - currentDayRecord;
            bestTodayText.text = LeanLocalization.GetTranslationText("BrokeDailyRecord").Replace("{0}", dayRec.ToString("0.00"));
        }
        else
        {
            float miss = currentDayRecord - distance;
            bestTodayText.text = LeanLocalization.GetTranslationText("MissedDailyRecord").Replace("{0}", miss.ToString("0.00"));
        }

        if (distance > topScoreGlobal.Length)
        {
            float dayRec = distance - topScoreGlobal.Length;
            bestGlobalText.text = LeanLocalization.GetTranslationText("BrokeDailyGlobalRecord").Replace("{0}", dayRec.ToString("0.00"));
        }
        else
        {
            float miss = topScoreGlobal.Length - distance;
            bestGlobalText.text = LeanLocalization.GetTranslationText("MissedDailyGlobalRecord").Replace("{0}", miss.ToString("0.00"));
        }

        if (distance > topScoreNational.Length && distance > currentDayRecord)
        {
            float dayRec = distance - topScoreNational.Length;
            bestNationalText.text = LeanLocalization.GetTranslationText("BrokeDailyNationalRecord").Replace("{0}", dayRec.ToString("0.00"));
        }
        else
        {
            float miss = 0;

            if (topScoreNational.Length < currentDayRecord)
            {
                miss = currentDayRecord - distance;
            }
            else
            {
                miss = topScoreNational.Length - distance;
            }

            bestNationalText.text = LeanLocalization.GetTranslationText("MissedDailyNationalRecord").Replace("{0}", miss.ToString("0.00"));
        }

        if (distance > currentDayRecord)
        {
            SecurePlayerPrefs.SetFloat("DayRecord", float.Parse(length));
            currentDayRecord = distance;
        }

        // Update data
        string curday = currentDayRecord.ToString("F2");

        SecurePlayerPrefs.SetString("LastThrowTicks", DateTime.Now.Date.Ticks.ToString());

        if (distance > currentRecord)
        {
            SecurePlayerPrefs.SetFloat("Record", float.Parse(length));
            record = length;
            currentRecord = distance;
        }

        Invoke("OpenResults", 0f);

        if (distance > 0)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                Debug.Log("Saving highscore");
                StartCoroutine(SaveHighscore());
            }

            IncrementStatistics("TotalThrowCount", 1);
        }

        StartCoroutine(UpdateStats());

        SecurePlayerPrefs.Save();
    }

    public void Charge()
    {
        if (editMode) return;

        if (!isCharging)
        {
            if (!running || thrown)
                return;

            isCharging = true;
            powerStartPos = player.position;
            animator.SetInteger("Charging", 1);
            Debug.Log("Start power");
        }
    }

    public void ActualThrow()
    {
        actuallyThrown = true;
        powerEndPos = player.position;
        
        // Remove parenting
        javelin.parent = null;
        followObjectScript.target = javelin;

        SetGravityOn();

        float startToPowerMark = Math.Abs(Vector3.Distance(powerStartPos, powerMark.transform.position));
        float endToHitMark = Math.Abs(Vector3.Distance(powerEndPos, throwMark.transform.position));
        float fullRangeHitMark = Math.Abs(Vector3.Distance(powerMark.transform.position, throwMark.transform.position));

        float powerLeft = fullRangeHitMark - startToPowerMark - endToHitMark;

        if (powerLeft < 0)
        {
            powerLeft = 0f;
        }

        float powerPerUnit = maxPower / fullRangeHitMark; // out of full range percentage amount

        power += defaultPower; // add default power for early throws
        power += powerLeft * powerPerUnit;

        if (HotRodActive)
        {
            power *= 1.05f;
        }

        float velocityPower = playerSpeed * 0.6f * velocityPowerMult;

        javelinRigidbody.AddForce(javelin.forward * (power + velocityPower), ForceMode.Impulse);

        animator.SetInteger("Throw", 0);
        animator.SetFloat("Speed", 0);

        Invoke("EnableCollision", 0.5f);

        if (useSound == 1)
        {
            playerAudioSource.PlayOneShot(throwSound);

            AudioClip yell = yellSound;

            if (playerCharacter == PlayerCharacter.Male)
            {
                yell = maleYells[UnityEngine.Random.Range(0, maleYells.Length)];
            }
            else if (playerCharacter == PlayerCharacter.Female)
            {
                yell = femaleYells[UnityEngine.Random.Range(0, femaleYells.Length)];
            }

            playerAudioSource.PlayOneShot(yell);
        }

        Invoke("CommentThrow", 1);
    }

    private void CommentThrow()
    {
        if (!failed)
        {
            if (playerSpeed < 20f)
            {
                IntroManager.instance.ShowCoachDialog("CoachMoreSpeed");
            }
            else if (angle > 50f)
            {
                IntroManager.instance.ShowCoachDialog("CoachAimLower");
            }
            else if (angle < 30f)
            {
                IntroManager.instance.ShowCoachDialog("CoachAimHigher");
            }
        }
    }

    public void Throw()
    {
        if (editMode) return;

        if (isCharging)
        {
            if (!thrown && !actuallyThrown)
            {
                animator.SetInteger("Charging", 0);
                animator.SetInteger("Throw", 1);

                thrown = true;
                isCharging = false;

                Debug.Log("End power");

                StopPlayer();

                restartButton.interactable = false;
                tutorialButton.interactable = false;
            }
        }
    }

    private void EnableCollision()
    {
        javelin.GetComponent<Collider>().enabled = true;
    }

    private float PosToLength(Vector3 pos)
    {
        return Vector3.Distance(pos, throwMark.transform.position) / 1.45f;
    }

    private Vector3 LengthToPos(float length)
    {
        Vector3 pos = new Vector3(-0.4713099f, -2f, throwMark.transform.position.z + length * 1.45f);

        return pos;
    }

    public void UpdateLength(Vector3 pos)
    {
        distance = 0f;

        if (thrown)
        {
            distance = PosToLength(pos);
        }

        currentLengthValueText.GetComponent<Text>().text = distance.ToString("F2") + " m";
    }

    public void SetLanguageFinnish()
    {
        LeanLocalization.CurrentLanguage = "Finnish";
        SetLanguageColors();
        SecurePlayerPrefs.SetString("Language", "Finnish");
        SecurePlayerPrefs.Save();
    }

    public void SetLanguageEnglish()
    {
        LeanLocalization.CurrentLanguage = "English";
        SetLanguageColors();
        SecurePlayerPrefs.SetString("Language", "English");
        SecurePlayerPrefs.Save();
    }

    public void OpenMainMenu()
    {
        WindowManager.instance.OpenWindow("Mainmenu");
    }

    public void CloseMainMenu()
    {
        WindowManager.instance.GoBack();
    }

    public void OpenLanguage()
    {
        WindowManager.instance.OpenWindow("Language");
    }

    public void CloseLanguage()
    {
        WindowManager.instance.GoBack();
    }

    public void OpenSettings()
    {
        CheckGooglePlayConnection();
        WindowManager.instance.OpenWindow("Settings");
    }

    public void CloseSettings()
    {
        WindowManager.instance.GoBack();
    }

    public void OpenControls()
    {
        editMode = true;

        throwButton.GetComponent<Image>().color = colorEditModeOn;
        rightButton.GetComponent<Image>().color = colorEditModeOn;
        leftButton.GetComponent<Image>().color = colorEditModeOn;

        WindowManager.instance.OpenWindow("Controls");

        throwButton.transform.SetAsLastSibling();
        rightButton.transform.SetAsLastSibling();
        leftButton.transform.SetAsLastSibling();
    }

    public void CloseControls()
    {
        WindowManager.instance.GoBack();
    }

    public void SaveControls()
    {
        editMode = false;
        throwButton.GetComponent<Image>().color = colorEditModeOff;
        rightButton.GetComponent<Image>().color = colorEditModeOff;
        leftButton.GetComponent<Image>().color = colorEditModeOff;

        SecurePlayerPrefs.SetFloat("ThrowButtonX", throwButton.GetComponent<RectTransform>().anchoredPosition.x);
        SecurePlayerPrefs.SetFloat("ThrowButtonY", throwButton.GetComponent<RectTransform>().anchoredPosition.y);
        SecurePlayerPrefs.SetFloat("LeftButtonX", leftButton.GetComponent<RectTransform>().anchoredPosition.x);
        SecurePlayerPrefs.SetFloat("LeftButtonY", leftButton.GetComponent<RectTransform>().anchoredPosition.y);
        SecurePlayerPrefs.SetFloat("RightButtonX", rightButton.GetComponent<RectTransform>().anchoredPosition.x);
        SecurePlayerPrefs.SetFloat("RightButtonY", rightButton.GetComponent<RectTransform>().anchoredPosition.y);
        SecurePlayerPrefs.Save();

        throwButton.transform.SetAsFirstSibling();
        rightButton.transform.SetAsFirstSibling();
        leftButton.transform.SetAsFirstSibling();
    }

    public void ResetControls()
    {
        throwButton.GetComponent<RectTransform>().anchoredPosition = originalThrowButtonPosition;
        leftButton.GetComponent<RectTransform>().anchoredPosition = originalLeftButtonPosition; 
        rightButton.GetComponent<RectTransform>().anchoredPosition = originalRightButtonPosition;
    }

    public void OpenSoundGraphics()
    {
        useSound = SecurePlayerPrefs.GetInt("UseSound", 1);

        if (useSound == 1)
        {
            toggleSounds.isOn = true;
        }
        else
        {
            toggleSounds.isOn = false;
        }

        useShadows = SecurePlayerPrefs.GetInt("UseShadows", 0);

        if (useShadows == 1)
        {
            toggleShadows.isOn = true;
        }
        else
        {
            toggleShadows.isOn = false;
        }

        hideAds = SecurePlayerPrefs.GetBool("HideAds", false);

        if (!hideAds)
        {
            toggleAds.isOn = true;
        }
        else
        {
            toggleAds.isOn = false;
        }

        WindowManager.instance.OpenWindow("SoundGraphics");
    }

    public void CloseSoundGraphics()
    {
        SecurePlayerPrefs.SetInt("Quality", currentQualityIndex);
        SecurePlayerPrefs.SetInt("UseShadows", toggleShadows.isOn ? 1 : 0);
        SecurePlayerPrefs.SetInt("UseSound", toggleSounds.isOn ? 1 : 0);
        SecurePlayerPrefs.SetBool("HideAds", toggleAds.isOn ? false : true);
        SecurePlayerPrefs.Save();

        QualitySettings.SetQualityLevel(currentQualityIndex);

        WindowManager.instance.GoBack();

        Debug.Log("Quality index: " + currentQualityIndex + ", " + qualityNames[currentQualityIndex]);
    }

    public void OnChangeQuality()
    {
        currentQualityIndex = (int)qualitySlider.value;

        textQuality.text = qualityNames[currentQualityIndex];
    }

    public void OnToggleShadows(bool state)
    {
        if (!toggleShadows.isOn)
        {
            ShadowsOff();
        }
        else
        {
            ShadowsOn();
        }

        Debug.Log("Toggle Shadows: " + toggleShadows.isOn);
    }

    public void OnToggleAds(bool state)
    {
        if (toggleAds.isOn)
        {
            AdsManager.instance.ShowAds();
        }
        else
        {
            AdsManager.instance.HideAds();
        }
        Debug.Log("Toggle Ads: " + toggleAds.isOn);
    }

    public void OnToggleSound(bool state)
    {
        if (toggleSounds.isOn)
        {
            useSound = 1;
        }
        else
        {
            useSound = 0;
        }

        Debug.Log("Toggle Sound: " + toggleSounds.isOn);
    }

    private void ShadowsOff()
    {
        foreach (Renderer r in renderers)
        {
            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            r.receiveShadows = false;
        }
    }

    private void ShadowsOn()
    {
        foreach (Renderer r in renderers)
        {
            r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            r.receiveShadows = true;

            ObjectSettings os = r.transform.root.GetComponent<ObjectSettings>();
            if (os != null)
            {
                if (!os.castShadows)
                {
                    r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                }

                if (!os.receiveShadows)
                {
                    r.receiveShadows = false;
                }
            }

            os = r.transform.GetComponent<ObjectSettings>();
            if (os != null)
            {
                if (!os.castShadows)
                {
                    r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                }

                if (!os.receiveShadows)
                {
                    r.receiveShadows = false;
                }
            }
        }
    }

    public void OpenHighscores()
    {
        if (tutorialRunning)
        {
            StopTutorial();
        }

        StartCoroutine(GetTopScores());
        StartCoroutine(GetTopScoresNational());

        noResultsText.SetActive(false);
        highscoreListContent.SetActive(false);
        WindowManager.instance.OpenWindow("Highscores");
    }

    public void CloseHighscores()
    {
        StopCoroutine(GetHighscores(previousResolution));
        loader.SetActive(false);
        WindowManager.instance.GoBack();
    }

    public void OpenFailWindow()
    {
        WindowManager.instance.OpenWindow("Failed");
    }

    public void CloseFailWindow()
    {
        WindowManager.instance.CloseWindow("Failed");
        Restart(false);
    }

    public void OpenCountryWindow()
    {
        string name = SecurePlayerPrefs.GetString("Country", string.Empty);

        countryName.GetComponent<Text>().text = name;

        WindowManager.instance.OpenWindow("Country");
    }

    public void CloseCountryWindow()
    {
        if (countryName.GetComponent<Text>().text != string.Empty)
        {
            countrySelected = true;
            WindowManager.instance.GoBack();
        }
        else
        {
            countrySelected = false;
        }
    }

    public void SetCountryFlag()
    {
        GameObject clicked = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

        if (clicked != null)
        {
            Image image = clicked.transform.FindChild("Image").GetComponent<Image>();

            if (image != null)
            {
                string name = image.sprite.name.Trim();
                countryName.GetComponent<Text>().text = name;
                SecurePlayerPrefs.SetString("Country", name);
                SecurePlayerPrefs.Save();
                UpdateCountryFlag();
                WindowManager.instance.continueButton.GetComponent<Button>().interactable = true;
            }
        }
    }

    public void OpenAppPage()
    {
#if UNITY_ANDROID
        Application.OpenURL("market://details?id=com.ixrovik.javelin");
#endif
    }

    public void CheckForRateWindow()
    {
        if (CheckRateReminder() && WindowManager.instance.windowStack.Count <= 0)
        {
            OpenRateWindow();
        }
    }

    public void OpenRateWindow()
    {
        WindowManager.instance.OpenWindow("Rate");
    }

    public void CloseRateWindow()
    {
        WindowManager.instance.CloseWindow("Rate");
    }

    public bool CheckRateReminder()
    {
        bool openWindow = false;

        DateTime nextRemind = DateTime.Now.Date;

        string remember = SecurePlayerPrefs.GetString("RatingTicks", nextRemind.AddDays(rateReminderIntervalDays).Ticks.ToString());

        long lastRating = long.Parse(remember);

        if (lastRating >= 0)
        {
            long nextRating = 0;

            if (lastRating > nextRemind.Ticks)
            {
                // A stored date still ahead (rated or never ask) holds the reminder; a first start counts from its default.
                nextRating = SecurePlayerPrefs.HasKey("RatingTicks") ? 0 : lastRating - nextRemind.Ticks;
            }
            else
            {
                nextRating = nextRemind.Ticks - lastRating;
            }

            TimeSpan ts = TimeSpan.FromTicks(nextRating);

            if (ts.TotalDays >= rateReminderIntervalDays)
            {
                SecurePlayerPrefs.SetString("RatingTicks", nextRemind.Ticks.ToString());
                SecurePlayerPrefs.Save();
                openWindow = true;
            }
        }

        return openWindow;
    }

    public void RateNow()
    {
        OpenAppPage();
        NeverAskRating(30);
        CloseRateWindow();
    }

    public void AskRatingLater()
    {
        DateTime nextReminder = DateTime.Now;
        SecurePlayerPrefs.SetString("RatingTicks", nextReminder.Ticks.ToString());
        SecurePlayerPrefs.Save();
        CloseRateWindow();
    }

    public void NeverAskRating(int days = 9999)
    {
        SecurePlayerPrefs.SetString("RatingTicks", DateTime.Now.AddDays(days).Ticks.ToString());
        SecurePlayerPrefs.Save();
        CloseRateWindow();
    }

    public void OpenShopWindow()
    {
        if (tutorialRunning)
        {
            StopTutorial();
        }

        shopScrollViewGO.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;

        ShopManager.instance.CheckItemAvailability();

        WindowManager.instance.OpenWindow("Shop"); 
    }

    public void CloseShopWindow()
    {
        WindowManager.instance.GoBack();
    }

    public void OpenPlayerWindow()
    {
        if (tutorialRunning)
        {
            StopTutorial();
        }

        WindowManager.instance.OpenWindow("Player");

        Window currentWindow = WindowManager.instance.GetCurrentWindow();

        if (currentWindow != null)
        {
            PlayerWindow playerWindow = currentWindow.GetComponent<PlayerWindow>();
            playerWindow.nameText.text = SecurePlayerPrefs.GetString("PlayerName", string.Empty);
            playerWindow.recordText.text = SecurePlayerPrefs.GetFloat("Record", 0f).ToString();
            playerWindow.totalThrowsText.text = SecurePlayerPrefs.GetInt("TotalThrowCount", 0).ToString();
            playerWindow.totalOverStepsText.text = SecurePlayerPrefs.GetInt("TotalOverSteps", 0).ToString();
            UpdateSatisfactionSlider(currentWindow.transform);
        }
    }

    public void ClosePlayerWindow()
    {
        Window currentWindow = WindowManager.instance.GetCurrentWindow();

        if (currentWindow != null)
        {
            currentWindow.GetComponent<PlayerWindow>().DisableRename();
        }

        WindowManager.instance.GoBack();
    }

    public void CloseCharacterSelectionWindow()
    {
        IntroManager.instance.Continue(false);
    }

    public void CheckCountry()
    {
        Window currentWindow = WindowManager.instance.GetCurrentWindow();

        if (currentWindow == null) return;

        if (countrySelected)
        {
            currentWindow.transform.FindChild("HomeCountry").GetComponent<Text>().text = SecurePlayerPrefs.GetString("Country", string.Empty);
            WindowManager.instance.continueButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            currentWindow.transform.FindChild("HomeCountry").GetComponent<Text>().text = string.Empty;
            WindowManager.instance.continueButton.GetComponent<Button>().interactable = false;
        }
    }

    public void DisableContinue()
    {
        WindowManager.instance.continueButton.GetComponent<Button>().interactable = false;
    }

    public void CheckRenameName(Text txtInput)
    {
        Window currentWindow = WindowManager.instance.GetCurrentWindow();

        if (currentWindow == null) return;

        Button rename = currentWindow.transform.FindChild("SaveNameButton").GetComponent<Button>();

        if (txtInput.text.Length > 1)
        {
            rename.interactable = true;
        }
        else
        {
            rename.interactable = false;
        }
    }

    public void CheckPlayerName()
    {
        Window currentWindow = WindowManager.instance.GetCurrentWindow();

        if (currentWindow == null) return;

        Text txt = nameText.GetComponent<Text>();

        WindowManager.instance.continueButton = currentWindow.transform.FindChild("ContinueButton").gameObject;

        if (txt.text.Trim().Length > 1)
        {
            WindowManager.instance.continueButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            WindowManager.instance.continueButton.GetComponent<Button>().interactable = false;
        }
    }

    public void SavePlayerRename(Text txt)
    {
        if (txt.text.Trim() != string.Empty)
        {
            playerName = txt.text.Trim();
            UpdatePlayerName(playerName);
            Window currentWindow = WindowManager.instance.GetCurrentWindow();
            if (currentWindow != null)
            {
                currentWindow.GetComponent<PlayerWindow>().nameText.text = playerName;
            }
            Debug.Log("Save player's re-name");
        }
    }

    public void SavePlayerName()
    {
        Text txt = nameText.GetComponent<Text>();

        if (txt.text.Trim() != string.Empty)
        {
            playerName = txt.text.Trim();
            UpdatePlayerName(playerName);

            Debug.Log("Save player's name");
        }
    }

    public void GreetPlayer()
    {
        string t = WindowManager.instance.GetCurrentWindow().transform.FindChild("Text").GetComponent<Text>().text;

        t = t.Replace("{name}", playerName);

        WindowManager.instance.GetCurrentWindow().transform.FindChild("Text").GetComponent<Text>().text = t;
    }

    public void GreetCountry()
    {
        string t = WindowManager.instance.GetCurrentWindow().transform.FindChild("Text").GetComponent<Text>().text;

        t = t.Replace("{country}", SecurePlayerPrefs.GetString("Country", string.Empty));

        WindowManager.instance.GetCurrentWindow().transform.FindChild("Text").GetComponent<Text>().text = t;
    }

    public void CheckGooglePlayConnection()
    {
        var go = settingsWindow.transform.FindChild("ConnectDisconnect").gameObject;
        var button = go.GetComponent<Button>();
        var text = go.transform.FindChild("Text").GetComponent<LeanLocalizedText>();

        if (GooglePlayGamesManager.instance.IsAuthenticated())
        {
            text.PhraseName = "Disconnect";
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                DisconnectFromGooglePlay();
            });
        }
        else
        {
            text.PhraseName = "Connect";
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                ConnectToGooglePlay();
            });
        }

        text.UpdateLocalization();
    }

    public void ConnectToGooglePlay()
    {
        Debug.Log("Connect to google play services");
        GooglePlayGamesManager.instance.SignIn();

        SecurePlayerPrefs.SetInt("UseGPG", 1);
        SecurePlayerPrefs.Save();
    }

    public void Connected()
    {
        var go = settingsWindow.transform.FindChild("ConnectDisconnect").gameObject;
        var button = go.GetComponent<Button>();
        var text = go.transform.FindChild("Text").GetComponent<LeanLocalizedText>();

        text.PhraseName = "Disconnect";

        text.UpdateLocalization();
    }

    public void DisconnectFromGooglePlay()
    {
        Debug.Log("Disconnect from Google play services");
        GooglePlayGamesManager.instance.SignOut();

        SecurePlayerPrefs.SetInt("UseGPG", 0);
        SecurePlayerPrefs.Save();
    }

    public void OpenAboutScreen()
    {
        WindowManager.instance.OpenWindow("About");
    }

    public void CloseAboutScreen()
    {
        WindowManager.instance.GoBack();
    }

    public void OpenDebugWindow()
    {
        WindowManager.instance.OpenWindow("Debug");
    }

    public void CloseDebugWindow()
    {
        WindowManager.instance.GoBack();
    }

    public void OnDebugWindowClosed()
    {
        debugWindowButton.SetActive(true);
    }

    public void OnDebugWindowStartOpen()
    {
        debugWindowButton.SetActive(false);
    }

    public void OpenLeagueWindow()
    {
        currentLeague.Id = SecurePlayerPrefs.GetInt("League", 0);

        if (currentLeague.Id > 0)
        {
            CheckLeagueStatus();
        }

        WindowManager.instance.OpenWindow("League");
        OpenLeagueJoin();
    }

    public void CloseLeagueWindow()
    {
        WindowManager.instance.GoBack();
    }

    public void OpenLeagueJoin()
    {
        WindowManager.instance.OpenWindow("LeagueJoin");
        GetLeagues();
    }

    public void OpenLeagueMain()
    {
        WindowManager.instance.OpenWindow("LeagueMain");
    }

    public void OpenLeagueCreate()
    {
        WindowManager.instance.OpenWindow("LeagueCreate");
    }

    public void OpenLeagueInfo()
    {
        WindowManager.instance.OpenWindow("LeagueInfo");
    }

    public void CloseLeagueInfo()
    {
        WindowManager.instance.CloseWindow("LeagueInfo");
    }

    public void ResetPlayer()
    {
        SecurePlayerPrefs.DeleteKey("AbilityZeusTouch");
        SecurePlayerPrefs.DeleteKey("AbilityHotRod");
        SecurePlayerPrefs.DeleteKey("HideAds");
        SecurePlayerPrefs.DeleteKey("LastInterstitial");
        SecurePlayerPrefs.DeleteKey("Daily");
        SecurePlayerPrefs.DeleteKey("LastThrowTicks");
        SecurePlayerPrefs.DeleteKey("Satisfaction");
        SecurePlayerPrefs.DeleteKey("IntroStep");

        HotRodActive = false;
        abilityHotRod = false;
        ZeusTouchActive = false;
        abilityZeusTouch = false;
    }

    public void RestartGame()
    {
        AdsManager.instance.Destroy();
        SceneManager.LoadScene(0);
    }

    public void StopPlayer()
    {
        playerSpeed = player.GetComponent<Rigidbody>().velocity.z;
        Debug.Log("Player speed: " + playerSpeed);
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    public void SetFailed()
    {
        animator.SetInteger("Throw", 0);
        animator.SetFloat("Speed", 0);
        failed = true;
        StopPlayer();
    }

    public void SetHighscoreModeLocal()
    {
        highscoreMode = HighscoreMode.National;
        StartCoroutine(GetHighscores(previousResolution));
    }

    public void SetHighscoreModeGlobal()
    {
        highscoreMode = HighscoreMode.Global;
        StartCoroutine(GetHighscores(previousResolution));
    }

    public void SetHighscoreModeLeague()
    {
        highscoreMode = HighscoreMode.League;
        StartCoroutine(GetHighscores(previousResolution));
    }

    IEnumerator PopulateHighscoreList(WWW www)
    {
        foreach (Transform child in highscoreListContent.transform)
        {
            Destroy(child.gameObject);
        }

        if (www.text != "[]" && www.text != string.Empty)
        {
            JSONObject obj = JSONObject.Parse(www.text);

            JSONArray data = obj.GetArray("data");

            string device_id = SystemInfo.deviceUniqueIdentifier;

            string resolution = obj.GetString("resolution");

            // Notice highscore time in window title
            if (highscoreMode != HighscoreMode.League)
            {
                if (resolution != null)
                {
                    switch (previousResolution)
                    {
                        case "today":
                            highscoresWindow.transform.FindChild("TitleText").GetComponent<Text>().text = LeanLocalization.GetTranslationText("HighscoresToday") + " " + LeanLocalization.GetTranslationText("Records") + " - " + resolution;
                            break;
                        case "week":
                            highscoresWindow.transform.FindChild("TitleText").GetComponent<Text>().text = LeanLocalization.GetTranslationText("HighscoresWeek") + " " + LeanLocalization.GetTranslationText("Records") + " - " + resolution;
                            break;
                        case "month":
                            highscoresWindow.transform.FindChild("TitleText").GetComponent<Text>().text = LeanLocalization.GetTranslationText("HighscoresMonth") + " " + LeanLocalization.GetTranslationText("Records") + " - " + resolution;
                            break;
                        default:
                            highscoresWindow.transform.FindChild("TitleText").GetComponent<Text>().text = LeanLocalization.GetTranslationText("HighscoresAll") + " " + LeanLocalization.GetTranslationText("Records");
                            break;
                    }
                }
            }
            else
            {
                highscoresWindow.transform.FindChild("TitleText").GetComponent<Text>().text = LeanLocalization.GetTranslationText("LeagueHighscores");
            }

            if (data == null || data.Length == 0)
            {
                loader.SetActive(false);
                noResultsText.SetActive(true);
            }
            else
            {
                foreach (JSONValue val in data)
                {
                    JSONObject dataObj = val.Obj;

                    GameObject newListItem = Instantiate(highscoreListItem);
                    newListItem.transform.SetParent(highscoreListContent.transform, false);
                    newListItem.transform.localScale = Vector3.one;

                    newListItem.transform.FindChild("Rank").GetComponent<Text>().text = "#" + dataObj.GetString("rank");

                    string level = dataObj.GetString("level");

                    if (level == null)
                        level = "1";

                    newListItem.transform.FindChild("Level").GetComponent<Text>().text = "(" + level + ")";
                    newListItem.transform.FindChild("Name").GetComponent<Text>().text = dataObj.GetString("name");
                    newListItem.transform.FindChild("Length").GetComponent<Text>().text = string.Format("{0:0.##}", dataObj.GetString("score")) + " m";

                    Sprite flag = countryFlags.Find(x => x.name == dataObj.GetString("country"));
                    newListItem.transform.FindChild("Country").GetComponent<Image>().sprite = flag;

                    if (dataObj.GetString("device_id").Trim() == device_id)
                    {
                        newListItem.GetComponent<Image>().color = colorOwnScoreEntry;
                    }

                    string rank = dataObj.GetString("rank").Trim();

                    if (newListItem.transform.FindChild("Medal").GetComponent<Image>() != null)
                    {
                        if (rank == "1")
                        {
                            newListItem.transform.FindChild("Medal").GetComponent<Image>().sprite = medals[0];
                        }
                        else if (rank == "2")
                        {
                            newListItem.transform.FindChild("Medal").GetComponent<Image>().sprite = medals[1];
                        }
                        else if (rank == "3")
                        {
                            newListItem.transform.FindChild("Medal").GetComponent<Image>().sprite = medals[2];
                        }
                        else
                        {
                            newListItem.transform.FindChild("Medal").GetComponent<Image>().enabled = false;
                        }
                    }

                    if (newListItem.transform.FindChild("Abilities") != null)
                    {
                        string str = dataObj.GetString("abilities");

                        if (str == "11")
                        {
                            newListItem.transform.FindChild("Abilities").FindChild("AbilityZeus").GetComponent<Image>().color = Color.white;
                            newListItem.transform.FindChild("Abilities").FindChild("AbilityHotRod").GetComponent<Image>().color = Color.white;
                        }
                        else if (str == "10")
                        {
                            newListItem.transform.FindChild("Abilities").FindChild("AbilityZeus").GetComponent<Image>().color = Color.black;
                            newListItem.transform.FindChild("Abilities").FindChild("AbilityHotRod").GetComponent<Image>().color = Color.white;
                        }
                        else if (str == "01")
                        {
                            newListItem.transform.FindChild("Abilities").FindChild("AbilityZeus").GetComponent<Image>().color = Color.white;
                            newListItem.transform.FindChild("Abilities").FindChild("AbilityHotRod").GetComponent<Image>().color = Color.black;
                        }
                        else
                        {
                            newListItem.transform.FindChild("Abilities").FindChild("AbilityZeus").GetComponent<Image>().color = Color.black;
                            newListItem.transform.FindChild("Abilities").FindChild("AbilityHotRod").GetComponent<Image>().color = Color.black;
                        }
                    }
                }
            }
        }

        yield return null;

        highscoreListContent.SetActive(true);
        loader.SetActive(false);
    }

    private void SetButtonNotInteractable(string buttonName, bool enableOthers = true)
    {
        var buttons = highscoresWindow.GetComponentsInChildren<Button>();

        foreach (Button go in buttons)
        {
            if (go.gameObject.name == buttonName)
            {
                go.interactable = false;
            }
            else
            {
                if (enableOthers && go.gameObject.name != "ButtonLeague")
                {
                    go.interactable = true;
                }
            }
        }
    }

    private void SetButtonSelected(string buttonName, bool enableOthers = true)
    {
        var buttons = highscoresWindow.GetComponentsInChildren<Button>();

        foreach (Button go in buttons)
        {
            if (go.gameObject.name == buttonName)
            {
                go.image.color = selectedButtonColor;
            }
            else
            {
                if (enableOthers && go.gameObject.name != "ButtonLeague" && go.gameObject.name != "ButtonClose")
                {
                    go.image.color = defaultButtonColor;
                }
            }
        }
    }

    IEnumerator PopulateScreenList(WWW www)
    {
        foreach (Transform child in screenHSListContent.transform)
        {
            Destroy(child.gameObject);
        }

        topScoreGlobal = new TopScore{ Country = string.Empty, Length = 0 };

        if (www.text != "[]" && www.text != string.Empty)
        {
            JSONObject obj = JSONObject.Parse(www.text);

            JSONArray data = obj.GetArray("data");

            string device_id = SystemInfo.deviceUniqueIdentifier;

            foreach (JSONValue val in data)
            {
                JSONObject dataObj = val.Obj;

                GameObject newListItem = Instantiate(screenHSListItem);
                newListItem.transform.SetParent(screenHSListContent.transform, false);
                newListItem.transform.localScale = Vector3.one;
                newListItem.transform.localPosition = new Vector3(1, 1, 3);

                newListItem.transform.FindChild("Rank").GetComponent<Text>().text = "#" + dataObj.GetString("rank");
                newListItem.transform.FindChild("Name").GetComponent<Text>().text = dataObj.GetString("name");
                newListItem.transform.FindChild("Length").GetComponent<Text>().text = string.Format("{0:0.##}", dataObj.GetString("score")) + " m";

                Sprite flag = countryFlags.Find(x => x.name == dataObj.GetString("country"));
                newListItem.transform.FindChild("Country").GetComponent<Image>().sprite = flag;

                if (dataObj.GetString("device_id").Trim() == device_id)
                {
                    newListItem.GetComponent<Image>().color = colorOwnScoreEntry;
                }

                string rank = dataObj.GetString("rank").Trim();

                if (newListItem.transform.FindChild("Medal").GetComponent<Image>() != null)
                {
                    if (rank == "1")
                    {
                        newListItem.transform.FindChild("Medal").GetComponent<Image>().sprite = medals[0];
                        topScoreGlobal = new TopScore();
                        topScoreGlobal.Length = float.Parse(dataObj.GetString("score"), System.Globalization.CultureInfo.InvariantCulture);
                        topScoreGlobal.Country = dataObj.GetString("country");
                    }
                    else if (rank == "2")
                    {
                        newListItem.transform.FindChild("Medal").GetComponent<Image>().sprite = medals[1];
                    }
                    else if (rank == "3")
                    {
                        newListItem.transform.FindChild("Medal").GetComponent<Image>().sprite = medals[2];
                    }
                    else
                    {
                        newListItem.transform.FindChild("Medal").GetComponent<Image>().enabled = false;
                    }
                }
            }

            UpdateFlagsOnTheField();
        }
        else
        {
            noResultsText.SetActive(true);
        }

        yield return null;
    }

    private void UpdateFlagsOnTheField()
    {
        if (topScoreNational != null && topScoreNational.Length > 0)
        {
            // Set top national score flag
            GameObject flag = GameObject.Find("FlagNationalTop");

            if (flag == null)
            {
                    GameObject topFlagNational = Instantiate(resultFlagPrefabNational, LengthToPos(topScoreNational.Length), Quaternion.identity);
                    topFlagNational.name = "FlagNationalTop";
            }
            else
            {
                flag.transform.position = LengthToPos(topScoreNational.Length);
            }

            Texture texture = countryTextures.Find(x => x.name == topScoreNational.Country);

            if (texture != null)
            {
                resultFlagMaterialNational.mainTexture = texture;
            }
        }
        else
        {
            GameObject flag = GameObject.Find("FlagNationalTop");
            if (flag != null)
            {
                Destroy(flag);
            }
        }

        if (topScoreGlobal != null && topScoreGlobal.Length > 0)
        {
            // Set top global score flag
            GameObject flag = GameObject.Find("FlagGlobalTop");

            if (flag == null)
            {
                    GameObject topFlagGlobal = Instantiate(resultFlagPrefabGlobal, LengthToPos(topScoreGlobal.Length), Quaternion.identity);
                    topFlagGlobal.name = "FlagGlobalTop";
            }
            else
            {
                flag.transform.position = LengthToPos(topScoreGlobal.Length);
            }

            Texture texture = countryTextures.Find(x => x.name == topScoreGlobal.Country);

            if (texture != null)
            {
                resultFlagMaterialGlobal.mainTexture = texture;
            }
        }
        else
        {
            GameObject flag = GameObject.Find("FlagGlobalTop");
            if (flag != null)
            {
                Destroy(flag);
            }
        }
    }

    private IEnumerator GetTopScoresNational()
    {
        string url = "http://ixrovik.example/unity3d/javelin/api/highscores.php?today&top=3&country=" + WWW.EscapeURL(SecurePlayerPrefs.GetString("Country", string.Empty));
        
        WWW www = new WWW(url);
        
        yield return www;

        topScoreNational = new TopScore{ Country = string.Empty, Length = 0 };

        if (www.text != "[]" && www.text != string.Empty)
        {
            JSONObject obj = JSONObject.Parse(www.text);
            
            JSONArray data = obj.GetArray("data");
            
            string device_id = SystemInfo.deviceUniqueIdentifier;

            foreach (JSONValue val in data)
            {
                JSONObject dataObj = val.Obj;

                string rank = dataObj.GetString("rank").Trim();

                if (rank == "1")
                {
                    topScoreNational = new TopScore();
                    topScoreNational.Length = float.Parse(dataObj.GetString("score"), System.Globalization.CultureInfo.InvariantCulture);
                    topScoreNational.Country = dataObj.GetString("country");

                    Sprite flag = countryFlags.Find(x => x.name == topScoreNational.Country);

                    if (flag != null)
                    {
                        nationalRecordFlag.sprite = flag;
                    }
                }
            }

            UpdateFlagsOnTheField();
        }
    }

    private IEnumerator GetTopScores()
    {
        foreach (Transform child in screenHSListContent.transform)
        {
            Destroy(child.gameObject);
        }

        string url = "http://ixrovik.example/unity3d/javelin/api/highscores.php?today&top=3";

        WWW www = new WWW(url);
        yield return www;

        StartCoroutine(PopulateScreenList(www));
    }

    public void NextHighscore()
    {
        currentOffset++;
        StartCoroutine(GetHighscores(previousResolution));
    }

    public void PreviousHighscore()
    {
        currentOffset--;
        StartCoroutine(GetHighscores(previousResolution));
    }

    IEnumerator GetHighscores(string resolution)
    {
        loader.transform.localRotation = Quaternion.identity;
        loader.SetActive(true);
        previousResolution = resolution;
        noResultsText.SetActive(false);
        highscoreListContent.SetActive(false);

        string url = string.Empty;
        
        string league = string.Empty;
        string offset = string.Empty;
        string limit = "&top=200";

        if (highscoreMode == HighscoreMode.League)
        {
            if (currentLeague.Id == 0)
            {
                league = "&league=-1";
            }
            else
            {
                league = "&league=" + currentLeague.Id;
            }

            limit = string.Empty;
        }

        if (currentOffset != 0)
        {
            offset = "&offset=" + currentOffset;
        }

        switch (resolution)
        {
            case "today":
            url = "http://ixrovik.example/unity3d/javelin/api/highscores.php?today" + limit + league + offset;
            SetButtonSelected("ButtonToday");
            break;
            case "week":
            url = "http://ixrovik.example/unity3d/javelin/api/highscores.php?week" + limit + league + offset;
            SetButtonSelected("ButtonWeek");
            break;
            case "month":
            url = "http://ixrovik.example/unity3d/javelin/api/highscores.php?month" + limit + league + offset;
            SetButtonSelected("ButtonMonth");
            break;
            default:
            url = "http://ixrovik.example/unity3d/javelin/api/highscores.php?" + limit + league + offset;
            SetButtonSelected("ButtonAll");
            break;
        }

        if (resolution == string.Empty || highscoreMode == HighscoreMode.League)
        {
            prevHighscore.gameObject.SetActive(false);
            nextHighscore.gameObject.SetActive(false);
        }
        else
        {
            prevHighscore.gameObject.SetActive(true);
            nextHighscore.gameObject.SetActive(true);
        }

        if (highscoreMode == HighscoreMode.National)
        {
            url += "&country=" + WWW.EscapeURL(SecurePlayerPrefs.GetString("Country", string.Empty));
            highscoresWindow.transform.FindChild("ButtonGlobal").GetComponent<Button>().image.color = defaultButtonColor;
            highscoresWindow.transform.FindChild("ButtonLeague").GetComponent<Button>().image.color = defaultButtonColor;
            highscoresWindow.transform.FindChild("ButtonCountry").GetComponent<Button>().image.color = selectedButtonColor;
        }
        else if (highscoreMode == HighscoreMode.Global)
        {
            highscoresWindow.transform.FindChild("ButtonGlobal").GetComponent<Button>().image.color = selectedButtonColor;
            highscoresWindow.transform.FindChild("ButtonLeague").GetComponent<Button>().image.color = defaultButtonColor;
            highscoresWindow.transform.FindChild("ButtonCountry").GetComponent<Button>().image.color = defaultButtonColor;
        }
        else if (highscoreMode == HighscoreMode.League)
        {
            highscoresWindow.transform.FindChild("ButtonGlobal").GetComponent<Button>().image.color = defaultButtonColor;
            highscoresWindow.transform.FindChild("ButtonLeague").GetComponent<Button>().image.color = selectedButtonColor;
            highscoresWindow.transform.FindChild("ButtonCountry").GetComponent<Button>().image.color = defaultButtonColor;
        }

        if (highscoreMode == HighscoreMode.League)
        {
            foreach (Button b in HSresolutionButtons)
            {
                b.gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (Button b in HSresolutionButtons)
            {
                b.gameObject.SetActive(true);
            }
        }

        WWW www = new WWW(url);
        yield return www;

        StartCoroutine(PopulateHighscoreList(www));
    }

    public void UpdateTodayHighscores()
    {
        currentOffset = 0;
        StartCoroutine(GetHighscores("today"));
    }

    public void UpdateWeekHighscores()
    {
        currentOffset = 0;
        StartCoroutine(GetHighscores("week"));
    }

    public void UpdateMonthHighscores()
    {
        currentOffset = 0;
        StartCoroutine(GetHighscores("month"));
    }

    public void UpdateAllHighscores()
    {
        currentOffset = 0;
        StartCoroutine(GetHighscores(string.Empty));
    }

    public void UpdateHighscores()
    {
        currentOffset = 0;
        StartCoroutine(GetHighscores(previousResolution));
    }

    private void GetLeaguesFromServer()
    {
        var url = "http://ixrovik.example/unity3d/javelin/api/leagues.php";

        ObservableWWW
            .Get(url)
            .OnErrorRetry((Exception ex) => Debug.LogException(ex), 5, TimeSpan.FromSeconds(1))
                .Subscribe(
                result => {
                    print("Finished getting leagues from the server.");

                    JSONObject data = JSONObject.Parse(result);

                    Debug.Log("SERVER DATETIME BEFORE SYNC: " + serverDateTimeAsLocalDateTime);
                    serverDateTimeAsLocalDateTime = DateTime.Parse(data.GetString("utc_time")).ToLocalTime();
                    Debug.Log("SERVER DATETIME AFTER SYNC: " + serverDateTimeAsLocalDateTime);

                    JSONArray obj = data.GetArray("data");

                    string deviceId = SystemInfo.deviceUniqueIdentifier;

                    leagueList = new List<League>();

                    for (int i = 0; i < obj.Length; i++)
                    {
                        JSONValue val = obj[i];
                        JSONObject dataObj = val.Obj;

                        League newLeague = new League();

                        newLeague.Id = int.Parse(dataObj.GetString("id"));
                        newLeague.CreatorName = dataObj.GetString("creator_name");
                        newLeague.Name = dataObj.GetString("name");
                        newLeague.Description = dataObj.GetString("desc");

                        newLeague.Players = int.Parse(dataObj.GetString("players"));
                        newLeague.Password = dataObj.GetString("password");

                        newLeague.StartDate = System.Convert.ToDateTime(dataObj.GetString("start_date")).ToLocalTime();
                        newLeague.EndDate = System.Convert.ToDateTime(dataObj.GetString("end_date")).ToLocalTime();
                        newLeague.CreatedDate = System.Convert.ToDateTime(dataObj.GetString("created_date")).ToLocalTime();
                        newLeague.JsonObj = dataObj;

                        leagueList.Add(newLeague);
                    }

                    PopulateLeagues();
                })
                .AddTo(this);
    }

    private void PopulateLeagues()
    {
        List<Transform> transforms = new List<Transform>();
        foreach (Transform child in leagueListContent.transform)
        {
            transforms.Add(child);
        }

        foreach (Transform child in transforms)
        {
            League league = leagueList.FirstOrDefault(x => x.Id == child.GetComponent<LeagueItem>().Id);

            if (league == null)
            {
                Destroy(child.gameObject);
            }
            else
            {
                LeagueItem li = child.GetComponent<LeagueItem>();
                if (li != null)
                {
                    li.PlayersText.text = string.Format(LeanLocalization.GetTranslationText("TextPlayers"), league.Players.ToString());
                }
            }
        }

        foreach (League league in leagueList)
        {
            Transform match = transforms.FirstOrDefault(x => x.GetComponent<LeagueItem>().Id == league.Id);

            if (match == null)
            {
                GameObject newLeague = Instantiate(leagueListItem);
                newLeague.transform.SetParent(leagueListContent.transform, false);
                newLeague.transform.localScale = Vector3.one;
                newLeague.transform.localPosition = new Vector3(1, 1, 3);
                newLeague.GetComponent<LeagueItem>().NameText.text = league.Name;
                newLeague.GetComponent<LeagueItem>().PlayersText.text = string.Format(LeanLocalization.GetTranslationText("TextPlayers"), league.Players.ToString());
                newLeague.GetComponent<LeagueItem>().EndDate = league.EndDate;
                newLeague.GetComponent<LeagueItem>().Id = league.Id;
                newLeague.GetComponent<LeagueItem>().JsonObj = league.JsonObj;
                newLeague.GetComponent<Button>().onClick.AddListener(() => SelectLeague(newLeague));

                if (league.Password != string.Empty)
                {
                    newLeague.GetComponent<LeagueItem>().PrivateImage.sprite = lockSprite;
                    newLeague.GetComponent<LeagueItem>().PrivateImage.color = Color.white;
                }
                else
                {
                    newLeague.GetComponent<LeagueItem>().PrivateImage.sprite = lockSprite;
                    newLeague.GetComponent<LeagueItem>().PrivateImage.color = disabledColor;
                }
            }
        }
    }

    public void GetLeagues()
    {
        GetLeaguesFromServer();
    }

    public void CreateLeague()
    {
        if (leagueName.text.Length <= 0) return;
        
        StartCoroutine(CreateLeagueDatabase());
    }

    IEnumerator CreateLeagueDatabase()
    {
        string url = "http://ixrovik.example/unity3d/javelin/api/leagues.php";
        WWWForm form = new WWWForm();
        form.AddField("create", 1);
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("creator_name", playerName);
        form.AddField("name", leagueName.text);
        form.AddField("password", leaguePassword.text);
        form.AddField("desc", leagueDesc.text);
        form.AddField("duration", (int)leagueDuration.value);
        
        WWW www = new WWW(url, form);
        yield return www;
        
        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
        }
        else
        {
            // Set league to player's preferences
            int leagueId = int.Parse(www.text);
            if (leagueId > 0)
            {
                CreateNewLeague(leagueId);
                CheckLeagueStatus();
                Debug.Log("League created.");

                OpenLeagueInfo();

                NotificationManager.instance.AddNotification(LeanLocalization.GetTranslationText("TextCreatedLeague"), NotificationManager.NotificationType.Normal, true);
            }
            else
            {
                Debug.Log("Could not create league. Already in one.");
                NotificationManager.instance.AddNotification(LeanLocalization.GetTranslationText("TextAlreadyInLeague"), NotificationManager.NotificationType.Warning, true);
            }
        }
    }

    public void VerifyPasswordAndJoin()
    {
        if (leaguePasswordJoin.text == selectedLeaguePassword)
        {
            invalidPasswordImage.SetActive(false);
            StartCoroutine(JoinLeagueDatabase());
            WindowManager.instance.GoBack();
        }
        else
        {
            invalidPasswordImage.SetActive(true);
            Debug.Log("Wrong password given!");
        }
    }

    public void JoinLeague()
    {
        if (selectedLeaguePassword != string.Empty)
        {
            invalidPasswordImage.SetActive(false);
            leaguePasswordJoin.text = string.Empty;
            WindowManager.instance.OpenWindow("LeaguePasswordPanel");
        }
        else
        {
            StartCoroutine(JoinLeagueDatabase());
        }
    }

    IEnumerator JoinLeagueDatabase()
    {
        string url = "http://ixrovik.example/unity3d/javelin/api/leagues.php";
        WWWForm form = new WWWForm();
        form.AddField("join", 1);
        form.AddField("league_id", selectedLeagueId);
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("name", playerName);
        
        WWW www = new WWW(url, form);
        yield return www;
        
        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
        }
        else
        {
            // Set league to player's preferences
            int registerId = int.Parse(www.text);

            if (registerId > 0)
            {
                SecurePlayerPrefs.SetString("CurrentLeagueName", selectedLeagueName);
                currentLeague.Id = selectedLeagueId;
                SecurePlayerPrefs.SetInt("League", currentLeague.Id);
                Debug.Log("Finished joining league with id: " + registerId);
                joinLeagueButton.interactable = false;
                NotificationManager.instance.AddNotification(LeanLocalization.GetTranslationText("TextJoinedLeague"), NotificationManager.NotificationType.Normal, true);
                GetLeagues();
            }
            else
            {
                Debug.Log("Already joined this league");
                NotificationManager.instance.AddNotification(LeanLocalization.GetTranslationText("TextAlreadyJoinedLeague"), NotificationManager.NotificationType.Warning, true);
            }
        }
    }

    public void SelectLeague(GameObject obj)
    {
        LeagueItem li = obj.GetComponent<LeagueItem>();

        string leagueId = li.JsonObj.GetString("id");
        selectedLeagueId = int.Parse(leagueId);
        selectedLeagueName = li.JsonObj.GetString("name");

        string leaguePassword = li.JsonObj.GetString("password");
        selectedLeaguePassword = leaguePassword;

        obj.GetComponent<Image>().color = selectedButtonColor;

        UpdateInfoPanel(obj);
    }

    public void UnselectLeague(GameObject obj)
    {
        obj.GetComponent<Image>().color = defaultButtonColor;
    }

    internal void UpdateInfoPanel(GameObject go)
    {
        LeagueItem li = go.GetComponent<LeagueItem>();
        
        JSONObject obj = li.JsonObj;

        leagueInfoPanel.transform.FindChild("TextName").GetComponent<Text>().text = obj.GetString("name");
        leagueInfoPanel.transform.FindChild("TextCreator").GetComponent<Text>().text = obj.GetString("creator_name");
        leagueInfoPanel.transform.FindChild("TextDesc").GetComponent<Text>().text = obj.GetString("desc");
        leagueInfoPanel.transform.FindChild("TextPlayers").GetComponent<Text>().text = obj.GetString("players");

        if (obj.GetString("password") != string.Empty)
        {
            leagueInfoPanel.transform.FindChild("TextType").GetComponent<Text>().text = LeanLocalization.GetTranslationText("TextPrivate");
        }
        else
        {
            leagueInfoPanel.transform.FindChild("TextType").GetComponent<Text>().text = LeanLocalization.GetTranslationText("TextPublic");
        }

        if (!leagueInfoPanel.activeInHierarchy)
        {
            leagueInfoPanel.SetActive(true);
        }
    }

    private string GetAbilities()
    {
        string abilities = string.Empty;

        if (HotRodActive && ZeusTouchActive)
        {
            abilities = "11";
        }

        if (HotRodActive && !ZeusTouchActive)
        {
            abilities = "10";
        }

        if (!HotRodActive && ZeusTouchActive)
        {
            abilities = "01";
        }

        return abilities;
    }

    IEnumerator UpdateStats()
    {
        updatePending = true;

        string url = "http://ixrovik.example/unity3d/javelin/api/player.php";
        WWWForm form = new WWWForm();
        form.AddField("stats", 1);
        form.AddField("player_id", google_player_id);
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("total_throws", totalThrowCount);
        form.AddField("total_fails", totalFailCount);
        form.AddField("level", Level.Value);
        form.AddField("exp", totalExperience.ToString());
        form.AddField("level_exp", LevelExperience.Value.ToString());
        form.AddField("money", playerMoney.Value);
        form.AddField("record", currentRecord.ToString(System.Globalization.CultureInfo.InvariantCulture));
        form.AddField("day_record", currentDayRecord.ToString(System.Globalization.CultureInfo.InvariantCulture));
        string abilities = GetAbilities();
        form.AddField("abilities", abilities);
        form.AddField("current_league", currentLeague.Id.ToString());
        form.AddField("sponsor_satisfaction", currentSatisfaction.ToString(System.Globalization.CultureInfo.InvariantCulture));
        form.AddField("top_speed", 0);
        form.AddField("top_power", 0);
        form.AddField("country", currentCountry);

        WWW www = new WWW(url, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
        }
        else
        {
            print("Finished updating stats");
        }

        updatePending = false;
    }

    IEnumerator SaveHighscore()
    {
        // Update player's best score to database
        string url = "http://ixrovik.example/unity3d/javelin/api/highscores.php";
        WWWForm form = new WWWForm();
        form.AddField("name", playerName);
        form.AddField("length", distance.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
        form.AddField("country", SecurePlayerPrefs.GetString("Country", "Finland"));
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("league_id", currentLeague.Id);

        string abilities = string.Empty;

        if (HotRodActive && ZeusTouchActive)
        {
            abilities = "11";
        }

        if (HotRodActive && !ZeusTouchActive)
        {
            abilities = "10";
        }

        if (!HotRodActive && ZeusTouchActive)
        {
            abilities = "01";
        }

        form.AddField("abilities", abilities);

        WWW www = new WWW(url, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
        }
        else
        {
            print("Finished saving highscore");
        }

        StartCoroutine(GetTopScores());
        StartCoroutine(GetTopScoresNational());
    }

    public void SavePlayer(ILocalUser user, string email)
    {
        StartCoroutine(SavePlayerOnline(user.id, email, user.userName));
    }

    IEnumerator SavePlayerOnline(string player_id, string email, string name)
    {
        string url = "http://ixrovik.example/unity3d/javelin/api/player.php";

        google_player_id = player_id;

        WWWForm form = new WWWForm();
        form.AddField("player_id", google_player_id);
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("email", email);
        form.AddField("name", name);

        WWW www = new WWW(url, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            UnityEngine.Debug.Log(www.error);
        }
        else
        {
            UnityEngine.Debug.Log("Finished saving player");
        }
    }

    public void MoveThrowButton()
    {
        if (!editMode) return;

        GameObject.Find("ThrowButton").transform.position = Input.mousePosition;
    }

    public void MoveLeftStepButton()
    {
        if (!editMode) return;

        GameObject.Find("FootprintLeft").transform.position = Input.mousePosition;
    }

    public void MoveRightStepButton()
    {
        if (!editMode) return;

        GameObject.Find("FootprintRight").transform.position = Input.mousePosition;
    }

    
    internal void PlayMenuOpenSound()
    {
        menuAudioSource.PlayOneShot(openMenuSound);
    }
    
    internal void PlayMenuCloseSound()
    {
        menuAudioSource.PlayOneShot(closeMenuSound);
    }

    internal void PlayJavelinHitSound()
    {
        playerAudioSource.PlayOneShot(javelinHitSound);
    }

    public void IncrementStatistics(string keyName, int value)
    {
        int current = SecurePlayerPrefs.GetInt(keyName, 0);
        current += value;
        SecurePlayerPrefs.SetInt(keyName, current);
        SecurePlayerPrefs.Save();
    }

    public void IncrementStatistics(string keyName, float value)
    {
        float current = SecurePlayerPrefs.GetFloat(keyName, 0f);
        current += value;
        SecurePlayerPrefs.SetFloat(keyName, current);
        SecurePlayerPrefs.Save();
    }

    public int GetStatistics(string keyName)
    {
        return SecurePlayerPrefs.GetInt(keyName, 0);
    }

    
    internal void PlayRightStepSound()
    {
        playerAudioSource.PlayOneShot(footStepSounds[UnityEngine.Random.Range(0, footStepSounds.Length)]);
    }
    
    internal void PlayLeftStepSound()
    {
        playerAudioSource.PlayOneShot(footStepSounds[UnityEngine.Random.Range(0, footStepSounds.Length)]);
    }

    private int step;

    public void StartTutorial(bool noSkip = false)
    {
        noSkipInTutorial = noSkip;

        if (tutorialRunning)
        {
            return;
        }

        step = 0;
        Restart();
        tutorialRunning = true;
        tutorialArrow.SetActive(true);
        Invoke("ShowSteps", 0f);
        GameObject tutorialGO = GameObject.Find("Tutorial");
        tutorialGO.transform.SetAsLastSibling();
    }

    public void StopTutorial()
    {
        if (!tutorialRunning)
        {
            return;
        }

        instance.DisableControls(false);

        if (step > 0)
        {
            EMOpenCloseMotion previousStepMotion = tutorialSteps[step - 1].GetComponent<EMOpenCloseMotion>();

            if (previousStepMotion != null)
            {
                EMMotionManager.Close(previousStepMotion.motionName);
            }
            else
            {
                tutorialSteps[step - 1].SetActive(false);
            }
        }

        if (step <= tutorialSteps.Count - 1)
        {
            EMOpenCloseMotion currentStepMotion = tutorialSteps[step].GetComponent<EMOpenCloseMotion>();

            if (currentStepMotion != null)
            {
                EMMotionManager.Close(currentStepMotion.motionName);
            }
            else
            {
                tutorialSteps[step].SetActive(false);
            }
        }

        tutorialArrow.SetActive(false);
        CancelInvoke("ShowSteps");
        Camera.main.GetComponent<CameraMovement>().target = null;
        Camera.main.transform.position = cameraStartPosition;
        Invoke("CheckDailyReward", 1);
        tutorialRunning = false;
    }

    public void DisableControls(bool disable)
    {
        if (disable)
        {
            throwButton.GetComponent<Button>().interactable = false;
            leftButton.GetComponent<Button>().interactable = false;
            rightButton.GetComponent<Button>().interactable = false;
            restartButton.interactable = false;
            highscoresButton.interactable = false;
            playerButton.interactable = false;
            shopButton.interactable = false;
        }
        else
        {
            throwButton.GetComponent<Button>().interactable = true;
            leftButton.GetComponent<Button>().interactable = true;
            rightButton.GetComponent<Button>().interactable = true;
            restartButton.interactable = true;
            highscoresButton.interactable = true;
            playerButton.interactable = true;
            shopButton.interactable = true;
        }
    }

    public void NextTutorialStep()
    {
        ShowSteps();
    }

    private void ShowSteps()
    {
        if (step == 2)
        {
            tutorialArrow.SetActive(false);
        }

        if (step > 0)
        {
            EMOpenCloseMotion previousStepMotion = tutorialSteps[step - 1].GetComponent<EMOpenCloseMotion>();

            if (previousStepMotion != null)
            {
                EMMotionManager.Close(previousStepMotion.motionName);
            }
            else
            {
                tutorialSteps[step - 1].SetActive(false);
            }
        }

        if (step > tutorialSteps.Count - 1)
        {
            StopTutorial();
        }
        else
        {
            if (!tutorialSteps[step].activeInHierarchy)
            {
                tutorialSteps[step].SetActive(true);
            }

            tutorialSteps[step].transform.SetAsLastSibling();

            EMOpenCloseMotion currentStepMotion = tutorialSteps[step].GetComponent<EMOpenCloseMotion>();

            if (currentStepMotion != null)
            {
                EMMotionManager.Open(currentStepMotion.motionName);
            }
            else
            {
                tutorialSteps[step].SetActive(true);
            }

            if (step == 3)
            {
                Camera.main.GetComponent<CameraMovement>().target = powerMark.transform;
            }
            if (step == 4)
            {
                Camera.main.GetComponent<CameraMovement>().target = throwMark.transform;
            }
        }

        step++;
    }

    public void OpenOfferWindow()
    {
        UnityEngine.Purchasing.ProductMetadata meta = Purchaser.instance.GetProductMetadata(Purchaser.productRemoveAds);

        if (meta != null)
        {
            removeAdsButtonText.text = meta.localizedPriceString;
        }

        WindowManager.instance.OpenIfNoOtherWindowOpenOtherwiseMoveToBottom("Offer", true, true, false);
    }

    public void CloseOfferWindow()
    {
        WindowManager.instance.CloseWindow("Offer");
    }

    public void UpdatePreviews()
    {
        currentJavelinIndex = SecurePlayerPrefs.GetInt("CurrentJavelin", 0);
        javelinPrefab = javelins[currentJavelinIndex];

        malePreviewScript.UpdatePreview();
        femalePreviewScript.UpdatePreview();
    }

    public void NextJavelin()
    {
        currentJavelinIndex ++;

        if (currentJavelinIndex > ownedJavelins.Count - 1)
        {
            currentJavelinIndex = 0;
        }

        SecurePlayerPrefs.SetInt("CurrentJavelin", currentJavelinIndex);
        SecurePlayerPrefs.Save();
        CreateJavelin();
    }

    public void PrevJavelin()
    {
        currentJavelinIndex--;

        if (currentJavelinIndex < 0)
        {
            currentJavelinIndex = ownedJavelins.Count - 1;
        }

        SecurePlayerPrefs.SetInt("CurrentJavelin", currentJavelinIndex);
        SecurePlayerPrefs.Save();
        CreateJavelin();
    }
}
