/*
 * Registers the four end-of-game Text fields in GameManager's text cache under their keys,
 * deferred from Awake by one end-of-frame wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA {
	public class EndGameTexts : MonoBehaviour {

		public Text tagUiTextEndNewRecord;
		public Text tagUiTextDistanceEndNewRecord;
		public Text tagUiTextEndNoRecord;
		public Text tagUiTextDistanceEndNoRecord;

		void Awake()
		{
			StartCoroutine(DelayedCacheText());
		}

		IEnumerator DelayedCacheText()
		{
			yield return new WaitForEndOfFrame();
			// The cache is cleared before the four keys are added.
			GameManager.Instance.ClearCache();
			GameManager.Instance.CacheText("UI_TextEndNoRecord", tagUiTextEndNoRecord);
			GameManager.Instance.CacheText("UI_TextEndNewRecord", tagUiTextEndNewRecord);
			GameManager.Instance.CacheText("UI_TextDistanceEndNewRecord", tagUiTextDistanceEndNewRecord);
			GameManager.Instance.CacheText("UI_TextDistanceEndNoRecord", tagUiTextDistanceEndNoRecord);
		}
	}
}
