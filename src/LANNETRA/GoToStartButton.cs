/*
 * Returns to the start scene through MainMenuController when clicked. It keeps GlowButton's empty
 * menu-state handler, so menu-state events never change its visibility.
 */
namespace LANNETRA
{
    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    [RequireComponent(typeof(Button))]
    public class GoToStartButton : GlowButton
    {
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

        private void OnClicked()
        {
            MainMenuController.Instance.ShowSceneStart();
        }
        #endregion
    }

}
