/*
 * Reports game over to the game manager whenever an object tagged "Player" hits this object,
 * through either a solid collision or a trigger.
 */
using UnityEngine;

namespace LANNETRA
{
	[AddComponentMenu("LANNETRA/Gameplay/Game Over on Collision")]
	public class GameOverOnCollision : MonoBehaviour
	{
		private const string BallTag = "Player";

		private void OnCollisionEnter(Collision other)
		{
			if (other.collider.tag.Equals(BallTag))
			{
				GameManager.Instance.ReportGameOver();
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.tag.Equals(BallTag))
			{
				GameManager.Instance.ReportGameOver();
			}
		}
	}
}
