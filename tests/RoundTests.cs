/*
 * Drives the game through simulated frames, touches, clicks and waits, and checks a round from
 * boot to debriefing and back to the start screen. Each fact begins from the state that GameTest
 * provides after boot. StartRound, EndRound and Restart move between phases, and Wait or WaitUntil
 * advance time. The checks read the shared singletons (GameManager, GameTimer, LevelRoot, the
 * current ball), the UI found by name, and the Log, where sounds and analytics appear as "[Sound]
 * name" lines.
 */
using System.Collections.Generic;
using System.Linq;
using LANNETRA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welsaro.Core;
using Xunit;

// A round from the start screen to the debriefing, and the ball it is played with.
public class RoundTests : GameTest
{
    [Fact]
    public void BootShowsTheStartScreenWithTheBallAtTheStartAndTheHandHint()
    {
        Assert.Equal(MenuState.Start, State);
        Assert.Equal(Vector3.zero, Ball.transform.position);
        Assert.Equal("Ballclassic", Ball.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(FadeController.Instance.gameObject.activeSelf);
        Assert.Equal("BEST: <b>0 M</b>", Find<TextMeshProUGUI>("BestText").text);
        Assert.All(new[] { "ShopButton", "MuteButton", "RankButton", "RateButton" }, name => Assert.True(Visible(name), name));
        Assert.Null(Find("UnmuteButton"));

        // The hand hint swipes along whichever path the level generator places first, so the
        // expected path follows FirstIsLeft.
        Path path = Path.GetPath(LevelRoot.Instance.GetComponent<LevelGeneratorView>().FirstIsLeft ? Path.PathSide.Left : Path.PathSide.Right);
        Image hand = StartScreenManager.Instance.HandImage;
        bool atStart = false, swiped = false;
        // 360 frames give the looping hint time to make at least one full swipe. The positions are
        // only sampled while the hand is active.
        for (int frame = 0; frame < 360; frame++)
        {
            Engine.Frame(Player.FrameTime);
            if (hand.gameObject.activeInHierarchy)
            {
                // atStart latches once the hand has sat on the path's start point.
                atStart |= hand.transform.position == path.transform.position;
                // A swipe counts only after the hand has started at the path's start, so a hand
                // that merely appears at the target does not pass. It must also be almost fully
                // opaque there.
                swiped |= atStart && hand.transform.position == path.TargetPoint && hand.color.a > 0.9f;
            }
        }
        Assert.True(swiped);
    }

    [Fact]
    public void ATouchLaunchesTheBallAndStartsTheRoundThatTheCameraMarkersAndTrailFollow()
    {
        // A stored record of 10 places the last-record marker. Set together with the 50 m
        // milestone at y 150, the asserts below imply three world units per metre (10 → 30, 50 →
        // 150).
        PlayerPrefs.SetInt("com.mivelia.lannetra.userRecord", 10);
        Restart();
        float cameraY = Camera.main.transform.position.y;

        StartRound();
        Wait(2f);

        Assert.Equal(MenuState.Gameplay, State);
        Assert.True(GameTimer.Instance.TimerStarted);
        // The full timer reads 54 (see the retry fact), so after 2 s it must have ticked down.
        Assert.True(GameTimer.Instance.RemainingTime < 54);
        // Above y 30 the ball has passed the record marker, which is why exactly one recordmarker
        // sound is expected.
        Assert.True(Ball.transform.position.y > 30f);
        Assert.True(Camera.main.transform.position.y > cameraY + 10f);
        int[] milestones = Object.FindObjectsOfType<MileStoneMarkerComponent>().Select(m => m.Distance).ToArray();
        // Milestones run 50, 100, … 2500: fifty markers, one per 50 m.
        Assert.Equal(Enumerable.Range(1, 50).Select(i => i * 50), milestones);
        Assert.Equal(150f, Object.FindObjectsOfType<MileStoneMarkerComponent>()[0].transform.position.y);
        Assert.Equal(new Vector3(0f, 30f), Find("LastRecordMarker").transform.position);
        Assert.Single(Log, line => line == "[Sound] recordmarker");
        Transform trail = TrailController.Instance.transform;
        Assert.True(Ball.TrailRenderer.time > 0f);
        // The trail follows between 0.5 and 1.5 units behind the ball.
        Assert.InRange(Ball.transform.position.y - trail.position.y, 0.5f, 1.5f);
    }

    [Fact]
    public void TheCountdownFlashesTheLastSecondsAndItsZeroEndsTheRoundAfterItsFade()
    {
        StartRound();
        var countdown = Object.FindObjectOfType<TextMeshPro>();
        // The 0.2 s wait lands inside the flash that starts when the display reaches 5. After a
        // further 0.5 s the face colour is back to white.
        WaitUntil(() => GameTimer.Instance.RemainingTime <= 5);
        Wait(0.2f);
        Assert.Equal("5", countdown.text);
        Assert.True(countdown.faceColor == new Color(1f, 0.211f, 0.5f, 0.784f));
        Assert.Contains("[Sound] seconds", Log);
        Wait(0.5f);
        Assert.True(countdown.faceColor == Color.white);

        WaitUntil(() => GameTimer.Instance.RemainingTime <= 1);
        // A pull keeps the ball moving, so it does not end the round by standing still.
        Player.Touch(540f, 1900f);
        WaitUntil(() => GameTimer.Instance.RemainingTime <= 0);
        Assert.Equal("0", countdown.text);
        // At zero the round does not end at once. It is still in gameplay 0.9 s later and in
        // debriefing by 1.1 s, which is the fade.
        Wait(0.9f);
        Assert.Equal(MenuState.Gameplay, State);
        Wait(0.2f);
        Assert.Equal(MenuState.Debriefing, State);
        Assert.Contains("[Sound] lastsecond", Log);
    }

    [Fact]
    public void AHazardEndsTheRoundWithTheRecordAndTheDebriefing()
    {
        StartRound();
        Wait(1f);
        // Sampled before the hit. Both the last and the best distance must equal it.
        int distance = Ball.DistanceInLevel;

        Assert.True(Player.Hit("Spikes"));
        Wait(2.5f);

        Assert.Equal(MenuState.Debriefing, State);
        Assert.True(Ball.Paused);
        Assert.Equal(distance, SocialService.LastUserDistance);
        // The default record is 0, so any positive distance becomes the new record.
        Assert.Equal(distance, SocialService.CurrentUserRecord);
        Assert.True(GameManager.Instance.NewRecord);
        Assert.Equal(distance + " M", Find<Text>("NewRecordDistance").text);
        // With a new record the "GAME OVER" text is absent. The not-a-record fact below shows the
        // opposite.
        Assert.Null(Find("EndText"));
        // The end fade plane settles at 80 of 255, compared to three decimals.
        Assert.Equal(80f / 255f, Find<CanvasGroup>("EndFadePlane").alpha, 3);
        Assert.All(new[] { "RetryButton", "ShareButton", "FacebookButton", "RankButton", "RateButton", "GoToStartButton" },
            name => Assert.True(Visible(name), name));
        Assert.True(Visible("FreeGiftButton"));
        Assert.Null(Find("BonusAdButton"));
        Assert.Null(Find("BonusLotteryButton"));
    }

    [Fact]
    public void ARoundEndsOnceAndOnlyABestDistanceIsANewRecord()
    {
        var posts = new List<MenuState>();
        // Collects every menu state posted, so repeated debriefing posts would be counted.
        NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, state => posts.Add((MenuState)(int)state));
        // A record of 500 m is out of reach in a fresh round, so the end is not a new record and
        // the stored value stays 500.
        PlayerPrefs.SetInt("com.mivelia.lannetra.userRecord", 500);
        StartRound();

        // Two direct reports and a hazard hit must together produce a single debriefing.
        GameManager.Instance.ReportGameOver();
        GameManager.Instance.ReportGameOver();
        Player.Hit("Spikes");
        Wait(1f);

        Assert.Single(posts, state => state == MenuState.Debriefing);
        Assert.False(GameManager.Instance.NewRecord);
        Assert.Equal(500, SocialService.CurrentUserRecord);
        Assert.Equal("GAME OVER", Find<Text>("EndText").text);
        Assert.Equal(Ball.DistanceInLevel + " M", Find<Text>("EndDistance").text);
        Assert.Null(Find("NewRecordText"));
    }

