/*
 * Checks the shop screen and the bonuses the debriefing offers, driven through named buttons,
 * scrolling and PlayerPrefs. Gems are set directly with SetGems, and ownership is set with a
 * preference value of 1 under a ball's key. The selected skin is stored under
 * StoreItemElement.SelectedBallSkin, which Restart reads back. Debriefing bonuses depend on which
 * turn BonusButtonService picks, so EndRoundsUntil replays rounds until the wanted one comes up.
 * Billing is faked through IAPService flags, and its answers are read from the Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANNETRA;
using UnityEngine;
using UnityEngine.UI;
using Welsaro.Core;
using Xunit;

// The shop and the debriefing's bonuses: skins, lottery, rewarded ads, the free gift and billing.
public class ShopTests : GameTest
{
    private static void OpenShop()
    {
        Assert.True(Player.Click("ShopButton"));
        // The wait covers the shop's opening transition before anything is found by name.
        Wait(1f);
    }

    // Plays rounds, retrying between them, until the debriefing offers the wanted bonus.
    private static void EndRoundsUntil(Func<bool> turn)
    {
        // Up to three rounds. Each is ended and then offered to the predicate, and a retry only
        // follows a round whose turn did not match.
        for (int round = 0; round < 3; round++)
        {
            StartRound();
            EndRound();
            if (turn())
            {
                // The extra second lets the debriefing finish showing its buttons before the
                // caller looks for them.
                Wait(1f);
                return;
            }
            Player.Click("RetryButton");
            Wait(1f);
        }
        Assert.Fail("the bonus never came");
    }

    [Fact]
    public void TheShopCentresAnItemAndPlayEquipsAnOwnedOneForThisRunAndTheNext()
    {
        PlayerPrefs.SetInt("com.mivelia.lannetra.ball.ice", 1);
        var posts = new List<MenuState>();
        NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, state => posts.Add((MenuState)(int)state));
        OpenShop();
        // Opening the shop posts Shop and nothing else.
        Assert.Equal(new[] { MenuState.Shop }, posts);
        Assert.Equal(1f, Find<CanvasGroup>("ShopScreen").alpha);
        Assert.True(Visible("Title classic") && Visible("PlayButton"));

        // One scroll of -400 moves from the classic ball to the fire ball. Fire is not owned, so
        // it shows its objective instead of a play button.
        Player.Scroll(-400f);
        Assert.True(Visible("Title fire") && Visible("Objective fire"));
        Assert.Null(Find("Title classic"));
        Assert.Null(Find("PlayButton"));
        Assert.Contains("[Sound] scroll", Log);
        // With no gems, clicking the objective dims the gem counter and logs the insufficient-gems
        // visualisation.
        Assert.True(Player.Click("Objective fire"));
        Wait(0.2f);
        Assert.True(Find<CanvasGroup>("GemCounter").alpha < 0.5f);
        Wait(1f);
        Assert.Contains("Executed VisualizeInsufficientGems", Log);

        // A second scroll reaches the ice ball. It is owned, so the play button returns.
        Player.Scroll(-400f);
        Assert.True(Player.Click("PlayButton"));
        Wait(1f);
        Assert.Equal(MenuState.Start, State);
        Assert.Equal("Ballice", Ball.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(Vector3.zero, Ball.transform.position);

        // The choice survives a restart because the selection is stored in PlayerPrefs.
        Restart();
        Assert.Equal("Ballice", Ball.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TheLotterySpendsGemsOnARandomBallNotYetOwnedAndEquipsIt()
    {
        // The lottery price is 100 gems: 250 becomes 150 below. At or above the price the ad
        // button is hidden.
        SetGems(250);
        OpenShop();
        Assert.True(Visible("ShopLotteryButton"));
        // The button's image previews one of the balls not yet owned.
        Assert.Contains(Find<Image>("ShopLotteryButton").sprite.name, new[] { "fire ball", "ice ball" });
        Assert.Null(Find("ShopAdButton"));

        Assert.True(Player.Click("ShopLotteryButton"));

        Assert.Equal(150, GameManager.Instance.GemCount);
        string won = PlayerPrefs.GetString(StoreItemElement.SelectedBallSkin);
        Assert.Contains(won, new[] { "com.mivelia.lannetra.ball.fire", "com.mivelia.lannetra.ball.ice" });
        Assert.Equal(1, PlayerPrefs.GetInt(won));
        // The ball sprite is named "Ball" plus the key's last segment, and the won-ball image is
        // that segment plus " ball".
        Assert.Equal("Ball" + won.Split('.').Last(), Ball.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(won.Split('.').Last() + " ball", Find<Image>("WonBall").sprite.name);
        Assert.Null(Find("ShopLotteryButton"));
    }

    [Fact]
    public void ALotteryWithNoBallLeftToWinKeepsTheGems()
    {
        UnlockEveryLotteryBall();
        SetGems(350);
        OpenShop();

        Assert.True(Player.Click("ShopLotteryButton"));

        // With nothing left to win the lottery leaves the gems unchanged.
        Assert.Equal(350, GameManager.Instance.GemCount);
    }

    [Fact]
    public void WithTooFewGemsTheLotteryBuysNothing()
    {
        SetGems(100);
        OpenShop();
        // The shop opens with enough gems to show the lottery button, then the balance drops below
        // the price underneath it.
        SetGems(60);

        Player.Click("ShopLotteryButton");

        Assert.Equal(60, GameManager.Instance.GemCount);
        // The count of unlockable items stays at 4, so nothing was unlocked.
        Assert.Equal(4, StoreItemElement.UnlockableItemCount);
        Assert.Contains("Not enough gems for lottery", Log);
    }

    [Fact]
    public void TheDebriefingsLotteryTurnEquipsTheBallWithoutLeavingTheDebriefing()
    {
        // Exactly the price, so the lottery turn spends the balance down to 0.
        SetGems(100);
        EndRoundsUntil(() => BonusButtonService.IsLotteryRun);
        Assert.True(Visible("BonusLotteryButton"));

        Assert.True(Player.Click("BonusLotteryButton"));

        Assert.Equal(0, GameManager.Instance.GemCount);
        Assert.Equal(MenuState.Debriefing, State);
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString(StoreItemElement.SelectedBallSkin));
    }

    [Fact]
    public void AnAdThatLeavesTheGemsBelowTheLotterysPriceBringsNoLotteryButton()
    {
        OpenShop();
        Assert.True(Player.Click("ShopAdButton"));
        Wait(1f);

        // From 0 gems one ad gives 20, still below 100, so the lottery stays hidden.
        Assert.Equal(20, GameManager.Instance.GemCount);
        Assert.Null(Find("ShopLotteryButton"));
    }

    [Fact]
    public void ARewardedAdWatchedToTheEndGivesGemsAndTheLotteryButtonReturns()
    {
        // 80 plus the ad's 20 reaches the lottery's price of 100, which hides the ad button and
        // shows the lottery button.
        SetGems(80);
        OpenShop();
        Assert.Equal("+ 20", Find<Text>("ShopAdReward").text);

        Assert.True(Player.Click("ShopAdButton"));
        Wait(1f);

        Assert.Equal(100, GameManager.Instance.GemCount);
        Assert.Contains("[Sound] bonus", Log);
        Assert.Contains("[Analytics] gems adGems=20", Log);
        Assert.Null(Find("ShopAdButton"));
        Assert.True(Visible("ShopLotteryButton"));

        Player.Click("ShopBackButton");
        EndRoundsUntil(() => BonusButtonService.IsAdRun);
        Assert.True(Visible("BonusAdButton"));
        Assert.True(Player.Click("BonusAdButton"));
        // The debriefing ad adds another 20, to 120.
        Assert.Equal(120, GameManager.Instance.GemCount);
        Assert.Null(Find("BonusAdButton"));
    }

    [Fact]
    public void TheFreeGiftPaysLessEachTimeItIsClaimed()
    {
        var rewards = new List<int>();
        while (rewards.Count < 5)
        {
            EndRoundsUntil(() => BonusButtonService.IsGiftRun);
            // A gift turn offers neither the ad nor the lottery bonus.
            Assert.Null(Find("BonusAdButton"));
            Assert.Null(Find("BonusLotteryButton"));
            int gems = GameManager.Instance.GemCount;
            Assert.True(Player.Click("FreeGiftButton"));
            rewards.Add(GameManager.Instance.GemCount - gems);
            Assert.Equal("+ " + rewards.Last(), Find<Text>("GiftAmount").text);
            Player.Click("RetryButton");
            Wait(1f);
        }

        // The gift falls by 10 per claim, 50 to 40 to 30 to 20, and stays at 20 for the fifth
        // claim.
        Assert.Equal(new[] { 50, 40, 30, 20, 20 }, rewards);
    }

    [Fact]
    public void BillingAnswersUnpaidAndOncePaidTheStoreButtonsAndThePromoGo()
    {
        OpenShop();
        Assert.True(Visible("RemoveAdsButton") && Visible("RestoreButton"));

        // While unpaid, both store buttons only log their answers and remain, and no alert is
        // raised.
        Player.Click("RemoveAdsButton");
        Player.Click("RestoreButton");
        Wait(1f);
        Assert.Contains("[Store] remove ads: purchase not completed", Log);
        Assert.Contains("[Store] restore purchases: nothing to restore", Log);
        Assert.False(IAPService.AdsRemoved);
        Assert.True(Visible("RemoveAdsButton") && Visible("RestoreButton"));
        Assert.DoesNotContain(Log, line => line.StartsWith("[Alert]"));

        // Before the store is initialised, buying raises an alert with a Close button instead.
        IAPService.Initialized = false;
        Player.Click("RemoveAdsButton");
        Assert.Contains("[Alert] Apple Platform Error: IAP not ready, store has not provided products yet [Close]", Log);

        IAPService.Initialized = true;
        // Once ads are removed the store buttons are gone on the next opening, and ending a round
        // shows no interstitial.
        IAPService.AdsRemoved = true;
        Player.Click("ShopBackButton");
        Wait(1f);
        OpenShop();
        Assert.Null(Find("RemoveAdsButton"));
        Assert.Null(Find("RestoreButton"));
        Player.Click("ShopBackButton");
        StartRound();
        EndRound();
        Assert.DoesNotContain("[Promo] interstitial shown", Log);
    }

    [Fact]
    public void StoreButtonsOpenedBeforeTheStoreIsReadyShowOnceItIs()
    {
        IAPService.Initialized = false;
        Restart();
        OpenShop();
        Assert.Null(Find("RemoveAdsButton"));

        // Reporting the store ready while the shop is already open must bring the buttons in
        // without reopening it.
        IAPService.ReportInitialized(true);
        Wait(1f);

        Assert.True(Visible("RemoveAdsButton") && Visible("RestoreButton"));
    }
}
