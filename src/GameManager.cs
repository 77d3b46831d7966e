/*
 * Keeps one persistent manager that reads the settings CSV, builds item and stage sprite sets,
 * tracks hearts that refill with wall-clock time, saves progress in PlayerPrefs and sets up
 * interstitial ads. Awake loads settings and sprites before restoring the save. Hearts are counted
 * in seconds: HeartTime is the total at lastTime, Update adds the seconds since then to get
 * CurrentHeartTime, and HeartUpdate caps that total and draws it into heartList. Save folds
 * elapsed time into HeartTime and moves lastTime to now, which keeps the stored pair consistent.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnionAssets.FLE;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Groups one stage's sprites: five named slots plus eight background layers, filled from a
/// 13-sprite slice that PreLoad takes in order.
/// </summary>
[System.Serializable]
public class StageBg
{
    public Sprite Thumbnail;
    public Sprite Tube00;
    public Sprite Tube01;
    public Sprite Sky;
    public Sprite Ground;
    public List<Sprite> Background = new List<Sprite>();

    /// <summary>
    /// Needs at least 13 sprites. Indices 0 to 4 fill the named slots in order and 5 to 12 become
    /// Background. A shorter list throws, and entries from index 13 on are ignored.
    /// </summary>
    public StageBg(List<Sprite> sprites)
    {
        Thumbnail = sprites[0];
        Tube00 = sprites[1];
        Tube01 = sprites[2];
        Sky = sprites[3];
        Ground = sprites[4];
        for (int i = 5; i < 13; i++)
        {
            Background.Add(sprites[i]);
        }
    }

    /// <summary>
    /// Leaves every sprite null and Background empty.
    /// </summary>
    public StageBg()
    {
    }
}

/// <summary>
/// 게임의 시작, 종료, 초기화, 보관
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Ad unit and leaderboard identifiers, passed on unchanged by AdInit and GetRankingID.
    /// </summary>
    const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
    const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
    
    #region 컨텐츠 등록
    /// <summary>
    /// Ads game id and billing key, exposed only through GetUnityADid and GetBuillingID.
    /// </summary>
    const string UnityAdId = "YOUR_UNITY_ADS_GAME_ID";
    const string BuillingID = "YOUR_BILLING_PUBLIC_KEY";
    #endregion
    
    // 광고가 일시정지 될 경우
    bool isPause;

    // 마지막 시간
    public DateTime lastTime;

    // 현재 시간
    private DateTime curTime;

    // 포즈불린 적용한시간
    private DateTime startTime;

    // 현재 절대 시간 백그라운드에 있어도 체크되야함
    public static DateTime absTime;

    /// <summary>
    /// Reset to zero by AbsTimeInit together with absTime.
    /// </summary>
    private float sec;

    // 전체 하트 시간
    public int HeartTime;

    //현재 하트
    public int CurrentHeartTime;

    // 골드
    public int Gold;

    // 최고점수
    public int BestScore;

    // 플에이어 참조
    [HideInInspector]
    public Transform player;

    // 위치 초기화
    private Vector3 startPositionPlayer;

    // 점수 텍스트
    public TextMesh numberScore;
    // 점수 그림자
    public TextMesh shadowScore;

    // 리스타트 시간
    public float timeToRestart;

    //리스타트 현재 시간
    private float currentTimeToRestart;

    // 점수
    private int score;

    // 메인메뉴
    public GameObject mainMenu;

    // 튜토리얼 메뉴
    public GameObject tutorial;

    // 하트 empty 초기화
    public int HeartEmpty = 1;
    // 하트가 채워질때 필요한 시간
    public int HeartIncTime = 3600;

    // 하트 리스트
    public List<Heart> heartList = new List<Heart>();

    // 현재 Current Poch Name
    public string currentPochName = "Poch";

    // 현재 스테이지
    public int CurrentStage = 0;

    // 스테이지 배경리스트
    public List <StageBg> stageBgList = new List<StageBg>();

    // 아이템 리스트
    public List<Poch> pochList = new List<Poch>();

    // 스테이지 활성 리스트
    public List<bool> StageList = new List<bool>();

    // 현재 장착 아이템
    public int currentItemEqup;

    /// <summary>
    /// banner1 holds the latest standard banner and banner2 the latest smart banner. Each create
    /// helper replaces the reference, so the Hide, Show, Refresh and Destroy helpers act only on
    /// the newest banner and need one to be created first.
    /// </summary>
    private GoogleMobileAdBanner banner1;
    private GoogleMobileAdBanner banner2;
    /// <summary>
    /// Set by the loaded callback and cleared by the opened callback, both registered in AdInit.
    /// CallGameOver requests a new interstitial while this is false.
    /// </summary>
    private bool IsInterstisialsAdReady = false;

    // 싱글턴
    private static GameManager instance = null;

    // 광고 출력 갯수
    private int AdCount = 0;

    // 이 횟수를 넘게 플레이하면 광고 호출
    public int showAdCount = 5;

    // 야히오 순위표에서 랭킹 Id
    public string GetRankingID() { return LEADERBOARD_ID; }
    
    // Unity 광고  id
    public string GetUnityADid() { return UnityAdId; }

    // 구매 ID
    public string GetBuillingID() { return BuillingID; }


    // 싱글턴 프로퍼티
    public static GameManager Instance
    {
        // Searches the loaded scenes for a GameManager on every access. When none is found, it
        // creates a GameObject named GameManager and adds the component, whose Awake then runs the
        // full setup.
        get
        {
            instance = FindObjectOfType(typeof(GameManager)) as GameManager;

            if (instance == null)
            {
                GameObject container = new GameObject();
                container.name = "GameManager";
                instance = container.AddComponent(typeof(GameManager)) as GameManager;
                Debug.Log("게임 매니저 생성");
            }
            return instance;
        }
    }

    // 현재 게임의 상태
    private GameStates currentState = GameStates.MAINMENU;

    // 하트 전체 죽은횟수
    public int TotalDeath;


    /// <summary>
    /// GM_Serialize Text
    /// </summary>
    string GM_LastTimeYear = "LastTimeYear";
    /// <summary>
    /// PlayerPrefs keys read by Load and written by Save. Renaming one leaves data stored under the
    /// old key unread. Stage flags use GM_Stage followed by the stage index, for example GM_Stage0.
    /// </summary>
    string GM_LastTimeMonth = "LastTimeMonth";
    string GM_LastTimeDay = "LastTimeDay";
    string GM_LastTimeHour = "LastTimeHour";
    string GM_LastTimeMinute = "LastTimeMinute";
    string GM_LastTimeSecond = "LastTimeSecond";

    string GM_HeartTime = "GM_HeartTime";
    string GM_HeartEmpty = "GM_HeartEmpty";
    string GM_Gold = "GM_Gold";
    string GM_BestScore = "GM_BestScore";
    string GM_CurrentPochString = "GM_CurrentPochString";
    string GM_Stage = "GM_Stage";

    string GM_IronMedalGetCountSave = "IronMedalGetCountSave";
    string GM_CopperMedalGetCountSave = "CopperMedalGetCountSave";
    string GM_SilverMedalGetCountSave = "SilverMedalGetCountSave";
    string GM_GoldMedalGetCountSave = "GoldMedalGetCountSave";

    string GM_TotalFallenCountSave = "GM_TotalFallenCountSave";
    string GM_IsSoundPlay = "GM_IsSoundPlay";
    
    /// <summary>
    /// Medal counters are saved and restored as a group, and Load reads them only when the iron key
    /// exists.
    /// </summary>
    public int IronMedalGetCountSave = 0;
    public int CopperMedalGetCountSave = 0;
    public int SilverMedalGetCountSave = 0;
    public int GoldMedalGetCountSave = 0;
    private GetGameSettingDataList gameSettingData;

    /// <summary>
    /// Filled in Awake from the first settings row, with one cost for each CSV field after the
    /// first two.
    /// </summary>
    public List<int> stageCost = new List<int>();
    public bool isSoundPlay = true;

    public GameStates GetCurrentState()
    {
        return currentState;
    }
    public void SetCurrentState(GameStates state)
    {
        currentState = state;
    }

    
    void Awake()
    {
        // A scene's own manager gives way to the one already kept.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Only the first settings row is read. A missing row or a non-numeric value throws here,
        // before the rest of setup runs.
        gameSettingData = new GetGameSettingDataList("GameSetting");

        gameSettingData.Load();
        // These replace the field defaults: the heart refill interval in seconds and the number of
        // game overs allowed before an ad is shown.
        HeartIncTime = int.Parse(gameSettingData.dataList[0].HeartTime);
        showAdCount = int.Parse(gameSettingData.dataList[0].AdTime);

        for (int i = 0; i < gameSettingData.dataList[0].stageCost.Count;i++)
        {
            stageCost.Add(gameSettingData.dataList[0].stageCost[i]);
        }
        
        // 게임 오브젝트 삭제안함.
        DontDestroyOnLoad(gameObject);
        
        // 싱글턴 인스턴스 생성 확인
        instance = this;

        // PreLoad must come before Load, because Load only restores stage flags for the indices
        // that PreLoad created.
        PreLoad();

        isPause = true;
        startTime = DateTime.Now;
        // The wall-clock base must be set before Load, which measures the saved lastTime against
        // absTime.
        AbsTimeInit();
        
        Load();

        // 프레임 상한선 60
        Application.targetFrameRate = 60;

        // 광고 API
        if (Advertisement.isSupported)
        {
            // Ads are initialized only where the platform supports them; otherwise the method just
            // logs.
            Advertisement.allowPrecache = true;
            Advertisement.Initialize(GetUnityADid(), false);
        }
        else
        {
            Debug.Log("Platform not supported");
        }

    }
    
    /// <summary>
    /// Only logs. Calling it through Instance is what makes the manager be found or created.
    /// </summary>
    public void InitGameManager()
    {
        Debug.Log("InitGameManager");
    }
    
    /// <summary>
    /// Appends each element of obj that is a Sprite to the list, in order, and skips other types.
    /// The list is not cleared first.
    /// </summary>
    public void LoadSprite(object[] obj, List<Sprite> sprite)
    {
        
        for (int i = 0; i < obj.Length; i ++)
        {
            if (obj[i] is Sprite)
            {
                sprite.Add(obj[i] as Sprite);
            }
        }
    }

    /// <summary>
    /// Loads every sprite under the Stage and Poch resource folders and slices each set into
    /// fixed-size groups, in the order LoadAll returns them.
    /// </summary>
    void PreLoad()
    {
        Sprite[] stageSprites = Resources.LoadAll<Sprite>("Stage");
        // 아이템 로드
        Sprite[] itemSprites = Resources.LoadAll<Sprite>("Poch");

        // Each item uses six consecutive sprites. With 20 item sprites, 20/6 gives three items and
        // the last two sprites are ignored.
        for (int i = 0; i < itemSprites.Length/6; i++)
        {
            List<Sprite> sprite = new List<Sprite>();
            for (int j = 0; j < 6; j++)
            {
                sprite.Add(itemSprites[i * 6 + j]);
            }
            // The item name is the first sprite's name without its last two characters, so a
            // sprite named Abc_0 gives Abc. Sprites 4 and 5 are also passed as separate arguments.
            Poch poch = new Poch(sprite[0].name.Substring(0,sprite[0].name.Length-2),sprite, sprite[4], sprite[5]);

            // After construction, the last two entries are dropped from this list, which leaves
            // the first four sprites.
            sprite.RemoveAt(sprite.Count - 1);
            sprite.RemoveAt(sprite.Count - 1);

            pochList.Add(poch);
        }

        // 배경 로드
        int cnt = 5 + 4 + 2 + 2;
        // Each stage uses 13 sprites, matching what StageBg reads. For example, 30 stage sprites
        // yield two stages and four leftover sprites.
        for (int i = 0; i < stageSprites.Length/cnt; i++)
        {
            List<Sprite> sprite = new List<Sprite>();

            for (int j = 0; j < cnt; j++)
            {
                sprite.Add(stageSprites[i * cnt + j]);
            }

            stageBgList.Add(new StageBg(sprite));
        }
        // Creates one unlock flag per stage, all locked except the first. With fewer than 13 stage
        // sprites the list stays empty and StageList[0] throws.
        for (int i = 0; i < stageBgList.Count; i++)
        {
            StageList.Add(false);
        }
        // 첫번째 스테이지 활성화
        StageList[0] = true;


        
    }

    /// <summary>
    /// Start runs once for this persistent object, so the state comes only from the scene loaded
    /// when the object first starts. A scene not named here keeps MAINMENU.
    /// </summary>
    void Start()
    {
        // 게임의 상태 체크
        if (Application.loadedLevelName == "MainMenu")
        {
            currentState = GameStates.MAINMENU;
        }
        else if (Application.loadedLevelName == "GameScene")
        {
            currentState = GameStates.READY;
        }
        else if (Application.loadedLevelName == "ShopMenu")
        {
            currentState = GameStates.MAINMENU;
        }
        // Ad setup runs here, after Awake. Load_adsense repeats it if the controller reports that
        // it is not initialized.
        AdInit();
    }

    // 게임 스테이트를 INGAME으로 바꾸고 초기화
    public void StartGame()
    {
        // Requires the score meshes and the tutorial object to be assigned. The score restarts at
        // zero for each game.
        currentState = GameStates.INGAME;
        numberScore.renderer.enabled = true;
        shadowScore.renderer.enabled = true;
        score = 0;
        tutorial.SetActive(false);
    }

    // 절대시간 기록
    private void AbsTimeInit()
    {
        // absTime is static, so it is shared across instances; Load reads it as the current time.
        absTime = DateTime.Now;
        sec = 0f;
    }

    public void InitAbsTime()
    {
        // Only logs; the wall-clock base is set by AbsTimeInit.
        Debug.Log("InitAbsTime");
    }
    
    // 하트EmptyHeart 초기화
    public void HeartEmptyInit()
    {
        // Rebuilds the heart list from the children Heart0 to Heart2 of the object tagged GAMEUI,
        // so that UI must be in the current scene. A missing tag or child throws.
        heartList.Clear();
        
        for (int i = 0; i < 3; i++)
        {
            heartList.Add(GameObject.FindWithTag("GAMEUI").gameObject.transform.FindChild("Heart" + i.ToString()).gameObject.GetComponent<Heart>());
            heartList[i].idx = i;
            heartList[i].gameObject.SetActive(false);
        }

        // Empties the fill of each owned slot. A HeartEmpty above 3 would index past the three
        // hearts and throw.
        for (int i = 0; i < HeartEmpty; i++)
        {
            heartList[i].heartFill.fillAmount = 0;
        }

        // Shows as many slots as HeartEmpty; for example, 2 shows Heart0 and Heart1. Any value
        // outside 1 to 3 leaves all three hidden.
        switch (HeartEmpty)
        {
            case 1:
                heartList[0].gameObject.SetActive(true);
                heartList[1].gameObject.SetActive(false);
                heartList[2].gameObject.SetActive(false);
                break;
            case 2:
                heartList[0].gameObject.SetActive(true);
                heartList[1].gameObject.SetActive(true);
                heartList[2].gameObject.SetActive(false);
                break;
            case 3:
                heartList[0].gameObject.SetActive(true);
                heartList[1].gameObject.SetActive(true);
                heartList[2].gameObject.SetActive(true);
                break;
            default:
                break;
        }
        HeartUpdate();
    }

    // 하트  업데이트
    public void HeartUpdate()
    {
        // A negative stored time, as happens after IngameDecHeartFull with less than one heart, is
        // reset to zero and saved at once.
        if (HeartTime < 0)
        {
            CurrentHeartTime = 0;
            lastTime = DateTime.Now;
            HeartTime = CurrentHeartTime;
            Save();
        }
        // Caps the total at one interval per owned slot; for example, 2 slots at 3600 seconds cap
        // at 7200. lastTime is moved to now so the surplus is not counted again on the next frame.
        if (CurrentHeartTime > HeartEmpty * HeartIncTime)
        {
            CurrentHeartTime = HeartEmpty * HeartIncTime;
            lastTime = DateTime.Now;
            HeartTime = CurrentHeartTime;
        }
        

        // num is the number of full hearts and remain is the fraction of the next one. With 3600
        // seconds per heart, 5400 seconds gives num 1 and remain 0.5, so heart 0 is full and red
        // and heart 1 is half filled in green.
        int num = CurrentHeartTime / HeartIncTime;
        float remain = ((float)CurrentHeartTime % HeartIncTime) / HeartIncTime;


        // A value above 3 matches no case and leaves the fills unchanged.
        switch (num)
        {
            case 0:
                heartList[0].heartFill.fillAmount = remain;
                heartList[0].heartFill.color = Color.green;
                heartList[1].heartFill.fillAmount = 0;
                heartList[1].heartFill.color = Color.green;
                heartList[2].heartFill.fillAmount = 0;
                heartList[2].heartFill.color = Color.green;
                break;
            case 1:
                heartList[0].heartFill.fillAmount = 1;
                heartList[0].heartFill.color = Color.red;
                heartList[1].heartFill.fillAmount = remain;
                heartList[1].heartFill.color = Color.green;
                heartList[2].heartFill.fillAmount = 0;
                heartList[2].heartFill.color = Color.green;
                break;
            case 2:
                heartList[0].heartFill.fillAmount = 1;
                heartList[0].heartFill.color = Color.red;
                heartList[1].heartFill.fillAmount = 1;
                heartList[1].heartFill.color = Color.red;
                heartList[2].heartFill.fillAmount = remain;
                heartList[2].heartFill.color = Color.green;
                break;
            case 3:
                heartList[0].heartFill.fillAmount = 1;
                heartList[0].heartFill.color = Color.red;
                heartList[1].heartFill.fillAmount = 1;
                heartList[1].heartFill.color = Color.red;
                heartList[2].heartFill.fillAmount = 1;
                heartList[2].heartFill.color = Color.red;
                break;
        }
    }

    // 하트 시간 증가 연출
    public void IncHeartFull()
    {
        // Works only below the cap: it rebases HeartTime to the current total and adds one
        // interval. HeartUpdate still sees the old CurrentHeartTime, so the capping waits for
        // Update. For example, one slot at 3000 seconds is saved as 6600, then capped to 3600 on
        // the next frame.
        if (CurrentHeartTime < HeartEmpty * HeartIncTime)
        {
            HeartTime = CurrentHeartTime;
            lastTime = DateTime.Now;
            HeartTime += HeartIncTime;
        }
        HeartUpdate();
        Save();
    }

    // 하트 시간 감소 연출
    public void DecHeartFull()
    {
        // Takes a heart only when more than one interval is stored, so the total stays above zero.
        // Exactly 3600 with a 3600 interval is left untouched.
        if (CurrentHeartTime > HeartIncTime)
        {
            HeartTime = CurrentHeartTime;
            lastTime = DateTime.Now;
            HeartTime -= HeartIncTime;
        }
        HeartUpdate();
        Save();
    }

    // 인게임시 하트 감소
    public void IngameDecHeartFull()
    {
        // Subtracts without any check; a result below zero is caught by HeartUpdate, which resets
        // to zero and saves. For example, 1000 seconds becomes -2600 and then 0. Apart from that
        // case, nothing is saved here.
        HeartTime = CurrentHeartTime;
        lastTime = DateTime.Now;
        HeartTime -= HeartIncTime;
        HeartUpdate();
    }


    // 하프 증가
    public void EmptyHeartInc()
    {
        // Clamped to three, the number of heart objects that HeartEmptyInit looks up.
        HeartEmpty++;
        if (HeartEmpty >= 4)
            HeartEmpty = 3;

        HeartEmptyInit();
        Save();
    }

    // 하트
    public int GetHeartFull()
    {
        // Counts whole hearts only; for example, 7000 seconds at 3600 per heart gives 1.
        return CurrentHeartTime / HeartIncTime;
    }

    // 하프 초기화
    public void HeartReset()
    {
        // Goes back to one empty slot and zero time, and saves at once.
        HeartTime = 0;
        CurrentHeartTime = 0;
        lastTime = DateTime.Now;
        HeartEmpty = 1;
        HeartEmptyInit();
        Save();
    }



    // 어플 상태 관리
    void OnApplicationPause(bool isPause)
    {
        // Progress is saved when the app goes to the background.
        if (isPause)
        {
            Save();
            isPause = true;
        }
        else
        {
            isPause = false;
        }
    }
    // 닫을때 세이브
    void OnDestroy()
    {
        // A manager that gave way has loaded nothing, so it must not overwrite the save.
        if (instance == this)
            Save();
    }
    

    // 게임오버
    public void CallGameOver()
    {
        currentState = GameStates.GAMEOVER;


        // Counts game overs and preloads an interstitial if none is ready. Once the count passes
        // showAdCount (for example, at the sixth game over with 5), the count resets and an ad is
        // shown with no heart reward.
        AdCount++;
        if (!IsInterstisialsAdReady)
        {
            LoadInterstitialAd();
        }

        if (AdCount > showAdCount)
        {
            AdCount = 0;
            Call_adsense(false);
        }
    }

    public bool Load_adsense()
    {
        // Initializes the ad controller if needed and requests an interstitial. It returns whether
        // the controller is initialized, not whether an ad has loaded.
        if (!InitInterstitialAd())
        {
            Instance.AdInit();
        }
        LoadInterstitialAd();
        if (InitInterstitialAd())
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void Call_adsense(bool IsHeart)
    {
        // An ad is shown only once the controller is initialized; otherwise an Android dialog
        // appears instead.
        if (InitInterstitialAd())
        {
            StartCoroutine(ShowADTimeAfter(IsHeart));            
        }
        else
        {
            AndroidMessage.Create("we're sorry ...", "Not surppoted");
        }

    }

    /// <summary>
    /// Shows the interstitial. For a heart reward, it waits one second and then grants a heart
    /// through IncHeartFull, which also saves.
    /// </summary>
    IEnumerator ShowADTimeAfter(bool IsHeart)
    {

        ShowInterstitialAd();
        if (IsHeart)
        {
            yield return new WaitForSeconds(1f);
            IncHeartFull();
        }
    }

    // 대기상태로의 전환
   public void CallWaitGame()
    {
        // Needs mainMenu, tutorial and player to be assigned. Nothing here assigns player, so it
        // must be set before this runs.
        currentState = GameStates.WAITGAME;
        mainMenu.SetActive(false);
        tutorial.SetActive(true);
        player.gameObject.SetActive(true);
    }

    // 메인메뉴로 전환
    public void CallMenu()
    {
        currentState = GameStates.MAINMENU;
        mainMenu.SetActive(true);
        tutorial.SetActive(false);
        player.gameObject.SetActive(false);
    }

    // 게임 리셋
    public void ResetGame()
    {
        // Requires a PlayerBehavior component on player.
        player.position = startPositionPlayer;

        player.GetComponent<PlayerBehavior>().RestartRotation();
    }

    // 게임 점수
    public void AddScore()
    {
        score++;
        numberScore.text = score.ToString();
        shadowScore.text = score.ToString();
        SoundController.playSound(soundGame.GoldPoint);
    }

    void Update()
    {
        // Recomputes the heart total every frame from wall-clock time, so hearts also refill while
        // the app is closed. For example, HeartTime 1000 with lastTime 600 seconds ago gives 1600.
        // HeartUpdate indexes heartList, so HeartEmptyInit must have filled it first.
        System.TimeSpan t = DateTime.Now.Subtract(lastTime);
        float elap = (float)t.TotalSeconds;

        CurrentHeartTime = HeartTime + (int)elap;
        
        HeartUpdate();
    }

    // 플레이어 프리팹 데이터 저장
    public void Save()
    {
        // Folds the elapsed seconds into HeartTime and moves lastTime to now before writing. The
        // saved pair then gives the same total when Update resumes counting from lastTime.
        System.TimeSpan t = DateTime.Now.Subtract(lastTime);
        float elap = (float)t.TotalSeconds;
        
        CurrentHeartTime = HeartTime + (int)elap;

        lastTime = DateTime.Now;
        HeartTime = CurrentHeartTime;

        // lastTime is stored as six integers, so fractions of a second are dropped.
        PlayerPrefs.SetInt(GM_LastTimeYear, lastTime.Year);
        PlayerPrefs.SetInt(GM_LastTimeMonth, lastTime.Month);
        PlayerPrefs.SetInt(GM_LastTimeDay, lastTime.Day);
        PlayerPrefs.SetInt(GM_LastTimeHour, lastTime.Hour);
        PlayerPrefs.SetInt(GM_LastTimeMinute, lastTime.Minute);
        PlayerPrefs.SetInt(GM_LastTimeSecond, lastTime.Second);

        PlayerPrefs.SetInt(GM_HeartTime, HeartTime);
        PlayerPrefs.SetInt(GM_HeartEmpty, HeartEmpty);
        PlayerPrefs.SetInt(GM_Gold, Gold);
        PlayerPrefs.SetInt(GM_BestScore, BestScore);
        PlayerPrefs.SetString(GM_CurrentPochString, currentPochName);

        for (int i = 0; i < StageList.Count; i++)
        {
            // Flags are written as True or False strings, which Load reads back with bool.Parse.
            PlayerPrefs.SetString(GM_Stage + i, StageList[i].ToString());
        }


        PlayerPrefs.SetInt(GM_GoldMedalGetCountSave, GoldMedalGetCountSave);
        PlayerPrefs.SetInt(GM_SilverMedalGetCountSave, SilverMedalGetCountSave);
        PlayerPrefs.SetInt(GM_CopperMedalGetCountSave, CopperMedalGetCountSave);
        PlayerPrefs.SetInt(GM_IronMedalGetCountSave, IronMedalGetCountSave);
        PlayerPrefs.SetInt(GM_TotalFallenCountSave,TotalDeath);

        PlayerPrefs.SetString(GM_IsSoundPlay, isSoundPlay.ToString());

    }

    public void Load()
    {
        // Everything in this block depends only on the year key existing. A missing companion
        // integer key reads as 0.
        if (PlayerPrefs.HasKey(GM_LastTimeYear))
        {
            int y   = PlayerPrefs.GetInt(GM_LastTimeYear);
            int mon = PlayerPrefs.GetInt(GM_LastTimeMonth);
            int d   = PlayerPrefs.GetInt(GM_LastTimeDay);
            int h   = PlayerPrefs.GetInt(GM_LastTimeHour);
            int min = PlayerPrefs.GetInt(GM_LastTimeMinute);
            int sec = PlayerPrefs.GetInt(GM_LastTimeSecond);

            HeartTime               = PlayerPrefs.GetInt(GM_HeartTime);
            HeartEmpty              = PlayerPrefs.GetInt(GM_HeartEmpty);
            Gold                    = PlayerPrefs.GetInt(GM_Gold);
            BestScore               = PlayerPrefs.GetInt(GM_BestScore);
            currentPochName         = PlayerPrefs.GetString(GM_CurrentPochString);


            // Restoring lastTime lets Update count the time spent closed; elap is computed only
            // for the log.
            lastTime = new DateTime(y, mon, d, h, min, sec);
            curTime = absTime;
            System.TimeSpan t = curTime.Subtract(lastTime);
            float elap = (float)t.TotalSeconds;

            Debug.Log("지난시간 " + elap);
        }
        // Keeps at least one heart slot, whatever value was saved.
        if(HeartEmpty < 1)
        {
            HeartEmpty = 1;
        }

        // Only indices that PreLoad created are restored; saved flags for any other stages are
        // ignored.
        for(int i = 0; i < StageList.Count; i++)
        {
            if (PlayerPrefs.HasKey(GM_Stage + i))
            {
                StageList[i] = bool.Parse(PlayerPrefs.GetString(GM_Stage + i));
            }
        }

        if (PlayerPrefs.HasKey(GM_IronMedalGetCountSave))
        {
            IronMedalGetCountSave = PlayerPrefs.GetInt(GM_IronMedalGetCountSave);
            CopperMedalGetCountSave = PlayerPrefs.GetInt(GM_CopperMedalGetCountSave);
            SilverMedalGetCountSave = PlayerPrefs.GetInt(GM_SilverMedalGetCountSave);
            GoldMedalGetCountSave = PlayerPrefs.GetInt(GM_GoldMedalGetCountSave);
        }


        if (PlayerPrefs.HasKey(GM_TotalFallenCountSave))
        {
            TotalDeath = PlayerPrefs.GetInt(GM_TotalFallenCountSave);
            // A negative saved death count is raised to zero.
            if (TotalDeath < 0)
                TotalDeath = 0;
        }

         if (PlayerPrefs.HasKey(GM_IsSoundPlay))
        {
            isSoundPlay = bool.Parse(PlayerPrefs.GetString(GM_IsSoundPlay));
        }

    }

    // 광고 연출 함수 초기화
    private void AdInit()
    {
		// Sets the banner and interstitial ids, targeting and test devices on the AdMob
		// controller. It then registers the loaded and opened callbacks that track
		// IsInterstisialsAdReady, and the handler for in-app purchase requests.
		SA_Singleton<AndroidAdMobController>.instance.Init(MY_BANNERS_AD_UNIT_ID);
        SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);

        // single request
        SA_Singleton<AndroidAdMobController>.instance.SetGender(GoogleGenger.Male);
        SA_Singleton<AndroidAdMobController>.instance.AddKeyword("game");
        SA_Singleton<AndroidAdMobController>.instance.SetBirthday(1985, AndroidMonth.MARCH, 32);
        SA_Singleton<AndroidAdMobController>.instance.TagForChildDirectedTreatment(false);

        // add test devices Find hash or your device id in android logCat
        // Search for: To get test ads on this device, call adRequest.addTestDevice
        SA_Singleton<AndroidAdMobController>.instance.AddTestDevice("YOUR_TEST_DEVICE_ID_1");
        SA_Singleton<AndroidAdMobController>.instance.AddTestDevice("YOUR_TEST_DEVICE_ID_2");
        SA_Singleton<AndroidAdMobController>.instance.AddTestDevice("YOUR_TEST_DEVICE_ID_3");
        SA_Singleton<AndroidAdMobController>.instance.AddTestDevice("YOUR_TEST_DEVICE_ID_4");


        SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
        SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);


        SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_ad_purchase_request", new DataEventHandlerFunction(OnInAppRequest));
    }
    // 광고 초기 상태

    public bool InitInterstitialAd()
    {
        // This is the ready check used by Load_adsense and Call_adsense.
        return SA_Singleton<AndroidAdMobController>.instance.IsInited;
    }

    // 광고 시작
    public void StartInterstitialAd()
    {
        SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
    }

    // 광고 불러오기
    public void LoadInterstitialAd()
    {
        SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
    }

    // 광고 쇼
    public void ShowInterstitialAd()
    {
        SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
    }

    private void CreateBannerCustomPos()
    {
        // Each banner creator overwrites banner1, so an earlier banner can no longer be reached
        // from this class.
        banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(300, 100, GADBannerSize.BANNER);
    }

    private void CreateBannerUpperLeft()
    {
        banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.UpperLeft, GADBannerSize.BANNER);
    }

    private void CreateBannerUpperCneter()
    {
        banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
    }

    private void CreateBannerBottomLeft()
    {
        banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerLeft, GADBannerSize.BANNER);
    }

    private void CreateBannerBottomCenter()
    {
        banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
    }
    private void CreateBannerBottomRight()
    {
        banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerRight, GADBannerSize.BANNER);
    }

    private void B1Hide()
    {
        banner1.Hide();
    }

    private void B1Show()
    {
        banner1.Show();
    }

    private void B1Refresh()
    {
        banner1.Refresh();
    }

    private void B1Destrouy()
    {
        // Destroys the banner by id and clears the reference, so a banner must be created again
        // before the B1 helpers are used.
        SA_Singleton<AndroidAdMobController>.instance.DestroyBanner(banner1.id);
        banner1 = null;
    }

    private void SmartTOP()
    {
        banner2 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
    }

    private void SmartBottom()
    {
        banner2 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);

    }

    private void B2Hide()
    {
        banner2.Hide();
    }

    private void B2Show()
    {
        banner2.Show();
    }

    private void B2Refresh()
    {
        banner2.Refresh();
    }

    private void B2Destrouy()
    {
        // Same as B1Destrouy, for the smart banner held in banner2.
        SA_Singleton<AndroidAdMobController>.instance.DestroyBanner(banner2.id);
        banner2 = null;
    }

    private void ChnagePostToMiddle()
    {
        banner1.SetBannerPosition(TextAnchor.MiddleCenter);
    }

    private void ChangePostRandom()
    {

    }

    private void OnInterstisialsLoaded()
    {
        IsInterstisialsAdReady =true;
    }

    private void OnInterstisialsOpen()
    {
        IsInterstisialsAdReady = false;
    }

    private void OnInAppRequest(CEvent e)
    {
		// Every purchase request is reported as resolved successfully.
		SA_Singleton<AndroidAdMobController>.instance.RecordInAppResolution(GADInAppResolution.RESOLUTION_SUCCESS);
    }
}
