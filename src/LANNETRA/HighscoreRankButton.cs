/*
 * Opens the leaderboard UI through SocialService. Because it derives from MonoBehaviour rather
 * than GlowButton, it does not react to menu states. OnClicked is public and no click listener is
 * registered in this class.
 */
namespace LANNETRA
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    using JetBrains.Annotations;

    public class HighscoreRankButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private Image overlay;


        #region Event Handlers

        [UsedImplicitly]
        public void OnClicked()
        {
            SocialService.ShowLeaderboardUI(null);
        }

        /// <summary>
        /// Gives the same press highlight as BonusAdButton: an opaque overlay while pressed,
        /// transparent on release.
        /// </summary>
        [UsedImplicitly]
        public void OnPointerDown(PointerEventData eventData)
        {
            overlay.color = new Color(1f, 1f, 1f, 1f);
        }

        [UsedImplicitly]
        public void OnPointerUp(PointerEventData eventData)
        {
            overlay.color = new Color(1f, 1f, 1f, 0f);
        }
        #endregion
    }

}