    [Fact]
    public void TheClassicBallEndsTheRoundWhenItStandsStillAtTheEnd()
    {
        StartRound();
        // Without a pull the classic ball is standing still when the timer reaches zero, so the
        // round ends within 0.1 s instead of after the fade.
        WaitUntil(() => GameTimer.Instance.RemainingTime <= 0);
        Wait(0.1f);

        Assert.Equal(MenuState.Debriefing, State);
    }

    [Fact]
    public void TheGameOverTimerEndsTheRoundOfABallThatDoesNotReportItsStop()
    {
        // Owning and selecting the fire ball makes Restart spawn a ball that does not end the
        // round on stopping. The timer alone must then end the round, with no extra wait after
        // zero.
        PlayerPrefs.SetInt("com.mivelia.lannetra.ball.fire", 1);
        PlayerPrefs.SetString(StoreItemElement.SelectedBallSkin, "com.mivelia.lannetra.ball.fire");
        Restart();
        Assert.False(Ball.ReportGameOverOnStop);
        StartRound();
        Player.Touch(540f, 1900f);
        WaitUntil(() => GameTimer.Instance.RemainingTime <= 0);

        Assert.Equal(MenuState.Debriefing, State);
    }

    [Fact]
    public void RetryGivesAFreshLevelWithTheBallAtTheStartAndAFullTimer()
    {
        LevelRoot level = LevelRoot.Instance;
        StartRound();
        EndRound();

        Assert.True(Player.Click("RetryButton"));
        Wait(1f);

        Assert.Equal(MenuState.Start, State);
        // Retry rebuilds the level instead of reusing the old LevelRoot.
        Assert.NotSame(level, LevelRoot.Instance);
        Assert.Equal(Vector3.zero, Ball.transform.position);
        Assert.False(GameTimer.Instance.TimerStarted);
        Assert.Equal(54, GameTimer.Instance.RemainingTime);
        Assert.Equal("BEST: <b>" + SocialService.CurrentUserRecord + " M</b>", Find<TMPro.TextMeshProUGUI>("BestText").text);
    }

