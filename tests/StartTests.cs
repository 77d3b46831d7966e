/*
 * Checks with xUnit that starting the game leaves exactly one GameManager, reached through GM,
 * holding its configured settings, character sprites and stage backgrounds. It also checks that
 * progress written by Save comes back after Restart, so each fact sets values and calls Save
 * before it checks them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartMakesAManagerWithSettingsCharactersAndStages()
    {
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.Single(Engine.objects, g => g.GetComponent<GameManager>() != null);
        Assert.Equal(600, GM.HeartIncTime);
        Assert.Equal(5, GM.showAdCount);
        Assert.Equal(new[] { 0, 500 }, GM.stageCost);
        Assert.Equal(new[] { "Poch", "Puri" }, GM.pochList.Select(p => p.pochName));
        Assert.Equal(new[] { "Poch00", "Poch01", "Poch02", "Poch03" }, GM.pochList[0].sprites.Select(s => s.name));
        Assert.Equal("Poch04", GM.pochList[0].itemIcon.name);
        Assert.Equal(2, GM.stageBgList.Count);
        Assert.Equal("Stage1_04Ground", GM.stageBgList[1].Ground.name);
        Assert.Equal("Stage1_12Mountain7", GM.stageBgList[1].Background[7].name);
        // Only the first of the two stages is unlocked at start.
        Assert.Equal(new[] { true, false }, GM.StageList);
        Assert.Equal(GameStates.READY, GM.GetCurrentState());
        Assert.True(GM.InitInterstitialAd());

        GM.Gold = 5;
        GM.Save();
        // Adding a second GameManager must still leave only one in the scene, and the gold saved
        // just before must still read 5 from PlayerPrefs.
        new GameObject("GameManager").AddComponent<GameManager>();
        Assert.Single(Engine.objects, g => g.GetComponent<GameManager>() != null);
        Assert.Equal(5, PlayerPrefs.GetInt("GM_Gold"));
    }

    [Fact]
    public void ProgressSavedByTheManagerComesBackOnTheNextStart()
    {
        GM.Gold = 321;
        GM.BestScore = 17;
        GM.HeartEmpty = 2;
        GM.currentPochName = "Puri";
        // Unlocks the second stage, so after Restart the list should read true, true.
        GM.StageList[1] = true;
        GM.SilverMedalGetCountSave = 2;
        GM.TotalDeath = 9;
        GM.isSoundPlay = false;
        GM.Save();

        Restart();

        Assert.Equal(321, GM.Gold);
        Assert.Equal(17, GM.BestScore);
        Assert.Equal(2, GM.HeartEmpty);
        Assert.Equal("Puri", GM.currentPochName);
        Assert.Equal(new[] { true, true }, GM.StageList);
        Assert.Equal(2, GM.SilverMedalGetCountSave);
        Assert.Equal(9, GM.TotalDeath);
        Assert.False(GM.isSoundPlay);
    }
}
