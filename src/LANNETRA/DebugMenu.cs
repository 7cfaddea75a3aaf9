/*
 * Removes its whole game object at once in Awake; the two Text fields are only inspector
 * references.
 */
using Welsaro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LANNETRA
{
	[AddComponentMenu("LANNETRA/Utility/Debug Menu")]
	public class DebugMenu : MonoBehaviour
	{
		private void Awake()
		{
			DestroyImmediate(gameObject);
		}

		public Text TitleText;

		public Text FPSText;
	}
}
