/*
 * Shows the player's gem count and fades its CanvasGroup in or out. Init finds a TextMeshProUGUI
 * or else a Unity Text, the CanvasGroup and the first child Image, subscribes to gem changes, game
 * start and menu-state notifications, and applies the NotInit state at once. Gem changes rewrite
 * the count, show the counter when it rises from zero and briefly swap the sprite on gains.
 * VisualizeInsufficientGems blinks the counter twice through chained fades.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Welsaro.Core;

namespace LANNETRA {

	[RequireComponent(typeof(CanvasGroup))]
	public class GemCounter : Singleton<GemCounter> {

		/// <summary>
		/// At most one text is written; the TextMeshPro one wins when both exist.
		/// </summary>
		private TextMeshProUGUI textMesh;
		private Text unityTextMesh;
		private CanvasGroup canvasGroup;
        private Image gemImage;
        [Tooltip("Time in seconds for the gem sprite to flash")]
        [SerializeField]
        private Sprite RegularSprite;
        [Tooltip("Time in seconds for the gem sprite to flash")]
        [SerializeField]
        private Sprite FlashingSprite;
        /// <summary>
        /// Time in seconds for the gem counter to fade in
        /// </summary>
        [Tooltip("Time in seconds for the gem counter to fade in"), Header("Fade related parameters")]
		[SerializeField]
		private float FadeInTime = .5f;
		/// <summary>
		/// Time in seconds for the gem counter to fade out
		/// </summary>
		[SerializeField, Tooltip("Time in seconds for the gem counter to fade out")]
		private float FadeOutTime = .5f;
		/// <summary>
		/// Time in seconds for the gem counter change text to stay in full visibility
		/// </summary>
		[SerializeField, Tooltip("Time in seconds for the gem counter change text to stay in full visibility")]
		private float ShowChangeHoldTime = 1f;
		/// <summary>
		/// Time in seconds for the gem counter to blink once for the insufficient gem visualization
		/// </summary>
		[Tooltip("Time in seconds for the gem counter to blink once for the insufficient gem visualization"), SerializeField]
		private float BlinkTime = .5f;
        /// <summary>
        /// Time in seconds for the gem sprite to flash
        /// </summary>
        [Tooltip("Time in seconds for the gem sprite to flash"), Header("Flashing effect parameters")]
        [SerializeField]
        private float FlashingTime = .5f;

        private bool isFading;

		public override void Init()
		{
			base.Init();
			textMesh = GetComponent<TextMeshProUGUI>();
            unityTextMesh = GetComponent<Text>();
			canvasGroup = GetComponent<CanvasGroup>();
            gemImage = GetComponentInChildren<Image>();
			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
			GameManager.Instance.OnGemsChanged += OnChangeGemCount;
			GameManager.Instance.OnGameStarted += OnGameStart;
			// Applies the NotInit state now: the counter fades in when gems exist and otherwise
			// hides at once, and the check below also hides it immediately when there are no gems.
			OnMenuStateChangedHandler(MenuState.NotInit);

			if (GameManager.Instance.GemCount < 1)
			{
				FadeOut(canvasGroup, true);
			}
			if (textMesh != null)
			{
				textMesh.SetText(GameManager.Instance.GemCount.ToString());
			}
            else if(unityTextMesh != null)
            {
                unityTextMesh.text = GameManager.Instance.GemCount.ToString();
            }
		}
		protected override void HandleDestroy()
		{
			base.HandleDestroy();
			GameManager.Instance.OnGemsChanged -= OnChangeGemCount;
			GameManager.Instance.OnGameStarted -= OnGameStart;
			NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
		}

		void OnChangeGemCount(int gemChange)
		{
			// A count equal to the change means the counter rose from zero, e.g. a change of 3
			// with a count of 3, so it fades in.
			if (GameManager.Instance.GemCount == gemChange)
			{
				FadeIn(canvasGroup);
			}
			if (textMesh != null)
			{
				textMesh.SetText(GameManager.Instance.GemCount.ToString());
			}
            else if (unityTextMesh != null)
            {
                unityTextMesh.text = GameManager.Instance.GemCount.ToString();
            }
            // Only gains flash the sprite; spends just update the text.
            if (gemChange > 0)
            {
                StartCoroutine(FlashGemSprite(FlashingTime));
            }
		}

        /// <summary>
        /// Shows the flashing sprite for the given seconds, then the regular one; overlapping calls
        /// each restore the regular sprite when their own wait ends.
        /// </summary>
        IEnumerator FlashGemSprite(float time)
        {
            gemImage.sprite = FlashingSprite;
            yield return new WaitForSeconds(time);
            gemImage.sprite = RegularSprite;
        }

		void OnGameStart()
		{
			if (GameManager.Instance.GemCount == 0)
			{
				FadeOut(canvasGroup);
			}
		}

        void OnMenuStateChangedHandler(object stateObject)
        {
            var menuState = (MenuState)(int)stateObject;
            // Visible in Debriefing, Gameplay and Shop, and in NotInit only when gems exist; every
            // other state fades out, and NotInit hides immediately.
            if (menuState == MenuState.Debriefing || menuState == MenuState.Gameplay || menuState == MenuState.Shop ||
                (menuState == MenuState.NotInit && GameManager.Instance.GemCount > 0))
            {
                FadeIn(canvasGroup);
            }
            else
            {
                FadeOut(canvasGroup, immediately: menuState == MenuState.NotInit);
            }
        }

        /// <summary>
        /// Immediate mode sets alpha without a tween and does not call onComplete; the tweened path
        /// clears isFading and calls onComplete when done.
        /// </summary>
        void FadeIn(CanvasGroup canvasGroup, bool immediately = false, System.Action onComplete = null)
		{
			if (immediately)
			{
				canvasGroup.alpha = 1f;
			}
			else
			{
				isFading = true;
				canvasGroup.DOFade(1f, FadeInTime).OnComplete(() =>
				{
					isFading = false;
					if (onComplete!=null) onComplete();
				});
			}
		}

		void FadeOut(CanvasGroup canvasGroup, bool immediately = false, System.Action onComplete = null, float delay = 0)
		{
			if (immediately)
			{
				canvasGroup.alpha = 0f;
			}
			else
			{
				isFading = true;
				canvasGroup.DOFade(0f, FadeOutTime).SetDelay(delay).OnComplete(() =>
				{
					isFading = false;
					if (onComplete!=null) onComplete();
				});
			}
		}

		/// <summary>
		/// Four fades of BlinkTime / 2 each, so with 0.5 the counter blinks twice over 1 s, ends
		/// fully visible and then logs a warning.
		/// </summary>
		public void VisualizeInsufficientGems()
		{
			DoFadeout(()=> {
				DoFadein(()=> {
					DoFadeout(()=> {
						DoFadein(()=> {
							Debug.LogWarning("Executed VisualizeInsufficientGems");
						});
					});
				});
			});
		}

		/// <summary>
		/// onComplete is invoked without a null check, so callers must pass one.
		/// </summary>
		void DoFadein(System.Action onComplete)
		{
			canvasGroup.DOFade(1f, BlinkTime / 2f).OnComplete(() => {onComplete();});
		}
		void DoFadeout(System.Action onComplete)
		{
			canvasGroup.DOFade(0f, BlinkTime / 2f).OnComplete(() => {onComplete();});
		}
	}
}
