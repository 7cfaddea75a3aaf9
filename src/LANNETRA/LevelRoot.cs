namespace LANNETRA
{
	using UnityEngine;

	/// <summary>
	/// Marks the object holding the level's LevelGeneratorView. Instance is null while no level
	/// root lives.
	/// </summary>
	public class LevelRoot : MonoBehaviour
	{
		public static LevelRoot Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}
	}
}
