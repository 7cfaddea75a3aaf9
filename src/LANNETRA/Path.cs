/*
 * Keeps a static registry holding one enabled Path per side, left or right. Each Path has a target
 * point, which the editor draws as a coloured line when the object is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LANNETRA
{
	public class Path : MonoBehaviour
	{
		private void OnEnable()
		{
			// Dictionary.Add throws if another enabled Path already holds this side.
			Paths.Add(this.Side, this);
		}

		private void OnDisable()
		{
			// Removes by side, whichever Path instance is stored under it, so a re-enable can add
			// it again.
			Paths.Remove(this.Side);
		}

		private void OnDrawGizmosSelected()
		{
			if (this.enabled)
			{
				Gizmos.color = this.PathColor;
				Gizmos.DrawLine(this.transform.position, this.TargetPoint);
			}
		}

		public static Path GetPath(PathSide side)
		{
			Path result;
			if (Paths.TryGetValue(side, out result))
			{
				return result;
			}
			// When no enabled Path holds the side, an error is logged and callers get null.
			Debug.LogError("No path for side " + side + " exists");
			return null;
		}

		public static Dictionary<PathSide, Path> Paths = new Dictionary<PathSide, Path>();

		public PathSide Side;

		public Vector3 TargetPoint;

		[Tooltip("Color of the path")]
		public Color PathColor = Color.cyan;

		[HideInInspector]
		public bool Initialized;

		public enum PathSide
		{
			Left,
			Right
		}
	}
}
