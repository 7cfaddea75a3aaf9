/*
 * Opens the shop scene when clicked and is shown only on the start scene. The ball animation
 * handed to AnimatedBallButton uses every element of the assigned shop screen, owned or not. The
 * lottery button, by contrast, uses only the unowned set.
 */
namespace LANNETRA
{
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;

    using Welsaro.Core;

    [RequireComponent(typeof(Button))]
    public class ShopButton : AnimatedBallButton
    {
        #region Inspector Variables
        [SerializeField]
        private ShopScreen shopScreen;
        #endregion

        #region Unity Engine

        protected override void Start()
        {
            base.Start();

            if (this.Button != null)
            {
                this.Button.onClick.AddListener(this.OnClicked);
            }
        }
        #endregion

        #region Unity Button

        protected override void OnClicked()
        {
            MainMenuController.Instance.ShowSceneShop();
        }
        #endregion

        #region Glow Button

        protected override void OnMenuStateChangedHandler(object stateObject)
        {
            var state = (MenuState)(int)stateObject;
            if (state == MenuState.SceneStart)
            {
				this.FadeIn();
            }
            else
            {
				this.FadeOut(state == MenuState.NotInit, true);
            }
        }
        #endregion

        #region Animated Ball Button
        /// <summary>
        /// Needs shopScreen to be assigned; returns each element's BallIcon sprite in StoreElements
        /// order.
        /// </summary>
        protected override List<Sprite> RetreiveBallSprites()
        {
            StoreItemElement[] storeElements = this.shopScreen.StoreElements;

            return storeElements.Select(element => element.BallIcon.sprite).ToList();
        }
        #endregion
    }
}
