/*
 * Sets up the play scene from a settings table and runs its game-over scoring, pause and
 * scene-leaving buttons. Awake loads the InGameSetting table, copies its first row into
 * SpawnController, PlayerBehavior and the medal thresholds, and hands scene objects to the
 * GameManager singleton; Start then caches animators and shows the best score. At game over
 * GetMedalImage picks a medal from eatGoldCount and records it through MedalGetInit, which starts
 * ScoreDown to show the score panel. Pause freezes time and remembers the state to resume, and the
 * replay and menu buttons add eatGoldCount to GameManager.Instance.Gold, save, and load the next
 * scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class IngameManager : MonoBehaviour
{
    public Text goldCountUiText;
    public int eatGoldCount;
    public int totalGold;
    public Transform shakingCamera;
    public GameObject pauseObj;
    public GameObject GameScoreObj;

    private SpawnController spawnController;

    public Text eatGoldText;
    public Text eatGoldTextShadow;
    public Text scoreText;
    public Text bestScoreText;
    public Image MedalImage;
    public GameObject PauseButton;

    public Animator animatorshakingCamera { get; set; }

    private PlayerBehavior playerBehavior;
    private Animator gameScoreAnim { get; set; }
    private GetIngameDataList getIngameDataList;

    public Text GoldMedalGet;
    public Text SilverMedalGet;
    public Text CopperMedalGet;
    public Text IronMedalGet;
    public Text TotalFallen;
    public GameObject Tutorial;
    public GameObject freeHeartObj;
    public TextMesh numberScore;
    public TextMesh shadowScore;
    public GameObject mainMenu;

    /// <summary>
    /// Thresholds indexed from no medal (0) to gold (4). GetMedalImage scans from 4 down and takes
    /// the first one below the score, so the values must rise with the index for the best medal to
    /// win.
    /// </summary>
    public int[] medalcount = new int[5];
    
    public List<Sprite> MedalSprite = new List<Sprite>();
    public List<Sprite> FingerSprites = new List<Sprite>();
    /// <summary>
    /// State held just before the last pause, read by PauseGameButtonClick to decide what to
    /// resume.
    /// </summary>
    private GameStates LastState;

    void Awake()
    {
        spawnController = GameObject.Find("SpawnController").gameObject.GetComponent<SpawnController>();
        playerBehavior = GameObject.Find("Player").gameObject.GetComponent<PlayerBehavior>();
        getIngameDataList = new GetIngameDataList("InGameSetting");
        getIngameDataList.Load();
        
        // Only dataList[0] is read, so an empty table throws ArgumentOutOfRangeException here;
        // doing this in Awake lets the values reach the other components before any Start runs.
        spawnController.SkySpeed = getIngameDataList.dataList[0].SkySpeed;
        spawnController.CloudSpeed = getIngameDataList.dataList[0].CloudSpeed;
        spawnController.MountainSpeed = getIngameDataList.dataList[0].MountainSpeed;
        spawnController.GroundSpeed = getIngameDataList.dataList[0].GroundSpeed;
        spawnController.rateSpawnMin = getIngameDataList.dataList[0].SpawnDelay;
        spawnController.rateSpawnMax = getIngameDataList.dataList[0].RandomSpawnRange;
        spawnController.RandomTubeTopDownRangeMAX = getIngameDataList.dataList[0].RandomTopDownRangeMAX;
        spawnController.RandomTubeTopDownRangeMIN = getIngameDataList.dataList[0].RandomTopDownRangeMIN;
        spawnController.changeMountainCount = getIngameDataList.dataList[0].MountainLoop;
        medalcount[0] = getIngameDataList.dataList[0].NoMedal;
        medalcount[1] = getIngameDataList.dataList[0].IronMedal;
        medalcount[2] = getIngameDataList.dataList[0].copperMedal;
        medalcount[3] = getIngameDataList.dataList[0].SilverMedal;
        medalcount[4] = getIngameDataList.dataList[0].GoldMedal;
        playerBehavior.forceFly = getIngameDataList.dataList[0].JumpPower;
        playerBehavior.gravity = getIngameDataList.dataList[0].Gravity;

        playerBehavior.jumpAngle = getIngameDataList.dataList[0].JumpAngle;
        playerBehavior.downAngle = getIngameDataList.dataList[0].DownAngle;
        playerBehavior.invincibleTIme = getIngameDataList.dataList[0].invincibilityTime;
        playerBehavior.pochpAnimationSpeed = getIngameDataList.dataList[0].AnimationSpeed;

        // GameManager is made at run time, so the scene hands it its parts.
        GameManager.Instance.player = playerBehavior.transform;
        GameManager.Instance.tutorial = Tutorial;
        GameManager.Instance.numberScore = numberScore;
        GameManager.Instance.shadowScore = shadowScore;
        GameManager.Instance.mainMenu = mainMenu;
    }
    
    // Use this for initialization
    void Start()
    {
        
        GameManager.Instance.HeartEmptyInit();
        animatorshakingCamera = shakingCamera.GetComponent<Animator>();
        gameScoreAnim = GameScoreObj.GetComponent<Animator>();
        bestScoreText.text = GameManager.Instance.BestScore.ToString();
    }

    public void GetMedalImage()
    {
        // Stops at the first threshold strictly below eatGoldCount. With thresholds 0, 10, 20, 30,
        // 40 and a count of 25: 40 and 30 fail, and 20 picks index 2 (copper). A count equal to a
        // threshold does not reach that medal, and a count at or below medalcount[0] matches
        // nothing and falls through to MedalGetInit.
        for (int i = medalcount.Length - 1; i > -1; i--)
        {
            
            if (medalcount[i] < eatGoldCount)
            {
                
                CalculateMedalCounting(i);
                MedalImage.sprite = MedalSprite[i];

                // The texts and the best score use the count before the multiplier below; only the
                // gold added later by the replay or menu button sees the multiplied value.
                scoreText.text = eatGoldCount.ToString();
                eatGoldTextShadow.text = eatGoldCount.ToString();
                if (eatGoldCount > GameManager.Instance.BestScore)
                {
                    GameManager.Instance.BestScore = eatGoldCount;
                    bestScoreText.text = GameManager.Instance.BestScore.ToString();
                }
                Debug.Log(MedalImage.sprite.name + " : " + MedalImage.sprite.name.Substring(5, 2));
                // The multiplier is the number in characters 5 and 6 of the chosen sprite's name
                // minus 45. Characters reading 47 give 2 and double eatGoldCount, while any result
                // of 1 or less leaves it unchanged. A shorter name or non-digits there throws.
                int goldMultiplier = int.Parse(MedalImage.sprite.name.Substring(5, 2)) - 45;
                if (goldMultiplier > 1)
                {
                    eatGoldCount *= goldMultiplier;
                }
                // Returning skips the call after the loop; CalculateMedalCounting has already run
                // MedalGetInit, so each GetMedalImage call runs it exactly once.
                return;
            }
        }
        MedalGetInit();
    }

    public void CalculateMedalCounting(int idx)
    {
        // Index 0 and any index outside 0..4 add no medal count but still refresh the panel
        // through MedalGetInit.
        switch (idx)
        {
            case 4:
                GameManager.Instance.GoldMedalGetCountSave++;
                break;
            case 3:
                GameManager.Instance.SilverMedalGetCountSave++;
                break;
            case 2:
                GameManager.Instance.CopperMedalGetCountSave++;
                break;
            case 1:
                GameManager.Instance.IronMedalGetCountSave++;
                break;
            case 0:
                break;
            default:
                break;
        }
        MedalGetInit();
    }

    public void ReplayOkButtonClick()
    {
        GameManager.Instance.SetCurrentState(GameStates.READY);
        SoundController.playSound(soundGame.ButtonClick);
        GameManager.Instance.Gold += eatGoldCount;
        // Gold is added and saved before the scene loads, and handed over once: another button
        // pressed before the load finishes adds nothing.
        eatGoldCount = 0;
        GameManager.Instance.Save();
        Application.LoadLevelAsync("GameScene");
    }

    public void MainMenuButtonClick()
    {
        SoundController.playSound(soundGame.ButtonClick);
        GameManager.Instance.Gold += eatGoldCount;
        GameManager.Instance.Save();
        GameManager.Instance.SetCurrentState(GameStates.MAINMENU);
        Application.LoadLevel("MainMenu");
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape pauses only during INGAME. While paused the state is WAITGAME, so a second
            // press does nothing and LastState is not overwritten.
            if (GameManager.Instance.GetCurrentState() == GameStates.INGAME)
            {
                PauseButtonClick();
            }
        }
    }


    public void HeartResetButtonClick()
    {
        GameManager.Instance.HeartReset();
    }
    
    public void HeartPlusButtonClick()
    {
        GameManager.Instance.IncHeartFull();
    }
    
    public void HeartMinusButtonClick()
    {
        GameManager.Instance.DecHeartFull();
    }

    public void HeartEmptyButtonClick()
    {
        GameManager.Instance.EmptyHeartInc();
    }

    public void PauseButtonClick()
    {
        SoundController.playSound(soundGame.ButtonClick);
        // A timeScale of 0 halts scaled time, including physics and WaitForSeconds, until a resume
        // or menu button sets it back to 1.
        Time.timeScale = 0;
        pauseObj.SetActive(true);
        // The state is captured before switching to WAITGAME; reversing the two lines would make
        // LastState always WAITGAME.
        LastState = GameManager.Instance.GetCurrentState();
        GameManager.Instance.SetCurrentState(GameStates.WAITGAME);
    }

    public void PauseGameButtonClick()
    {
        SoundController.playSound(soundGame.ButtonClick);
        Time.timeScale = 1;
        pauseObj.SetActive(false);
        // Only READY is restored as it was; any other remembered state resumes as INGAME.
        switch (LastState)
        {
            case GameStates.READY :
                GameManager.Instance.SetCurrentState(GameStates.READY);
                break;
            default:
                GameManager.Instance.SetCurrentState(GameStates.INGAME);
                break;
        }
    }

    public void PauseMainMenuButtonClick()
    {
        SoundController.playSound(soundGame.ButtonClick);
        // Time.timeScale is global and survives scene loads, so it is reset before leaving.
        Time.timeScale = 1;
        GameManager.Instance.Save();
        GameManager.Instance.SetCurrentState(GameStates.MAINMENU);
        Application.LoadLevel("MainMenu");
    }

    public void MedalGetInit()
    {
        GoldMedalGet.text = GameManager.Instance.GoldMedalGetCountSave.ToString();
        SilverMedalGet.text = GameManager.Instance.SilverMedalGetCountSave.ToString();
        CopperMedalGet.text = GameManager.Instance.CopperMedalGetCountSave.ToString();
        IronMedalGet.text = GameManager.Instance.IronMedalGetCountSave.ToString();
        GameManager.Instance.TotalDeath++;
        TotalFallen.text = GameManager.Instance.TotalDeath.ToString();
        StartCoroutine(ScoreDown());
    }

    IEnumerator ScoreDown()
    {
        
        GameScoreObj.SetActive(true);
        // The free-heart button is shown only when Load_adsense returns true.
        if (GameManager.Instance.Load_adsense())
        {
            freeHeartObj.SetActive(true);
        }
        else
        {
            freeHeartObj.SetActive(false);
        }
		// WaitForSeconds counts scaled time, so if the game is paused here the GameOver sound and
		// animation wait for a resume.
		yield return new WaitForSeconds(1f);
        SoundController.playSound(soundGame.GameOver);
        System.GC.Collect();
        gameScoreAnim.SetTrigger("GameOver");
    }

    public void FreeHeartClick()
    {
        GameManager.Instance.Call_adsense(true);
    }

   
}
