/*
 * Represents one ball skin in the shop. Ownership is kept in PlayerPrefs under the item's store
 * name, and the selected skin under a shared key. Every unowned element registers itself in a
 * static list and leaves it when unlocked or destroyed. Each frame the element scales by its
 * horizontal distance from the screen centre and treats itself as selected when it is near enough.
 * It then raises onSelectedElement, and UnlockItem raises onUnlockedElement, which the shop screen
 * handles.
 */
namespace LANNETRA
{
	using DG.Tweening;
	using Welsaro.Core;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.Serialization;
	using UnityEngine.UI;

	public sealed class StoreItemElement : MonoBehaviour
	{
		/// <summary>
		/// Alpha used on the ball icon while the item is not owned.
		/// </summary>
		private const float NotOwnedAlpha = 0.3f;

		/// <summary>
		/// Holds each loaded element that is not owned yet. UnlockableItemCount reads its size.
		/// </summary>
		public static List<StoreItemElement> UnlockableItems = new List<StoreItemElement>()	;

		/// <summary>
		/// PlayerPrefs key whose string value is the store name of the chosen skin.
		/// </summary>
		public static string SelectedBallSkin = "com.mivelia.lannetra.selectedBallSkin";

		[Header("Store")]
		[SerializeField]
		[Tooltip("Is owned by default")]
		[FormerlySerializedAs("isAlwaysOwned")]
		public bool IsAlwaysOwned;

		[Tooltip("The name of this element in the data storage. Needs to be different for each store item for proper ownership tracking")]
		[SerializeField]
		private string itemDataStoreName;

		[SerializeField]
		private bool excludeFromLottery;

		[SerializeField]
		[Tooltip("The prefab using this store item would yield")]
		private GameObject ballPrefab;

		[Header("UI Elemens")]
		[SerializeField]
		[Tooltip("Not owned icon")]
		private GameObject notOwnedIcon;

		[Tooltip("Ball Icon")]
		[SerializeField]
		[FormerlySerializedAs("ownedNotSelectedIcon")]
		private Image ballIcon;

		[Tooltip("After how many pixels should the element scale down when not selected")]
		[SerializeField]
		private float scalingPositionOffset;

		[Tooltip("How much should the element scale")]
		[SerializeField]
		private float scalingMaxScale;

		private float startingScale;
		private int itemIndex;

		public delegate void ItemElementEventHandler(object sender);

		public event ItemElementEventHandler onClickedElement;
		public event ItemElementEventHandler onSelectedElement;
		public event ItemElementEventHandler onUnlockedElement;

		public static int UnlockableItemCount
		{
			get
			{
				return StoreItemElement.UnlockableItems.Count;
			}
		}

		public string ItemDataStoreName
		{
			get
			{
				return this.itemDataStoreName;
			}
		}

		public bool ExcludeFromLottery
		{
			get
			{
				return excludeFromLottery;
			}
		}

		public GameObject BallPrefab
		{
			get
			{
				return this.ballPrefab;
			}
		}

		public Image BallIcon
		{
			get
			{
				return this.ballIcon;
			}
		}

		public bool IsOwned
		{
			get
			{
				// Owned means the item's PlayerPrefs int equals 1, or the item is always owned.
				return PlayerPrefs.GetInt(this.itemDataStoreName, 0) == 1 || this.IsAlwaysOwned;
			}
		}

		public int ItemIndex
		{
			get
			{
				return this.itemIndex;
			}
			set
			{
				this.itemIndex = value;

				// Index 0 refreshes the not-owned icon at once, because the first item is shown as
				// selected before any scrolling.
				if (itemIndex == 0)
				{
					this.SelectedElement();
				}
			}
		}

		public bool Selected { get; private set; }

		public bool IsActiveBall
		{
			get
			{
				return PlayerPrefs.GetString(SelectedBallSkin, null).Equals(this.itemDataStoreName);
			}
		}

