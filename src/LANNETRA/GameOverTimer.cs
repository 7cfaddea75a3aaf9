/*
 * When the game timer runs out, reports game over, unless the ball controller is missing or its
 * ReportGameOverOnStop flag is set.
 */
namespace LANNETRA
{
    using Welsaro.Core;
    using UnityEngine;

	public class GameOverTimer : MonoBehaviour
    {
		#region Unity functions

		private void Start() {
		    GameTimer.Instance.OnTimerEnded += this.OnGameOver;
		}

		#endregion

		private void OnGameOver() {
			if(MagnetBallController.Instance != null && !MagnetBallController.Instance.ReportGameOverOnStop) {
				GameManager.Instance.ReportGameOver();
			}
		}
    }
}
