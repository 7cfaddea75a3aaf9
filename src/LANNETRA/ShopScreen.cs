/*
 * Runs the ball-skin shop screen. Awake first puts the stored skin's ball in the scene, or an
 * always-owned ball on first run. It then numbers the shop items and subscribes to their selection
 * and unlock events. Each selection shows the title and objective child with the same index and
 * toggles the play button by ownership. Main-menu state notifications fade the screen in for the
 * Shop state and out for every other state; the isFading flag drops any fade request made while a
 * tween runs.
 */
namespace LANNETRA
{
	using DG.Tweening;

	using Welsaro.Core;
	
	using System;

	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(CanvasGroup))]
	public class ShopScreen : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("Time in seconds for the screen to fade in")]
		[Header("Fade related parameters")]
		private float FadeInTime = 0.5f;
		[Tooltip("Time in seconds for the screen to fade out")]
		[SerializeField]
		private float FadeOutTime = 0.5f;

		private ScrollRect scrollRect;
		private CanvasGroup canvasGroup;

		[SerializeField]
		private CameraControllerBase cameraController;

		[SerializeField]
		[Header("Shop items")]
		[Tooltip("Refernece to ShopItems parent object")]
		private Transform shopItemsParent;
		[SerializeField]
		[Tooltip("Refernece to Titles parent object")]
		private Transform titlesParent;
		[Tooltip("Refernece to Objectives parent object")]
		[SerializeField]
		private Transform objectivesParent;
		[Tooltip("Refernece to Play Button object")]
		[SerializeField]
		private PlayButton playButton;

		[Tooltip("Name of the sound to play")]
		[SerializeField]
		private string scrollAudioEffectGroup;

		private bool isFading = false;
		/// <summary>
		/// This index is used on shopItemsParent, titlesParent and objectivesParent alike, so those
		/// three parents must keep their children in matching order.
		/// </summary>
		private int selectedItem = 0;

		/// <summary>
		/// Searches the hierarchy again on every read.
		/// </summary>
		public StoreItemElement[] StoreElements
		{
			get
			{
				return GetComponentsInChildren<StoreItemElement>();
			}
		}

		private void Awake()
		{
			this.canvasGroup = GetComponent<CanvasGroup>();
			this.scrollRect = GetComponentInChildren<ScrollRect>();
			this.selectedItem = 0;

			StoreItemElement[] elements = this.GetComponentsInChildren<StoreItemElement>();

			if (null != elements)
			{
				// With no stored skin, the loop uses the first always-owned element; otherwise it
				// uses the element whose name matches the stored skin.
				bool noSkinWasSelectedYet = string.IsNullOrEmpty(PlayerPrefs.GetString(
					                            StoreItemElement.SelectedBallSkin
					                            , string.Empty));

				for (int i = 0; i < elements.Length; ++i)
				{
					if (noSkinWasSelectedYet)
					{
						if (elements[i].IsAlwaysOwned)
						{
							// this is the first run after the game was installed (NO PlayerPrefs for skin set)
							MagnetBallController.ReplaceBallWithPrefab(
								elements[i].BallPrefab
								, this.cameraController);

							break;
						}
					}
					else if (elements[i].IsActiveBall)
					{
						// All sData was available and we set the ball skin by means of what was stored in PlayerPres
						MagnetBallController.ReplaceBallWithPrefab(
							elements[i].BallPrefab
							, this.cameraController);

						break;
					}
				}
			}

			for (int i = 0; i < this.shopItemsParent.childCount; ++i)
			{
				StoreItemElement shopItem = this.shopItemsParent.GetChild(i).GetComponent<StoreItemElement>();
				// Setting index 0 also makes that item refresh its not-owned icon.
				shopItem.ItemIndex = i;

				shopItem.onSelectedElement += this.shopItem_onSelectedElement;
				shopItem.onUnlockedElement += this.shopItem_onUnlockedElement;

				if (i == 0)
				{
					// Old and new index are both 0 here, so title 0 is hidden and then shown
					// again, and the play button matches item 0's ownership.
					this.RefreshSelectedItem(0, shopItem);
				}
			}
		
			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, this.OnMenuStateChangedHandler);

			// Calling the handler with NotInit hides the screen at once (alpha 0) and scrolls the
			// list back to the top before any real menu event arrives.
			this.OnMenuStateChangedHandler(MenuState.NotInit);
		}

		private void shopItem_onUnlockedElement(object sender)
		{
			StoreItemElement item = sender as StoreItemElement;

			// An unlock only changes the UI when it hits the item being shown; any other item is
			// updated when it is next selected.
			if (this.selectedItem == item.ItemIndex)
			{
				this.objectivesParent.GetChild(this.selectedItem).gameObject.SetActive(false);
				this.playButton.gameObject.SetActive(true);
				this.playButton.CurrentStoreItemElement = item;
			}
		}

		private void shopItem_onSelectedElement(object sender)
		{
			StoreItemElement item = sender as StoreItemElement;

			// Ignores repeat selections of the current item, so the sound and refresh run only on
			// a real change.
			if (this.selectedItem != item.ItemIndex)
			{
				int oldSelectedItem = this.selectedItem;
				this.selectedItem = item.ItemIndex;

				SoundManager.PlaySFX(SoundManager.LoadFromGroup(this.scrollAudioEffectGroup));

				this.RefreshSelectedItem(oldSelectedItem, item);
			}
		}

		/// <summary>
		/// selectedItem must already hold the new index; oldItemIndex is only used to hide the
		/// previous title and objective.
		/// </summary>
		private void RefreshSelectedItem(int oldItemIndex, StoreItemElement newItem)
		{
			this.titlesParent.GetChild(oldItemIndex).gameObject.SetActive(false);
			this.titlesParent.GetChild(this.selectedItem).gameObject.SetActive(true);

			this.objectivesParent.GetChild(oldItemIndex).gameObject.SetActive(false);

			// Unowned items show their objective in place of the play button; owned items hand
			// themselves to the play button.
			if (!newItem.IsOwned)
			{
				this.playButton.gameObject.SetActive(false);
				this.objectivesParent.GetChild(this.selectedItem).gameObject.SetActive(true);
			}
			else
			{
				this.playButton.gameObject.SetActive(true);
				this.playButton.CurrentStoreItemElement = newItem;
			}
		}

		protected void OnDestroy()
		{
			// Unsubscribes so the notification manager does not call a destroyed screen.
			NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, this.OnMenuStateChangedHandler);
		}

		protected void OnMenuStateChangedHandler(object stateObject)
		{
			// The notification payload must be a MenuState, or this cast throws.
			MenuState state = (MenuState)stateObject;

			if (state == MenuState.Shop)
			{
				this.FadeIn(this.canvasGroup);
			}
			else
			{
				this.FadeOut(this.canvasGroup, state == MenuState.NotInit, this.ResetScrollList);
			}
		}

		private void ResetScrollList()
		{
			this.scrollRect.verticalNormalizedPosition = 1f;
		}

		private void FadeIn(CanvasGroup canvasGroup, bool immediately = false)
		{
			if (this.isFading)
			{
				return;
			}

			// The tweened path below sets this back to false and only re-enables it once the fade
			// finishes, so clicks are blocked during the fade.
			this.canvasGroup.interactable = true;

			if (immediately)
			{
				canvasGroup.alpha = 1f;
				this.gameObject.SetActive(true);
			}
			else
			{
				this.canvasGroup.interactable = false;
				
				this.isFading = true;
				// The object is activated before the tween so the fade is visible.
				this.gameObject.SetActive(true);

				canvasGroup.DOFade(1, this.FadeInTime)
					.OnComplete(() =>
						{
							isFading = false;
							this.canvasGroup.interactable = true;
						});
			}
		}

		private void FadeOut(CanvasGroup canvasGroup, bool immediately = false, Action onComplete = null)
		{
			if (this.isFading)
			{
				return;
			}
			
			// The immediate path leaves the GameObject active at alpha 0. The tweened path
			// deactivates it after the callback runs.
			if (immediately)
			{
				canvasGroup.alpha = 0f;

				if (onComplete != null)
				{
					onComplete();
				}

				this.canvasGroup.interactable = false;
			}
			else
			{
				this.canvasGroup.interactable = false;
				
				this.isFading = true;

				canvasGroup.DOFade(0, this.FadeOutTime)
					.OnComplete(() =>
					{
						this.isFading = false;

						if (onComplete != null)
						{
							onComplete();
						}

						this.gameObject.SetActive(false);
						// Interactable is restored while the object is inactive, so it is not
						// stuck off for a later immediate fade in.
						this.canvasGroup.interactable = true;
					});
			}
		}
	}
}
