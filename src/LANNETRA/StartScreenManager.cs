/*
 * Drives the start screen's swipe hint. Update starts a coroutine that waits for a ball to exist
 * and then fades the screen, which sets IsReady. Once ready, and with a touch controller and level
 * root present, it loops a hand animation along the first path of the level. When the ball starts
 * moving, it stops the hint, switches to gameplay and reports the game start.
 */
namespace LANNETRA
{	
	using DG.Tweening;
	using Welsaro.Core;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class StartScreenManager : Singleton<StartScreenManager>
	{
		public bool IsReady
		{
			get;
			private set;
		}

		[Tooltip("The hand image to use for the swipe animation")]
		[Header("Visuals")]public Image HandImage;

		[Tooltip("Image Handle for the fade plane")]
		public Image FadePlane;

		[Header("Behavior")][Tooltip("The amount of seconds the finger shall wait in the swipe start position before swiping")]
		public float DelayUntilSwipeStart = 0.5f;

		[Tooltip("The amount of seconds the swipe will need")]
		public float DurationOfSwipeAnimation = 0.1f;

		[Tooltip("The amount of seconds between distinct swipe animations")]
		public float TimeBetweenSwipeAnimations = 5f;

		[Tooltip("The amount of seconds for the fade plane to vanish")]
		public float TimeForFadeOut = 0.25f;

		[Header("Fades")]
		[Tooltip("Duration of the finger fade in at the swipe animations start in seconds")]
		public float FadeInDuration = 0.2f;
		[Tooltip("Duration of the finger fade out at the swipe animations end in seconds")]
		public float FadeOutDuration = 0.2f;

		/// <summary>
		/// Countdown in seconds until the next hand animation. It starts at 0, so the first swipe
		/// plays on the first frame in which the screen is ready.
		/// </summary>
		private float nextHandTime;

		private MagnetTouchController touchController;
		private Transform touchGenerationRandomArea;
		private Vector3[] targetPath;

		/// <summary>
		/// Stops Update from starting WaitBall again. OnDisable clears it, so the wait starts over
		/// when the object is re-enabled.
		/// </summary>
		private bool startWaiting;

		public override void Init()
		{
			base.Init();
			
			this.HandImage.color = new Color(1f, 1f, 1f, 0f);
			this.HandImage.gameObject.SetActive(false);
		}

		private IEnumerator WaitBall()
		{
			IsReady = false;
			startWaiting = true;

			// Polls once per frame until a ball instance exists.
			while(MagnetBallController.Instance == null)
			{
				yield return null;
			}

			// IsReady becomes true only in the fade callback, so the hint cannot start before the
			// fade ends.
			FadeController.Instance.FadeOut(() => this.IsReady = true);
		}

		private void OnDisable()
		{
			startWaiting = false;
		}

		private void Update()
		{
			if (!startWaiting)
			{
				StartCoroutine(WaitBall());
			}

			if (null == this.touchController)
			{
				// A lookup by type is costly, so it repeats only while no controller has been
				// found.
				this.touchController = FindObjectOfType<MagnetTouchController>();
			}

			if (null == this.touchController)
			{
				return;
			}

			if (null == LevelRoot.Instance)
			{
				return;
			}

			if (!IsReady)
			{
				return;
			}

			// If the ball has already started, we'll shut down.
			if (MagnetBallController.Instance.Started)
			{
				// Completes any running hand tweens before hiding the hand, so no callback later
				// shows it again.
				this.HandImage.DOComplete();
				this.HandImage.gameObject.SetActive(false);

				MainMenuController.Instance.ShowSceneGameplay();

				GameManager.Instance.ReportGameStart();

				return;
			}

			// We're picking the target position only one time.
			LevelGeneratorView levelGenerator = LevelRoot.Instance.GetComponent<LevelGeneratorView>();

			if (null == levelGenerator)
			{
				Debug.LogError("No LevelGeneratorView found on LevelRoot - fix that!");
				return;
			}

			// The path is taken once from whichever side the level generator marks as first: from
			// the path's position to its target point.
			if (null == this.targetPath)
			{
				if (levelGenerator.FirstIsLeft)
				{
					Path leftPath = Path.GetPath(Path.PathSide.Left);

					targetPath = new[]
					{
						leftPath.transform.position, leftPath.TargetPoint
					};
				}
				else
				{
					Path rightPath = Path.GetPath(Path.PathSide.Right);

					targetPath = new[]
					{
						rightPath.transform.position, rightPath.TargetPoint
					};
				}
			}

			// Example with the default values: the hand waits 0.5 s, fades in over 0.2 s, swipes
			// for 0.1 s and fades out over 0.2 s. It finishes about 1 s after it starts, and the
			// next swipe starts 5 s after this one.
			this.nextHandTime -= Time.smoothDeltaTime;

			if (0f > this.nextHandTime)
			{
				// Animate the hand (with fades) according to the given paramters.
				this.HandImage.transform.position = targetPath[0];

				if (!this.HandImage.gameObject.activeInHierarchy)
				{
					this.HandImage.gameObject.SetActive(true);
				}

				this.HandImage
					.DOFade(1f, this.FadeInDuration)
						.SetDelay(this.DelayUntilSwipeStart)
							.OnComplete(() =>
									this.HandImage.transform
									.DOPath(targetPath, this.DurationOfSwipeAnimation)
									.OnComplete(() =>
											this.HandImage
										.DOFade(0f, this.FadeOutDuration)
									.OnComplete(() => this.HandImage.gameObject.SetActive(false))));


				this.nextHandTime = this.TimeBetweenSwipeAnimations;
			}
		}
	}
}
