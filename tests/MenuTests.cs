/*
 * Each fact plays the menus from a fresh install and checks what the player sees or what the game
 * logs: sharing a result, the leaderboard and the alternating highscores, the rate and social
 * links, mute and its saved setting, the promo interstitial and square, the menu-state fades and
 * colours, the debug tools and level grid, and which objects a platform drops or a reload keeps.
 * Logged lines such as "[Share]", "[OpenURL]" or "[Leaderboard]" stand in for the outside
 * services, so most asserts read the log captured by GameTest.
 */
using System;
using System.Linq;
using LANNETRA;
using UnityEngine;
using Xunit;

// The menus around a round: sharing, records, links, mute, the promo, the menu-state helpers,
// the debug tools and what a platform or a reload keeps.
public class MenuTests : GameTest
{
    [Fact]
    public void ShareCapturesWithoutTheExcludedObjectsAndSharesTheDistance()
    {
        StartRound();
        EndRound();
        Wait(2.5f);
        GameObject share = Find("ShareButton"), gems = Find("GemCounter");
        bool hiddenForCapture = false;
        // The callback records whether, at the moment the screenshot line is logged, both the
        // share button and the gem counter are hidden. The flag uses |= so that a later log line
        // cannot clear it.
        Application.LogCallback capture = (text, trace, type) => hiddenForCapture |= text.StartsWith("[Screenshot]") && !share.activeSelf && !gems.activeSelf;
        Application.logMessageReceived += capture;

        Assert.True(Player.Click("ShareButton"));

        Application.logMessageReceived -= capture;
        Assert.True(hiddenForCapture);
        Assert.True(share.activeSelf && gems.activeSelf);
        // The first finished round of a fresh install sets the record, so the shared text must use
        // the record wording.
        Assert.Contains("[Share] screenshot with \"I achieved a record distance of " + SocialService.CurrentUserRecord + "m in the game\"", Log);

        Player.Click("RetryButton");
        Wait(1f);
        StartRound();
        // The second round ends right after it starts, so it is expected not to beat the first,
        // and the share must use the plain wording with the last distance.
        GameManager.Instance.ReportGameOver();
        Wait(2.5f);
        Player.Click("ShareButton");
        Assert.Contains("[Share] screenshot with \"I achieved a distance of " + SocialService.LastUserDistance + "m in the game\"", Log);
    }

    [Fact]
    public void RankOpensTheLeaderboardAndTheHighscoresAlternateBetweenThePlayersAndTheWorlds()
    {
        // Before any round there is no record, so the highscore display must start hidden and not
        // clickable.
        Assert.Equal(0f, Find<CanvasGroup>("HighscoreDisplay").alpha);
        Assert.False(Find<UnityEngine.UI.Button>("HighscoreDisplay").interactable);

        StartRound();
        EndRound();
        Player.Click("RankButton");
        Assert.Contains("[Leaderboard] com.mivelia.lannetra.distance: LocalPlayer " + SocialService.CurrentUserRecord, Log);
        Player.Click("RetryButton");
        Wait(1f);

        // Clicking the highscore display must open the leaderboard a second time, as the Rank
        // button did.
        Assert.True(Player.Click("HighscoreDisplay"));
        Assert.Equal(2, Log.Count(line => line.StartsWith("[Leaderboard] com.mivelia")));
        Assert.Equal("MY BEST: " + SocialService.CurrentUserRecord + " M", Find<UnityEngine.UI.Text>("HighscoreMe").text);
        Assert.True(Visible("HighscoreMe"));
        // The two highscore lines must take turns every three seconds: the player's line first,
        // then the world's line, then the player's again.
        Wait(3f);
        Assert.True(Visible("HighscoreWorld"));
        Assert.False(Visible("HighscoreMe"));
        Wait(3f);
        Assert.True(Visible("HighscoreMe"));
    }

