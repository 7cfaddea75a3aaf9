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
		/// Runs on every enable, not only the first. The engine refuses an immediate destroy while
		/// the object is being activated, so the object goes at the end of the frame.
		/// </summary>
		private void OnEnable()
		{
			if (PlatformsToRemoveItOn.Contains(Application.platform))
			{
				Destroy(gameObject);
			}
		}

		[Tooltip("Platforms on which this game object shall be removed at start")]
		public List<RuntimePlatform> PlatformsToRemoveItOn = new List<RuntimePlatform>();
	}
}
