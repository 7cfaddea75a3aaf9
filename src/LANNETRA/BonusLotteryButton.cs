/*
 * Offers a lottery, paid in gems, that unlocks a random unowned ball from the store. Like the ad
 * bonus, it lives on the debriefing view or in the shop, chosen by triggerSCN. In the shop it
 * appears only at 100 gems or more. The menu-state handler records which scene showed the button
 * in activeSCN. BonusButtonService can ask for it to reappear through
 * ShowButtonLotteryAfterButtonAd. The sprites handed to AnimatedBallButton come from the same
 * unowned, non-excluded items the draw picks from.
 */
namespace LANNETRA
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    public class BonusLotteryButton : AnimatedBallButton
    {
        /// <summary>
        /// The shop variant appears from this gem count; 100 shows it and 99 hides it.
        /// </summary>
        const int gemCountToAppearInShop = 100;

        [SerializeField]
        private PurchasedBallAnimation purchasedBallAnimation;

        [SerializeField]
        private int lotteryCost;

        [SerializeField]
        private TriggerSCN triggerSCN;

        /// <summary>
        /// Set only when the menu-state handler fades the button in, so it remembers which scene
        /// last made the button visible.
        /// </summary>
        private TriggerSCN activeSCN;

        #region Unity Manager handlers
        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }

            // Stays subscribed for the component's lifetime and is removed in OnDestroy.
            BonusButtonService.ShowButtonLotteryAfterButtonAd += BonusButtonService_ShowButtonLotteryAfterButtonAd;

            if (MainMenuController.MenuState == MenuState.Shop)
            {
                this.OnMenuStateChangedHandler(MenuState.Shop);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            BonusButtonService.ShowButtonLotteryAfterButtonAd -= BonusButtonService_ShowButtonLotteryAfterButtonAd;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// The button fades in only when its own scene is the one that last showed it. A shop
        /// button therefore ignores a request raised for the debriefing side, and the reverse.
        /// </summary>
        private void BonusButtonService_ShowButtonLotteryAfterButtonAd()
        {
            if (this.triggerSCN == this.activeSCN)
            {
                this.FadeIn();
            }
        }

        #endregion

        #region Unity Button
        protected override void OnClicked()
        {
            // The ball is picked before the gem check; nothing is bought when every lottery ball
            // is owned.
            StoreItemElement selectedBallItem = this.SelectRandomBall();
            if (selectedBallItem == null)
            {
                return;
            }

            // Gems are checked and spent only after a ball has been chosen; without enough gems,
            // only a log line is written and nothing changes.
            if (GameManager.Instance.CanBuyItemForGems(this.lotteryCost))
            {
                GameManager.Instance.BuyItemForGems(this.lotteryCost);

                selectedBallItem.UnlockItem();

                // The flag passed to UseItem depends on the trigger scene: false on the debriefing
                // view, true in the shop.
                if(this.triggerSCN == TriggerSCN.SCN_END)
                {
                    selectedBallItem.UseItem(false);
                }
                else
                {
                    selectedBallItem.UseItem(true);
                }

                // A screen flash runs (the fade controller fades in, then out on completion) while
                // the purchased ball animates and the button hides at once.
                FadeController.Instance.FadeIn(() => FadeController.Instance.FadeOut());
                this.purchasedBallAnimation.StartAnimation(selectedBallItem.BallIcon.sprite);
                this.FadeOut(true, true);
            }
            else
            {
                Debug.Log("Not enough gems for lottery");
            }
        }
        #endregion

        #region Animated Ball Button
        /// <summary>
        /// Walks UnlockableItems by index and keeps each item that is neither owned nor excluded
        /// from the lottery. When UnlockableItemCount is zero it returns an empty list without
        /// looping.
        /// </summary>
        protected override List<Sprite> RetreiveBallSprites()
        {
            var sprites = new List<Sprite>();

            // Check if not all the items are already owned
            if (StoreItemElement.UnlockableItemCount > 0)
            {
                // Create lottery wheel with every ball in the store and remove owned items
                for (int i = 0; i < StoreItemElement.UnlockableItems.Count(); i++)
                {
                    if (!StoreItemElement.UnlockableItems[i].IsOwned && !StoreItemElement.UnlockableItems[i].ExcludeFromLottery)
                    {
                        sprites.Add(StoreItemElement.UnlockableItems[i].BallIcon.sprite);
                    }
                }

                return sprites;
            }

            // All items are already owned
            return new List<Sprite>();
        }
        #endregion

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;

            if (this.triggerSCN == TriggerSCN.SCN_END)
            {
                if (state == MenuState.Debriefing && BonusButtonService.IsLotteryRun)
                {
                    this.activeSCN = TriggerSCN.SCN_END;

                    this.FadeIn();
                }
                else
                {
    				this.FadeOut(state == MenuState.NotInit, true);
                }
            }
            else if (this.triggerSCN == TriggerSCN.SCN_SHOP)
            {
                // BonusAdButton's shop variant needs fewer than the same 100 gems, so the two shop
                // buttons never both qualify for one gem count.
                if (state == MenuState.Shop && GameManager.Instance.GemCount >= gemCountToAppearInShop)
                {
                    this.activeSCN = TriggerSCN.SCN_SHOP;

                    this.FadeIn();
                }
                else
                {
                    this.FadeOut(state == MenuState.NotInit, true);
                }
            }
        }
        #endregion

        #region Auxiliary methods
        /// <summary>
        /// Picks evenly among lottery elements not yet owned. Random.Range with int bounds excludes
        /// the upper bound, so with 3 unowned balls the index is 0, 1 or 2. Returns null when no
        /// store element takes part in the lottery.
        /// </summary>
        private StoreItemElement SelectRandomBall()
        {
            List<StoreItemElement> storeElements = RetreiveLotteryElements();

            if(storeElements.Count > 0)
            {
                List<StoreItemElement> unownedBalls = storeElements.Where(element => !element.IsOwned).ToList();

                StoreItemElement selectedBallItem = unownedBalls[Random.Range(0, unownedBalls.Count)];
                return selectedBallItem;
            }

            return null;
        }

        /// <summary>
        /// The lottery pool is every unlockable item not flagged ExcludeFromLottery, owned or not.
        /// </summary>
        private List<StoreItemElement> RetreiveLotteryElements()
        {
            return StoreItemElement.UnlockableItems.Where(element => element.ExcludeFromLottery == false).ToList();
        }
        #endregion
    }
}
