using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LANNETRA
{
	/// <summary>
	/// Keeps the <see cref="GameObject"/> alive through scene reloads.
	/// </summary>
	[AddComponentMenu("LANNETRA/Utility/Game Object Persister")]
	public class GameObjectPersister : MonoBehaviour
	{
		private void Awake()
		{	
			// Unity keeps the object only if it is a root. A child object is not kept.
			DontDestroyOnLoad(gameObject);
		}
	}
}
