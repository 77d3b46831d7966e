/*
 * Drives the game scene through the host's text commands, such as tap, frames, click, load, escape
 * and background, then checks what the scene objects, GameManager and PlayerPrefs show. Each test
 * begins on a freshly started program with its own save file. The stub clock makes every frame
 * last 1/60 s, so "frames 60" is one second of game time. The GameOver helper ends a round with a
 * chosen gold count, and Fills turns the heart row into text for comparison.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    static SpawnController Spawn { get { return Get<SpawnController>("SpawnController"); } }
    static IngameManager Ingame { get { return Get<IngameManager>("IngameManager"); } }
    static Transform Player { get { return Obj("Player").transform; } }

    /// <summary>With no heart left, a round that falls to the ground with that much gold.</summary>
    static void GameOver(int gold)
    {
        // The reset leaves one heart slot with no full heart, so the first fall ends the round.
        Run("click IngameManager HeartResetButtonClick");
        Run("tap");
        // The gold is set after the tap has started the round, so the round ends with exactly this
        // count.
        Ingame.eatGoldCount = gold;
        // Seventy frames without a tap let the player fall to the ground, as AHitSpendsAFullHeart
        // also shows.
        Run("frames 70");
    }

    [Fact]
    public void TheSceneTakesItsSettingsAndLaysOutTheStage()
    {
        Assert.Equal(2f, Spawn.GroundSpeed);
        Assert.Equal(4f, Spawn.rateSpawnMax);
        Assert.Equal(new[] { 0, 5, 10, 20, 30 }, Ingame.medalcount);
        PlayerBehavior player = Get<PlayerBehavior>("Player");
        Assert.Equal(new[] { 6f, 18f, 30f, -60f, 2f }, new[] { player.forceFly, player.gravity, player.jumpAngle, player.downAngle, player.invincibleTIme });
        // Sky, ground and background each have three strips that move and wrap around.
        Assert.All(new[] { Spawn.Skys, Spawn.Grounds, Spawn.Background }, strips => Assert.Equal(3, strips.Count));
        // Neighbouring ground strips are 6 units apart, compared to three decimal places.
        Assert.Equal(6f, Spawn.Grounds[1].transform.position.x - Spawn.Grounds[0].transform.position.x, 3);
        Assert.Equal(6, Spawn.tubes.Count);
        Assert.Equal("Stage0_01Tube00", Spawn.tubes[0].tubeTopTr.GetComponent<SpriteRenderer>().sprite.name);
        // Only the first heart slot is shown at the start.
        Assert.True(Obj("Heart0").activeSelf);
        Assert.False(Obj("Heart1").activeSelf);

        // The new best score appears only after the scene is loaded again.
        GM.BestScore = 42;
        Run("load GameScene");
        Assert.Equal("42", Text("BestScore"));
    }

    [Fact]
    public void StripsWrapAndTubesComeBackWithTheirGold()
    {
        float ground = Spawn.Grounds[0].transform.position.x;
        // Sixty frames are one second, so at GroundSpeed 2 the ground moves 2 units left; the
        // check allows two decimals.
        Run("frames 60");
        Assert.Equal(ground - 2, Spawn.Grounds[0].transform.position.x, 2);
        // Until a round starts, the tubes stay where they were laid out.
        Assert.Equal(4f, Spawn.tubes[0].tubeBaseTr.position.x);

        // With the player hidden nothing can hit, so the round keeps going for the whole run.
        Obj("Player").SetActive(false);
        GM.StartGame();
        Spawn.StartMountainCount();
        // The first tube's gold is switched off here so that its return can be seen switched on
        // again.
        Spawn.tubes[0].gold.enabled = false;
        // 1800 frames are 30 seconds, long enough for the first tube to pass killPosition and come
        // back.
        Run("frames 1800");
        Assert.True(Spawn.tubes[0].tubeBaseTr.position.x > Spawn.killPosition);
        Assert.True(Spawn.tubes[0].gold.enabled);
        // Each ground strip stays between just left of killPosition and 12, which shows that it
        // wraps rather than scrolling away.
        Assert.All(Spawn.Grounds, g => Assert.InRange(g.transform.position.x, Spawn.killPosition - 1, 12));
        // After StartMountainCount, at least one background strip has a sprite other than the
        // first mountain.
        Assert.Contains(Spawn.Background, b => b.GetComponent<SpriteRenderer>().sprite.name != "Stage0_05Mountain0");
    }

    [Fact]
    public void TapsStartTheRoundFlyThroughTubesAndCountGold()
    {
        // The first tap starts the round, hides the tutorial and plays the jump sound.
        Run("tap");
        Assert.Equal(GameStates.INGAME, GM.GetCurrentState());
        Assert.False(Obj("Tutorial").activeSelf);
        Assert.Equal(new[] { "PlayerJump" }, AudioSource.played);
        Run("frames 10");
        // Ten frames after the jump the player is above 0, and forty frames later gravity has
        // brought it below 0.
        Assert.True(Player.position.y > 0);
        Run("frames 40");
        Assert.True(Player.position.y < 0);

        // A simple pilot for at most 12 seconds: it aims at the nearest tube still right of -0.8,
        // taps while the player is over 0.5 below that tube's gold, and otherwise lets one frame
        // pass.
        for (int frame = 0; frame < 60 * 12 && Ingame.eatGoldCount < 3; frame++)
        {
            tubes next = Spawn.tubes.Where(t => t.tubeBaseTr.position.x > -0.8f).OrderBy(t => t.tubeBaseTr.position.x).First();
            Run(Player.position.y < next.gold.transform.position.y - 0.5f ? "tap" : "frames 1");
        }
        Assert.Equal(3, Ingame.eatGoldCount);
        Assert.Equal("3", Text("GoldCount"));
        // The score is shown on both TextMesh objects, the number and its shadow.
        Assert.Equal("3", Get<TextMesh>("NumberScore").text);
        Assert.Equal("3", Get<TextMesh>("ShadowScore").text);
        Assert.Equal(3, AudioSource.played.Count(s => s == "GoldPoint"));
        // No hit sound means the pilot never touched a tube or the ground.
        Assert.DoesNotContain("PlayerHit", AudioSource.played);
        Assert.Equal(GameStates.INGAME, GM.GetCurrentState());
    }

    [Fact]
    public void AHitSpendsAFullHeartAndTheInvinciblePlayerFliesOn()
    {
        Run("tap");
        // With no further tap the player reaches the ground; the one full heart is spent, the
        // round goes on and the camera shakes.
        Run("frames 70");
        Assert.Equal(0, GM.GetHeartFull());
        Assert.Equal(GameStates.INGAME, GM.GetCurrentState());
        Assert.Equal("Shake", Get<Animator>("Main Camera").trigger);

        Run("frames 60");
        // A second later there is still only one hit sound, because invincibleTIme lasts 2
        // seconds.
        Assert.Equal(GameStates.INGAME, GM.GetCurrentState());
        Assert.Single(AudioSource.played, s => s == "PlayerHit");
        Run("frames 70");
        // Seventy frames more, with no full heart left, and the round is over.
        Assert.Equal(GameStates.GAMEOVER, GM.GetCurrentState());
    }

    [Fact]
    public void GameOverCountsTheMedalBestScoreGoldAndFalls()
    {
        GameOver(7);
        Assert.Equal(GameStates.GAMEOVER, GM.GetCurrentState());
        // Seven gold lies between the thresholds 5 and 10 in medalcount, and gives the iron medal.
        Assert.Equal(1, GM.IronMedalGetCountSave);
        Assert.Equal("Medal47", Get<Image>("Medal").sprite.name);
        Assert.Equal(7, GM.BestScore);
        Assert.Equal("7", Text("BestScore"));
        Assert.Equal("7", Text("Score"));
        Assert.Equal(14, Ingame.eatGoldCount);
        Assert.Equal(new[] { "0", "0", "0", "1", "1" }, new[] { "GoldMedals", "SilverMedals", "CopperMedals", "IronMedals", "TotalFallen" }.Select(Text));
        Assert.True(Obj("GameScore").activeInHierarchy);
        Assert.True(Obj("FreeHeartButton").activeSelf);
        // The game over sound and animation come only a second later.
        Assert.DoesNotContain("GameOver", AudioSource.played);

        Run("frames 60");
        Assert.Contains("GameOver", AudioSource.played);
        Assert.Equal("GameOver", Get<Animator>("GameScore").trigger);

        // Replay starts another round in the same scene.
        Run("click IngameManager ReplayOkButtonClick");
        GameOver(0);
        // A round with no gold earns no medal, so the iron count stays at 1, while TotalFallen
        // goes on to 2.
        Assert.Equal(0, Ingame.eatGoldCount);
        Assert.Equal(1, GM.IronMedalGetCountSave);
        Assert.Equal("2", Text("TotalFallen"));
        Assert.True(Obj("GameScore").activeInHierarchy);
    }

    [Fact]
    public void ReplayAndMainMenuAddTheGoldAndSave()
    {
        GameOver(3);
        // Replay is clicked twice, once directly and once through the host, and the round's 3 gold
        // is still added only once.
        Ingame.ReplayOkButtonClick();
        Run("click IngameManager ReplayOkButtonClick");
        Assert.Equal(3, GM.Gold);
        Assert.Equal(3, PlayerPrefs.GetInt("GM_Gold"));
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.Equal(GameStates.READY, GM.GetCurrentState());
        Assert.Equal(0, Ingame.eatGoldCount);

        GameOver(3);
        Run("click IngameManager MainMenuButtonClick");
        // The second round's 3 gold is added to the first 3 and saved as 6.
        Assert.Equal(6, PlayerPrefs.GetInt("GM_Gold"));
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(GameStates.MAINMENU, GM.GetCurrentState());
        // After going back to the main menu, a reloaded game scene starts a round on a tap again.
        Run("load GameScene");
        Run("tap");
        Assert.Equal(GameStates.INGAME, GM.GetCurrentState());
    }

    [Fact]
    public void AnInterstitialIsShownOnceAdTimeGameOversArePassed()
    {
        int shown = 0;
        // Counts each interstitial that is opened, and is removed again at the end of the test.
        UnionAssets.FLE.EventHandlerFunction opened = () => shown++;
        SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_opened", opened);
        // The first showAdCount game overs open no ad; the next one opens exactly one.
        for (int i = 0; i < GM.showAdCount; i++)
            GM.CallGameOver();
        Assert.Equal(0, shown);
        GM.CallGameOver();
        Assert.Equal(1, shown);
        SA_Singleton<AndroidAdMobController>.instance.removeEventListener("on_interstitial_ad_opened", opened);
    }

    [Fact]
    public void TheFreeHeartComesASecondAfterTheAd()
    {
        GameOver(3);
        // The free heart is not given at the click but one second (60 frames) later.
        Run("click IngameManager FreeHeartClick");
        Assert.Equal(0, GM.GetHeartFull());
        Run("frames 60");
        Assert.Equal(1, GM.GetHeartFull());
    }

    [Fact]
    public void PauseFreezesThePlayAndResumesIt()
    {
        // Pausing and resuming before any tap leaves the scene ready for the first tap.
        Run("click IngameManager PauseButtonClick");
        Run("click IngameManager PauseGameButtonClick");
        Assert.Equal(GameStates.READY, GM.GetCurrentState());

        Run("tap");
        Run("click IngameManager PauseButtonClick");
        // timeScale 0 makes deltaTime 0, so the player stays where it is during the 30 frames
        // below.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Obj("Pause").activeSelf);
        Assert.Equal(GameStates.WAITGAME, GM.GetCurrentState());
        float y = Player.position.y;
        Run("frames 30");
        Assert.Equal(y, Player.position.y);

        Run("click IngameManager PauseGameButtonClick");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Obj("Pause").activeSelf);
        Assert.Equal(GameStates.INGAME, GM.GetCurrentState());

        // Escape also pauses the round.
        Run("escape");
        Assert.True(Obj("Pause").activeSelf);
        Assert.Equal(GameStates.WAITGAME, GM.GetCurrentState());
        // Gold is not saved by pausing, but is saved on leaving for the main menu from the pause
        // screen.
        Assert.False(PlayerPrefs.HasKey("GM_Gold"));
        Run("click IngameManager PauseMainMenuButtonClick");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(GameStates.MAINMENU, GM.GetCurrentState());
        Assert.True(PlayerPrefs.HasKey("GM_Gold"));
    }

    [Fact]
    public void HeartsRefillWithTimeAndTheHeartButtonsChangeThem()
    {
        // After the reset there is one empty slot, and the empty button adds a second.
        Run("click IngameManager HeartResetButtonClick");
        Run("click IngameManager HeartEmptyButtonClick");
        Assert.True(Obj("Heart1").activeSelf);
        Assert.False(Obj("Heart2").activeSelf);

        // Moves the heart clock 900 seconds into the past; after one frame, one heart is full in
        // red and the next is half filled in green.
        GM.lastTime = DateTime.Now.AddSeconds(-900);
        Run("frames 1");
        Assert.Equal(1, GM.GetHeartFull());
        Assert.Equal("(1, red) (0.5, green)", Fills(2));

        Run("click IngameManager HeartPlusButtonClick");
        Assert.Equal("(1, red) (1, red)", Fills(2));
        // An hour back fills both slots, but no more than the two slots that exist.
        GM.lastTime = DateTime.Now.AddHours(-1);
        Run("frames 1");
        Assert.Equal(2, GM.GetHeartFull());

        // Minus first empties the fill of the second heart, then takes away one full heart.
        Run("click IngameManager HeartMinusButtonClick");
        Assert.Equal("(1, red) (0, green)", Fills(2));
        Run("click IngameManager HeartMinusButtonClick");
        Assert.Equal(1, GM.GetHeartFull());
        Run("click IngameManager HeartEmptyButtonClick");
        Run("click IngameManager HeartEmptyButtonClick");
        // Two more empty clicks bring the slots from 1 to 3.
        Assert.Equal(3, GM.HeartEmpty);
        Assert.True(Obj("Heart2").activeSelf);

        Run("click IngameManager HeartResetButtonClick");
        // The reset goes back to one slot and no full heart.
        Assert.Equal(1, GM.HeartEmpty);
        Assert.Equal(0, GM.GetHeartFull());
        Assert.False(Obj("Heart1").activeSelf);
    }

    static string Fills(int count)
    {
        // Uses the stub Color.ToString, so a fill reads as, for example, "(1, red)".
        return string.Join(" ", GM.heartList.Take(count).Select(h => "(" + h.heartFill.fillAmount + ", " + h.heartFill.color + ")"));
    }

    [Fact]
    public void ProgressIsSavedInTheBackgroundAndOnQuitAndTheHeartClockGoesOn()
    {
        GM.Gold = 50;
        // Going to the background saves the gold.
        Run("background");
        Assert.Equal(50, PlayerPrefs.GetInt("GM_Gold"));
        Run("foreground");

        GM.Gold = 70;
        Run("click IngameManager HeartResetButtonClick");
        // Quitting saves, and Restart reads a copy of that save file.
        Restart();
        Assert.Equal(70, GM.Gold);

        // Quitting comes first, so that the save on quit cannot overwrite the time written next.
        Engine.Quit();
        DateTime closed = DateTime.Now.AddSeconds(-300);
        // Writes a closing time 300 seconds back as six separate LastTime keys.
        int[] parts = { closed.Year, closed.Month, closed.Day, closed.Hour, closed.Minute, closed.Second };
        string[] keys = { "Year", "Month", "Day", "Hour", "Minute", "Second" };
        for (int i = 0; i < 6; i++)
            PlayerPrefs.SetInt("LastTime" + keys[i], parts[i]);
        Host.Start();
        // The heart clock takes up the 300 seconds; the range allows for the time the start itself
        // takes.
        Assert.InRange(GM.CurrentHeartTime, 299, 302);
    }

    [Fact]
    public void SoundsPlayOnlyWhileSoundIsOn()
    {
        GM.isSoundPlay = false;
        Run("tap");
        Run("click IngameManager PauseButtonClick");
        // With sound off, neither the jump nor the button click is heard.
        Assert.Empty(AudioSource.played);

        GM.isSoundPlay = true;
        Run("click IngameManager PauseGameButtonClick");
        // With sound on again, the next button plays its click.
        Assert.Equal(new[] { "ButtonClick" }, AudioSource.played);
    }

    [Fact]
    public void ManagerCallsWorkOnTheSceneParts()
    {
        GM.CallMenu();
        Assert.Equal(GameStates.MAINMENU, GM.GetCurrentState());
        // CallMenu shows the menu and hides the tutorial and the player; CallWaitGame does the
        // opposite.
        Assert.Equal(new[] { true, false, false }, new[] { "Menu", "Tutorial", "Player" }.Select(n => Obj(n).activeSelf));
        GM.CallWaitGame();
        Assert.Equal(GameStates.WAITGAME, GM.GetCurrentState());
        Assert.Equal(new[] { false, true, true }, new[] { "Menu", "Tutorial", "Player" }.Select(n => Obj(n).activeSelf));

        Player.position = new Vector3(0, 2);
        Player.eulerAngles = new Vector3(0, 0, 30);
        // ResetGame puts the player back at height 0 and removes its tilt.
        GM.ResetGame();
        Assert.Equal(0f, Player.position.y);
        Assert.Equal(0f, Player.eulerAngles.z);

        GM.CurrentStage = 1;
        // BgChange swaps the sky and mountain sprites to those of CurrentStage.
        Spawn.BgChange();
        Assert.All(Spawn.Skys, s => Assert.Equal("Stage1_03Sky", s.GetComponent<SpriteRenderer>().sprite.name));
        Assert.All(Spawn.Background, s => Assert.Equal("Stage1_05Mountain0", s.GetComponent<SpriteRenderer>().sprite.name));
    }
}