    [Fact]
    public void WithoutARecordOfThePlayersOnlyTheWorldsShows()
    {
        // The score is reported before Restart, so the game boots with a world best but no record
        // of the player's own.
        Social.ReportScore(99, "com.mivelia.lannetra.distance", null);
        Restart();

        Assert.Equal("WORLD BEST: 99 M", Find<UnityEngine.UI.Text>("HighscoreWorld").text);
        Assert.True(Visible("HighscoreWorld"));
        Assert.False(Visible("HighscoreMe"));
        // Six seconds covers two turns of three, and the player's line must stay hidden through
        // both.
        Wait(6f);
        Assert.False(Visible("HighscoreMe"));
    }

    [Fact]
    public void RateFacebookAndTheShopsSocialBallsOpenTheirAddresses()
    {
        Player.Click("RateButton");
        Assert.Contains("[OpenURL] itms-apps://itunes.apple.com/app/id1234567890", Log);

        Player.Click("ShopButton");
        Wait(1f);
        // The scroll brings the social balls into view before they can be clicked.
        Player.Scroll(-1200f);
        Assert.True(Player.Click("Objective facebook"));
        Assert.Contains("[OpenURL] https://www.facebook.com/examplegamestudio", Log);
        // Clicking a social ball must both open its page and select that ball, as the sprite and
        // the saved skin show.
        Assert.Equal("Ballfacebook", Ball.GetComponent<SpriteRenderer>().sprite.name);
        Player.Scroll(-400f);
        Assert.True(Player.Click("Objective twitter"));
        Assert.Contains("[OpenURL] https://twitter.com/exampleprofile", Log);
        Assert.Equal("com.mivelia.lannetra.ball.twitter", PlayerPrefs.GetString(StoreItemElement.SelectedBallSkin));
        // The facebook ball must stay unlocked, saved as 1, after the twitter ball becomes the
        // selected one.
        Assert.Equal(1, PlayerPrefs.GetInt("com.mivelia.lannetra.ball.facebook"));

        Player.Click("ShopBackButton");
        StartRound();
        EndRound();
        Log.Clear();
        // The debriefing screen has its own Facebook button, which must open the same page as the
        // shop's ball.
        Assert.True(Player.Click("FacebookButton"));
        Assert.Contains("[OpenURL] https://www.facebook.com/examplegamestudio", Log);
    }

    [Fact]
    public void MuteSilencesEverySoundAndIsRememberedByTheNextRun()
    {
        Assert.True(Player.Click("MuteButton"));
        Wait(0.5f);

        Assert.True(GameManager.Instance.IsMuted);
        Assert.True(Visible("UnmuteButton"));
        // Mute must swap its button for Unmute, and Find must no longer see the mute button.
        Assert.Null(Find("MuteButton"));
        Log.Clear();
        Player.Click("RankButton");
        Assert.DoesNotContain(Log, line => line.StartsWith("[Sound]"));

        Restart();
        Assert.True(GameManager.Instance.IsMuted);
        // After Restart the saved mute must hold again, with the listener's volume at 0.
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(Player.Click("UnmuteButton"));
        Assert.False(GameManager.Instance.IsMuted);
        Player.Click("RankButton");
        Assert.Contains("[Sound] click", Log);
        Assert.True(Visible("MuteButton"));
    }

    [Fact]
    public void ThePromoIsRequestedOnceARunAndItsReceiverRelaysTheNativeMessages()
    {
        int loaded = 0, closed = 0;
        Action<bool> onLoad = video => loaded++, onClose = video => closed++;
        TelbetorPromo.InterstitialDidLoad += onLoad;
        TelbetorPromo.InterstitialDidClose += onClose;
        Assert.NotNull(GameObject.Find("Telbetor"));

        // Two rounds are played, and the promo must still load, close and be shown only once in
        // the run.
        for (int round = 0; round < 2; round++)
        {
            StartRound();
            EndRound();
            Player.Click("RetryButton");
            Wait(1f);
        }

        TelbetorPromo.InterstitialDidLoad -= onLoad;
        TelbetorPromo.InterstitialDidClose -= onClose;
        Assert.Equal((1, 1), (loaded, closed));
        Assert.Single(Log, line => line == "[Promo] interstitial shown");
    }

