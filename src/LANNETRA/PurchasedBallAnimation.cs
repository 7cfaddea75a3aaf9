using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA
{
    /// <summary>
    /// Shows the ball just won, replaying the tweens on its image and on this object.
    /// </summary>
    public class PurchasedBallAnimation : MonoBehaviour
    {
        [SerializeField]
        private Image ballImage;

        public void StartAnimation(Sprite ballSprite)
        {
            ballImage.sprite = ballSprite;
            DOTween.Restart(ballImage.gameObject, true);
            DOTween.Restart(gameObject, true);
            DOTween.Play(ballImage.gameObject);
            DOTween.Play(gameObject);
        }
    }
}
