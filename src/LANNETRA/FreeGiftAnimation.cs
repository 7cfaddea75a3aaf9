/*
 * Shows a gem gift amount as "+ N", for example "+ 25". It then restarts, delays included, and
 * plays the DOTween tweens tied to the amount text, the gem image and this object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA
{
    [RequireComponent(typeof(Text))]
    public class FreeGiftAnimation : MonoBehaviour
    {
        [SerializeField]
        private Text gemAmountText;
        [SerializeField]
        private Image gemImage;

        public void StartAnimation(int gemAmount)
        {
            gemAmountText.text = "+ " + gemAmount.ToString();
            DOTween.Restart(gemAmountText.gameObject, true);
            DOTween.Restart(gemImage.gameObject, true);
            DOTween.Restart(gameObject, true);
            DOTween.Play(gemAmountText.gameObject);
            DOTween.Play(gemImage.gameObject);
            DOTween.Play(gameObject);
        }
    }
}
