using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using LANNETRA;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a fresh install and plays it through the example's scene, as a
// player would; an exception logged by the game fails the test.
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    private readonly List<string> exceptions = new List<string>();

    protected GameTest()
    {
        PlayerPrefs.FilePath = null;
        PlayerPrefs.DeleteAll();
        Social.ClearScores();
        IAPService.AdsRemoved = false;
        IAPService.Initialized = true;
        Application.logMessageReceived += OnLog;
        Restart();
    }

    protected static MagnetBallController Ball => MagnetBallController.Instance;

    protected static MenuState State => MainMenuController.MenuState;

    // A new run of the app: what it kept in memory starts over, what it saved stays.
    protected static void Restart()
    {
        foreach (string record in new[] { "LastUserDistance", "CurrentGlobalRecord" })
        {
            typeof(SocialService).GetProperty(record).SetValue(null, 0);
        }
        typeof(BonusButtonService).GetField("round", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        typeof(TelbetorPromo).GetField("showCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Engine.Reset();
        DOTween.KillAll();
        Player.Boot();
    }

    protected static void Wait(float seconds) => Player.Wait(seconds);

    // Runs frames until the condition holds; a minute of frames without it fails the test.
    protected static void WaitUntil(Func<bool> condition)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < 3600, "the wait never ended");
            Engine.Frame(Player.FrameTime);
        }
    }

    protected static GameObject Find(string name) => Player.Find(name);

    protected static T Find<T>(string name) => Player.Find(name).GetComponent<T>();

    protected static bool Visible(string name)
    {
        GameObject go = Player.Find(name);
        return go != null && Player.Alpha(go.GetComponent<UnityEngine.UI.Graphic>()) > 0.99f;
    }

    // A touch above the ball launches it and starts the round.
    protected static void StartRound()
    {
        Player.Touch(540f, 1700f);
        Wait(0.5f);
    }

    protected static void EndRound()
    {
        GameManager.Instance.ReportGameOver();
        Wait(1f);
    }

    protected static void SetGems(int gems)
    {
        GameManager.Instance.ReportGemChange(gems - GameManager.Instance.GemCount);
    }

    protected static void UnlockEveryLotteryBall()
    {
        foreach (StoreItemElement item in StoreItemElement.UnlockableItems.FindAll(item => !item.ExcludeFromLottery))
        {
            item.UnlockItem();
        }
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Assert.Empty(exceptions);
    }

    private void OnLog(string text, string stackTrace, LogType type)
    {
        Log.Add(text);
        if (type == LogType.Exception)
        {
            exceptions.Add(text);
        }
    }
}
