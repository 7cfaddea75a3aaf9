/*
 * Destroys the game object holding the Background image at once in Awake; the Text and Image
 * fields come from the inspector.
 */
using Welsaro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA
{
	[AddComponentMenu("LANNETRA/Utility/FPSCounter")]
	public class FPSCounter : MonoBehaviour
	{
		public static FPSCounter Instance { get; private set; }

		private void Awake()
		{
			DestroyImmediate(Background.gameObject);
		}

		public Text FPSText;

		public Image Background;
	}
}
