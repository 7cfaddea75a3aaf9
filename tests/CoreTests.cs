/*
 * Each fact drives the booted game through GameTest's helpers (Wait, Find, StartRound, SetGems and
 * the Player input) and checks one rule: listeners removed during a post, a singleton being
 * replaced, the start screen's button fade, sound groups and the queued track, the sounds of
 * clicks and hits, where touches may pull the ball, the lottery bonus and a camera controller with
 * no target. Steps with no assert of their own, such as posting to a name nobody listens to, still
 * count, because any exception the game logs fails the test when it is disposed.
 */
using System.Collections.Generic;
using DG.Tweening;
using LANNETRA;
using UnityEngine;
using UnityEngine.UI;
using Welsaro.Core;
using Xunit;

// The rules the jobs rest on: notifications, singletons, the buttons' fades, sounds, touches and
// the choice of bonus.
public class CoreTests : GameTest
{
    [Fact]
    public void AListenerRemovedDuringAPostIsNotCalledAfterItsRemoval()
    {
        var calls = new List<string>();
        System.Action<object> second = data => calls.Add("second");
        System.Action<object> first = null;
        // The first listener removes itself and the second while the first post is still running.
        // The list expects exactly one call: the second listener must be skipped in that same
        // post, and the second post must reach nobody.
        first = data =>
        {
            calls.Add("first");
            NotificationManager.RemoveListener("Test", first);
            NotificationManager.RemoveListener("Test", second);
        };
        NotificationManager.AddListener("Test", first);
        NotificationManager.AddListener("Test", second);

        NotificationManager.PostNotification("Test", null);
        NotificationManager.PostNotification("Test", null);
        // Only checks that a post with no listeners passes quietly, since a logged exception would
        // fail the test.
        NotificationManager.PostNotification("Nobody listens", null);

        Assert.Equal(new[] { "first" }, calls);
    }

    [Fact]
    public void ASingletonIsTheSceneOneUntilDestroyedThenANewObject()
    {
        GameplayManager sceneOne = GameplayManager.Instance;
        Assert.Equal("Gameplay", sceneOne.name);

        // After DestroyImmediate, Instance is expected to hand back a new object named after the
        // class instead of the scene's "Gameplay" object.
        Object.DestroyImmediate(sceneOne.gameObject);

        Assert.Equal("GameplayManager", GameplayManager.Instance.name);
    }

    [Fact]
    public void AGlowButtonFadingInIsInvisibleAndNotInteractableUntilItsFadeEnds()
    {
        // The reset and reload repeat the boot done by the constructor so the button can be
        // checked only two frames into a fresh scene, before its fade can have ended.
        Engine.Reset();
        Engine.LoadScene(GameScene.Build);
        Engine.Frame(Player.FrameTime);
        Engine.Frame(Player.FrameTime);
        var rank = GameObject.Find("RankButton").GetComponent<Button>();

        Assert.Equal(MenuState.Start, State);
        Assert.False(rank.interactable);
        Assert.True(rank.targetGraphic.color.a < 0.1f);
        // 0.26 seconds lets the fade finish, and only then must the button become interactable and
        // fully opaque.
        Wait(0.26f);
        Assert.True(rank.interactable);
        Assert.Equal(1f, rank.targetGraphic.color.a);
    }

    [Fact]
    public void SoundsPlayByGroupAndTheTrackPlaysOneAtATime()
    {
        Log.Clear();
        // A value with '|' names several groups and exactly one of their sounds is expected to
        // play. An unknown group, passed either by name or through LoadFromGroup, must play
        // nothing, so the log holds a single line.
        SoundManager.PlaySFX("SND_SECONDS|SND_LASTSECOND");
        SoundManager.PlaySFX("SND_NOTHING");
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("SND_NOTHING"));
        Assert.Single(Log);
        Assert.Contains(Log[0], new[] { "[Sound] seconds", "[Sound] lastsecond" });

        bool played = false;
        SoundManager.PlayImmediately(SoundManager.LoadFromGroup("SND_BONUS"), false, null);
        // Play queues the click behind the bonus track started by PlayImmediately: it must not
        // have started after 0.3 seconds, must have started by 0.6, and its callback must fire
        // only after a further 0.5, when the click itself has ended.
        SoundManager.Play(SoundManager.LoadFromGroup("SND_CLICK"), false, () => played = true);
        Wait(0.3f);
        Assert.DoesNotContain("[Sound] click", Log);
        Wait(0.3f);
        Assert.Contains("[Sound] click", Log);
        Assert.False(played);
        Wait(0.5f);
        Assert.True(played);
    }

    [Fact]
    public void AClickedButtonAndAWallTheBallMeetsPlayTheirSounds()
    {
        Assert.True(Player.Click("RankButton"));
        Assert.True(Player.Hit("WallLeft"));

        Assert.Equal(new[] { "[Sound] click", "[Sound] bounce" }, Log.FindAll(line => line.StartsWith("[Sound]")));
    }

    [Fact]
    public void TouchesPullOnlyOnTheStartScreenAndInPlayAndAWaitWithoutOneOffersRetry()
    {
        // In the shop a touch above the ball must leave it at the origin.
        Player.Click("ShopButton");
        Wait(1f);
        Player.Touch(540f, 1700f);
        Wait(0.5f);
        Assert.Equal(Vector3.zero, Ball.transform.position);
        Player.Click("ShopBackButton");
        Wait(1f);

        StartRound();
        Assert.Null(Find("RetryButton"));
        // Five seconds in play without a touch must bring up the retry offer.
        Wait(5f);
        Assert.True(Visible("RetryButton"));
        // A touch at x = 100, left of the screen's middle at 540, must hide retry and pull the
        // ball to a negative x.
        Player.Touch(100f, 1700f);
        Wait(0.5f);
        Assert.Null(Find("RetryButton"));
        Assert.True(Ball.transform.position.x < 0f);

        // Once the round is over, a touch must leave the ball exactly where it was.
        EndRound();
        Vector3 position = Ball.transform.position;
        Player.Touch(540f, 100f);
        Wait(0.5f);
        Assert.Equal(position, Ball.transform.position);
    }

    [Fact]
    public void TheLotteryTurnOffersNothingWithoutTheGemsOrABallLeftToWin()
    {
        var offered = new List<bool>();
        // Of these six rounds, the list expects exactly two that are neither gift nor ad: the
        // first must refuse the lottery and the second must offer it. The gem counts below and at
        // 100 bring both cases about.
        foreach (int gems in new[] { 0, 0, 99, 100, 100, 100 })
        {
            SetGems(gems);
            BonusButtonService.ChooseBonus();
            if (!BonusButtonService.IsGiftRun && !BonusButtonService.IsAdRun)
            {
                offered.Add(BonusButtonService.IsLotteryRun);
            }
        }
        Assert.Equal(new[] { false, true }, offered);

        UnlockEveryLotteryBall();
        // Once every ball that can be won is unlocked, no round may offer the lottery, whatever
        // the gems.
        for (int round = 0; round < 3; round++)
        {
            BonusButtonService.ChooseBonus();
            Assert.False(BonusButtonService.IsLotteryRun);
        }
    }

    [Fact]
    public void ACameraControllerWithoutATargetDisablesItself()
    {
        var camera = new GameObject("Second Camera").AddComponent<StrategyCameraController>();

        // One frame is needed for the controller to find it has no target, turn itself off and log
        // the message.
        Wait(0.1f);

        Assert.False(camera.enabled);
        Assert.Contains("No target on camera controller Second Camera", Log);
    }
}
