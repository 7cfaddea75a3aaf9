using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LANNETRA
{
	/// <summary>
	/// Destroys <see cref="GameObject"/> when on a platform specified via <see cref="RemoveOnPlatform.PlatformsToRemoveItOn"/>.
	/// </summary>
	[AddComponentMenu("LANNETRA/Remove On Platform")]
	public class RemoveOnPlatform : MonoBehaviour
	{
		/// <summary>
		/// Runs on every enable, not only the first. DestroyImmediate removes the object at once,
		/// so nothing after this may touch it.
		/// </summary>
		private void OnEnable()
		{
			if (PlatformsToRemoveItOn.Contains(Application.platform))
			{
				DestroyImmediate(base.gameObject);
			}
		}

		[Tooltip("Platforms on which this game object shall be removed at start")]
		public List<RuntimePlatform> PlatformsToRemoveItOn = new List<RuntimePlatform>();
	}
}