    [Fact]
    public void GoingToStartFromTheEndScreenGivesAFreshLevelWhereATouchStartsARound()
    {
        LevelRoot level = LevelRoot.Instance;
        StartRound();
        Player.Hit("Spikes");
        Wait(2.5f);

        Assert.True(Player.Click("GoToStartButton"));
        Wait(1f);

        Assert.Equal(MenuState.Start, State);
        Assert.NotSame(level, LevelRoot.Instance);
        Assert.Equal("BEST: <b>" + SocialService.CurrentUserRecord + " M</b>", Find<TextMeshProUGUI>("BestText").text);
        StartRound();
        Assert.Equal(MenuState.Gameplay, State);
        Assert.True(Ball.transform.position.y > 0f);
    }

    [Fact]
    public void TheBallPausesResumesResetsHidesAndIsReplaced()
    {
        Vector3 scale = Ball.transform.localScale;
        Ball.ApplyForce(new Vector3(0f, 100f));
        Wait(0.1f);
        Ball.ApplyForce(Vector3.zero);
        Vector2 velocity = Ball.Rigidbody2D.velocity;
        Assert.True(velocity.y > 0f);

        Ball.Pause();
        // The second Pause must not disturb what Unpause restores: the velocity from before the
        // first Pause.
        Ball.Pause();
        Assert.True(Ball.Rigidbody2D.IsSleeping());
        Ball.Unpause();
        Assert.Equal(velocity, Ball.Rigidbody2D.velocity);

        Ball.Reset();
        Assert.False(Ball.Started);
        Wait(0.05f);
        // The position and velocity are back after 0.05 s. The scale is checked only after a
        // further 0.2 s, so it may still differ just after the reset.
        Assert.Equal(Ball.StartPosition, Ball.transform.position);
        Assert.Equal(Vector2.zero, Ball.Rigidbody2D.velocity);
        Wait(0.2f);
        Assert.Equal(scale, Ball.transform.localScale);

        MagnetBallController old = Ball;
        // Store element 1 supplies the replacement prefab. The camera must switch its target to
        // the new ball.
        MagnetBallController.ReplaceBallWithPrefab(Find("Canvas").GetComponentsInChildren<StoreItemElement>(true)[1].BallPrefab);
        Assert.NotSame(old, Ball);
        Assert.Same(Ball.transform, Object.FindObjectOfType<StrategyCameraController>().Target);
        Ball.Hide();
        Assert.Null(MagnetBallController.Instance);
    }

    [Fact]
    public void ABallWithoutATrailStartsAndResets()
    {
        GameObject prefab = Find("Canvas").GetComponentsInChildren<StoreItemElement>(true)[1].BallPrefab;
        // DestroyImmediate removes the Trail child at once, so the ball built next has no trail.
        // Start and Reset must cope with a null TrailRenderer.
        Object.DestroyImmediate(prefab.transform.Find("Trail").gameObject);
        MagnetBallController.ReplaceBallWithPrefab(prefab);
        Wait(0.1f);
        Assert.Null(Ball.TrailRenderer);

        Ball.ApplyForce(new Vector3(0f, 100f));
        Wait(0.1f);
        Ball.Reset();
        Wait(0.05f);

        Assert.Equal(Ball.StartPosition, Ball.transform.position);
    }
}