    [Fact]
    public void TheSquareIsShownOnlyWhenReadyAndOnceUntilRemoved()
    {
        // The first call comes before any square is ready, so only the "none is ready" warning
        // must be logged.
        TelbetorPromo.ShowTelbetorSquare(1f, 2f);
        Assert.Contains(Log, line => line.StartsWith("Telbetor: Attempt to show square when none is ready at 1,2"));

        // SendMessage plays the native side's ready message. The second show must warn that a
        // square is already visible, and the fetch made while one is showing must log no warning
        // of its own.
        GameObject.Find("Telbetor").SendMessage("SquareIsReady");
        TelbetorPromo.ShowTelbetorSquare(1f, 2f);
        TelbetorPromo.ShowTelbetorSquare(1f, 2f);
        TelbetorPromo.FetchTelbetorSquare();
        Assert.Contains(Log, line => line.StartsWith("Telbetor: Attempt to show square when one is visible"));
        Assert.DoesNotContain(Log, line => line.StartsWith("Telbetor: Attempt to fetch"));

        TelbetorPromo.RemoveTelbetorSquare();
        Assert.False(TelbetorPromo.IsSquareReady);
    }

    [Fact]
    public void MenuStateHelpersFadeRecolourAndRemoveTheirObjects()
    {
        Assert.Equal(1f, Find<CanvasGroup>("StartScreen").alpha);
        Assert.Equal(0f, Find<CanvasGroup>("Debriefing").alpha);

        Player.Click("ShopButton");
        Wait(1f);
        Assert.Equal(0f, Find<CanvasGroup>("StartScreen").alpha);
        // Opening the shop must fade the start screen out and dim the backdrop to an alpha of 0.3.
        Assert.Equal(0.3f, Find<SpriteRenderer>("Backdrop").color.a, 3);
        Player.Click("ShopBackButton");
        Wait(1f);
        Assert.Equal(1f, Find<SpriteRenderer>("Backdrop").color.a, 3);

        StartRound();
        // Starting a round must remove the start screen, and ending it must show the debriefing
        // and turn the backdrop gray.
        Assert.Null(Find("StartScreen"));
        EndRound();
        Assert.Equal(1f, Find<CanvasGroup>("Debriefing").alpha);
        Assert.True(Find<SpriteRenderer>("Backdrop").color == Color.gray);
    }

    [Fact]
    public void DebugToolsGoOnWakeAndTheLevelGridStartsAFreshRound()
    {
        // The debug menu, its title and the FPS background must be gone after waking, while the
        // FPS text stays.
        Assert.Null(Find("DebugMenu"));
        Assert.Null(Find("DebugTitle"));
        Assert.NotNull(Find("FPSText"));
        Assert.Null(Find("FPSBackground"));
        Assert.Equal(new[] { "1", "2", "3", "4" }, Find("LevelGrid").transform.Cast<Transform>().Select(t => t.name));
        LevelRoot level = LevelRoot.Instance;

        // Button "3" of the level grid must replace the level root and go straight into play with
        // the timer running.
        Assert.True(Player.Click("3"));
        Wait(1f);

        Assert.NotSame(level, LevelRoot.Instance);
        Assert.Equal(MenuState.Gameplay, State);
        Assert.True(GameTimer.Instance.TimerStarted);
    }

    [Fact]
    public void APlatformRemovesItsObjectsAndPersistentObjectsOutliveAReload()
    {
        // The editor-only hint must be gone under the test's default platform.
        Assert.Null(Find("EditorOnlyHint"));
        GameObject persistent = Find("Persistent"), kept = Find("KeepAlive");
        StartRound();
        EndRound();
        Player.Click("RetryButton");
        Wait(1f);

        Assert.True(persistent != null && kept != null);
        // After the reload both kept objects must survive, and the scene's own Persistent object
        // must appear as well, so there are two root objects of that name.
        Assert.Equal(2, Engine.RootObjects.Count(go => go.name == "Persistent"));

        // Under a Linux player the same scene must keep the hint.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Engine.LoadScene(GameScene.Build);
        Assert.NotNull(Find("EditorOnlyHint"));
    }
}