		private void Awake()
		{
			// Only logs; the ball is swapped by the shop screen and UseItem.
			if (PlayerPrefs.GetString(SelectedBallSkin, null).Equals(this.itemDataStoreName))
			{
				Debug.LogWarningFormat("Instruct system to use ball prefab {0}", this.ballPrefab.name);
			}

			if (null == this.notOwnedIcon)
			{
				Debug.LogError("Not Owned Icon must be assigned!");
				// Without these references the element removes its GameObject rather than run with
				// missing UI.
				DestroyObject(this.gameObject);
				return;
			}

			if (null == this.ballIcon)
			{
				Debug.LogError("Ball Icon must be assigned!");
				DestroyObject(this.gameObject);
				return;
			}

			// Base scale for the size effect in Update, read from the x axis only.
			this.startingScale = this.transform.localScale.x;

			if (!this.IsOwned)
			{
				this.ballIcon.color = new Color(1f, 1f, 1f, StoreItemElement.NotOwnedAlpha);
				UnlockableItems.Add(this);
			}
		}


		private void OnDestroy()
		{
			UnlockableItems.Remove(this);
		}

		private void OnValidate()
		{
			if (string.IsNullOrEmpty(this.itemDataStoreName))
			{
				Debug.LogErrorFormat("item data store name must be provided, it can not be null!");
				// An empty name is replaced so the GameObject name and the PlayerPrefs key are
				// never empty.
				this.itemDataStoreName = "SET ME";
			}

			this.gameObject.name = this.itemDataStoreName;
		}

		public void UseItem(bool replaceBallAndMoveToStart = true)
		{
			if (this.IsOwned)
			{
				// Only owned items can become the stored skin. With the default argument the ball
				// is also replaced, with no camera controller passed.
				PlayerPrefs.SetString(SelectedBallSkin, this.itemDataStoreName);

				if (replaceBallAndMoveToStart)
				{
					MagnetBallController.ReplaceBallWithPrefab(this.ballPrefab, null);
				}
			}
			else
			{
				Debug.LogWarning("Can't use a not owned item!");
			}
		}

		public void UnlockItem()
		{
			if (!this.IsOwned)
			{
				// The value 1 is the one IsOwned checks for.
				PlayerPrefs.SetInt(this.itemDataStoreName, 1);
				this.ballIcon.color = new Color(1f, 1f, 1f, 1f);
				this.notOwnedIcon.SetActive(false);

				// The element leaves the unlockable list before the event runs, so handlers see
				// the list without it.
				UnlockableItems.Remove(this);

				if (this.onUnlockedElement != null)
				{
					this.onUnlockedElement(this);
				}
			}
			else
			{
				Debug.LogWarning("This item is already unlocked!");
			}
		}

		public void OnInsufficientGemButtonClick()
		{
			GemCounter.Instance.VisualizeInsufficientGems();
		}

		public void OnClickedElement()
		{
			if (this.onClickedElement != null)
			{
				this.onClickedElement(this);
			}
		}

		private void Update()
		{
			// Gives 1 at the screen centre, falling to 0 at scalingPositionOffset pixels away.
			// With an offset of 200 and the element 100 px from the centre, the result is 1 - 0.5
			// = 0.5.
			float normalizedPosition = 1f - Mathf.Clamp01(Mathf.Abs(this.transform.position.x - Screen.width / 2f)
                / this.scalingPositionOffset);

			float currentScale = this.transform.localScale.x;
			// The target scale runs from startingScale * (1 - scalingMaxScale) at the edge to
			// startingScale at the centre. Start 1 and max 0.3 give 0.7 to 1; the Lerp eases the
			// scale toward that target.
			float scale = this.startingScale * (1f - this.scalingMaxScale) + this.scalingMaxScale * this.startingScale * normalizedPosition;
			scale = Mathf.Lerp(currentScale, scale, 12f * Time.deltaTime);
			this.transform.localScale = new Vector3(scale, scale, 1f);

			// Selection needs a value strictly above 0.5, i.e. within half the offset of the
			// centre. The event fires only when Selected changes from false to true.
			if (normalizedPosition > 0.5f)
			{
				if (!this.Selected)
				{
					this.Selected = true;
					this.SelectedElement();

					if (this.onSelectedElement != null)
					{
						this.onSelectedElement(this);
					}
				}
			}
			else if (this.Selected)
			{
				this.Selected = false;
				this.DeselectedElement();
			}
		}

		private void SelectedElement()
		{
			if (!this.IsOwned)
			{
				this.notOwnedIcon.SetActive(true);
			}
			else
			{
				this.notOwnedIcon.SetActive(false);
			}
		}

		private void DeselectedElement()
		{
			// Deselected items hide the not-owned icon whether they are owned or not.
			this.notOwnedIcon.SetActive(false);
		}
	}
}
