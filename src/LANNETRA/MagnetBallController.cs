using System;

using DG.Tweening;

using Welsaro.Core;

using UnityEngine;

namespace LANNETRA
{
	/// <summary>
	/// Controller class that defines how a ball moves in the game as well as how it looks
	/// </summary>
	[RequireComponent(typeof(Rigidbody2D))]
	public class MagnetBallController : MonoBehaviour
	{
		/// <summary>
		/// tag string for the ball trail
		/// </summary>
		private const string BALL_TRAIL_TAG = "BallTrail";

		/// <summary>
		/// If set to true the ball will report gameover instead of the game over timer
		/// </summary>
		[HeaderAttribute("Gameplay")]
		[Tooltip("If set to true the ball will report gameover instead of the game over timer")]
		[SerializeField]
		private bool reportGameOverOnStop;

		#region Physics Settings

		/// <summary>
		/// Defines the scale by which the rigidbody 2d velocy will be modified after each collision.1 means unaltered, smaller 1 means the velocity is reduced, bigger than 1 means speedup
		/// </summary>
		[Tooltip("Defines the scale by which the rigidbody 2d velocy will be modified after each collision.1 means unaltered, smaller 1 means the velocity is reduced, bigger than 1 means speedup")]
		[HeaderAttribute("Physics")]
		public float CollisionImpactScale = 1.0f;

		#endregion Physics Settings

		#region Visual Settings

		/// <summary>
		/// Forward distance of the most forward point on the ball sprite
		/// </summary>
		[Tooltip("Forward distance of the most forward point on the ball sprite")]
		[SerializeField]
		private float forwardDistance = 3.87f;

		/// <summary>
		/// Minimum velocity to consider the ball standing, prevents issues from float inaccuracy
		/// </summary>
		[Tooltip("Minimum velocity to consider the ball standing, prevents issues from float inaccuracy")]
		[SerializeField]
		private float minimumVelocityToMove = 0.2f;

		#endregion Visual Settings

		#region World Scale Settings

		/// <summary>
		/// Distance Scale Division value: The balls movement along the z axis is devided by this value for the shown 'meters'
		/// </summary>
		[Tooltip("Distance Scale Division value: The balls movement along the z axis is devided by this value for the shown 'meters'")]
		[HeaderAttribute("World Scale Settings")]
		public float DistanceScaleDivider = 3.0f;

		#endregion World Scale Settings

		#region Ball Blink Settings

		/// <summary>
		/// Time the full blink is meant to last
		/// </summary>
		[Tooltip("Time the full blink is meant to last")]
		public float DurationOfFullBlink = 0.05f;

		#endregion Ball Blink Settings

		#region Game Over Screen Settings

		/// <summary>
		/// Minimum Speed for Game Over: If the ball moves slower than this, the game over screen is shown
		/// </summary>
		[Tooltip("Minimum Speed for Game Over: If the ball moves slower than this, the game over screen is shown")]
		[HeaderAttribute("Game Over Screen Settings")]
		public float MinimumSpeedForGameOver = 0.1f;

		#endregion Game Over Screen Settings

		#region Ball On Touch / Swipe effects

		/// <summary>
		/// The time duration from blue to blink and from blink back to blue
		/// </summary>
		[HeaderAttribute("Ball On Touch / Swipe effects")]
		[Tooltip("The time duration from blue to blink and from blink back to blue")]
		public float TimeToFullBlink = 0.2f;

		/// <summary>
		/// Percentage by which the button will grow upon touch
		/// </summary>
		[Tooltip("Percentage by which the button will grow upon touch")]
		[SerializeField]
		private Vector3 touchScale = new Vector3(0.4f, 0.4f, 0.4f);

		/// <summary>
		/// Fade out alpha target
		/// </summary>
		[Tooltip("Fade out alpha target")]
		[SerializeField]
		private float fadeOutTarget = 0.25f;

		#endregion Ball On Touch / Swipe effects

		#region Audio

		/// <summary>
		/// name of the new record audio group on the sound manager
		/// </summary>
		[Tooltip("name of the new record audio group on the sound manager")]
		[HeaderAttribute("Audio")]
		[SerializeField]
		private string NewRecordAudioGroup = "SND_RECORDMARKER";

		#endregion Audio

		/// <summary>
		/// Graphics to show during tap visualization
		/// </summary>
		[Tooltip("Graphics to show during tap visualization")]
		[SerializeField]
		[HeaderAttribute("Visuals")]
		private Sprite glowSprite;

		/// <summary>
		/// Fixed original sprite on the rendere
		/// </summary>
		private Sprite originalSprite;

		/// <summary>
		/// Sprite renderer of this component
		/// </summary>
		private SpriteRenderer spriteRenderer;

		/// <summary>
		/// The glow sequence
		/// </summary>
		private Sequence glowSequence;

		/// <summary>
		/// force to apply
		/// </summary>
		private Vector3 force;

		private Vector3 lastVelocity;

		/// <summary>
		/// flag to determine if the controller is paused
		/// </summary>
		private bool paused;

		/// <summary>
		/// flag to determin if the record sound was played
		/// </summary>
		private bool playedRecordSound;

		/// <summary>
		/// size of the ball
		/// </summary>
		private float ballStartSize;

		/// <summary>
		/// is ball ready for launch
		/// </summary>
		private bool ready;

		/// <summary>
		/// flag to determin if velocity shall be reset in the next gixed update call
		/// </summary>
		private bool resetVelocity;

		/// <summary>
		/// cached rigid body of this
		/// </summary>
		private Rigidbody2D myRigidbody;

		/// <summary>
		/// flag to determin if ball shall reset in the next fixed updage clal
		/// </summary>
		private bool shallReset;

		/// <summary>
		/// game start y value
		/// </summary>
		private float startY;

		/// <summary>
		/// trail time at start of scene
		/// </summary>
		private float trailTime;

		/// <summary>
		/// flag to determine if collision handling has to be done
		/// </summary>
		private bool shallHandleCollision;

		/// <summary>
		/// flag to determine if variable were cached
		/// </summary>
		private bool cachedComponents;

		/// <summary>
		/// returns true if the ball shall report gameover otherwise false
		/// </summary>
		public bool ReportGameOverOnStop
		{
			get
			{
				return this.reportGameOverOnStop;
			}
		}

		/// <summary>
		/// Returns true if the controller is paused otherwise false
		/// </summary>
		public bool Paused
		{
			get
			{
				return this.paused;
			}
		}

		/// <summary>
		/// Gets the value indicating that the ball was started
		/// </summary>
		public bool Started { get; private set; }

		/// <summary>
		/// returns the rigidbody2d on that object
		/// </summary>
		public Rigidbody2D Rigidbody2D
		{
			get
			{
				return this.myRigidbody;
			}
		}

		/// <summary>
		/// the transform object of this gameobject
		/// </summary>
		public Transform Transform { get; private set; }

		/// <summary>
		/// Gets the magnet ball instance
		/// </summary>
		public static MagnetBallController Instance { get; private set; }

		/// <summary>
		/// Gets the z distance in the level, 0 if Transform isn't valid
		/// </summary>
		public int DistanceInLevel
		{
			get
			{
				if (this.Transform == null)
				{
					return 0;
				}
				// Subtracting startY and adding ballStartSize cancel out, so this is the rise
				// above StartPosition divided by DistanceScaleDivider, floored and never below 0.
				// For example, 10 units above start with a divider of 3 gives 3.
				return Mathf.Max(0, Mathf.FloorToInt((this.Transform.position.y - this.startY + this.ballStartSize) / this.DistanceScaleDivider));
			}
		}

		/// <summary>
		/// Gets the value indicating the (rigid body 2d) mass of the ball
		/// </summary>
		public float Mass
		{
			get
			{
				return this.myRigidbody.mass;
			}
		}

		/// <summary>
		/// the start position of the ball
		/// </summary>
		public Vector3 StartPosition { get; private set; }

		/// <summary>
		/// get the trail renderer
		/// </summary>
		public TrailRenderer TrailRenderer { get; private set; }

		/// <summary>
		/// Gets / sets the trails visibility value
		/// </summary>
		public bool TrailVisible
		{
			get
			{
				return this.TrailRenderer.enabled;
			}
			set
			{
				this.TrailRenderer.enabled = value;
			}
		}

		/// <summary>
		/// Gets / sets the circle collider on the gameobject
		/// </summary>
		public CircleCollider2D Collider { get; private set; }

		/// <summary>
		/// Apply force
		/// </summary>
		public void ApplyForce(Vector3 force, bool resetVelocity = false)
		{
			this.Started = true;

			if (this.TrailRenderer != null)
			{
				// This restores the trail time that the start reset set to 0.
				this.TrailRenderer.time = this.trailTime;
			}
			// Calls within the same fixed step add up, and the last call's resetVelocity value
			// wins.
			this.force += force;
			this.resetVelocity = resetVelocity;
			this.ApplyBlink();
		}

		/// <summary>
		/// get the direction pointing towards a point in space,
		/// given from the ball towards that origin
		/// </summary>
		public Vector3 Direction(Vector3 origin)
		{
			return origin - this.Transform.position;
		}

		/// <summary>
		/// Hide the ball
		/// </summary>
		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// Make the ball ready for (programmetically or input based) launch
		/// </summary>
		public void MakeReady()
		{
			this.ready = true;
		}

		/// <summary>
		/// Pause the ball, keeping its velocity for resuming
		/// </summary>
		public void Pause()
		{
			// The guard keeps a second call from overwriting the stored velocity with the zero
			// velocity of the sleeping body.
			if (this.Paused)
			{
				return;
			}
			this.paused = true;
			// Unpause restores this velocity and then clears it.
			this.lastVelocity = this.myRigidbody.velocity;
			this.myRigidbody.Sleep();
		}

		/// <summary>
		/// Reset the controller
		/// </summary>
		public void Reset()
		{
			this.playedRecordSound = false;
			this.shallReset = true;
			// The position and velocity are reset on the next fixed step, not here.
			this.ready = false;

			this.Started = false;
		}

		/// <summary>
		/// resume the game (undo what pause does)
		/// </summary>
		public void Unpause()
		{
			this.paused = false;
			this.myRigidbody.WakeUp();
			this.myRigidbody.velocity = this.lastVelocity;
			this.lastVelocity = Vector3.zero;
		}

		/// <summary>
		/// Let the ball blink
		/// </summary>
		private void ApplyBlink()
		{
			// A punch still running is completed first, so the new one starts from the ball's own
			// scale.
			this.Transform.DOComplete();
			this.Transform.DOPunchScale(this.touchScale, this.TimeToFullBlink).SetRelative();
			this.glowSequence.Restart(true);
		}

		/// <summary>
		/// Set up the gow sequence and the respective sprite renderer methods
		/// </summary>
		private void SetupGlowSequence()
		{
			this.glowSequence = DOTween.Sequence();
			// The sequence is kept alive so ApplyBlink can restart it on every launch.
			this.glowSequence.SetAutoKill(false);
			// There are four fades of a quarter each, so the whole glow lasts TimeToFullBlink. For
			// example, 0.2 gives 0.05 per fade.
			float duration = this.TimeToFullBlink / 4f;

			this.glowSequence.Append(this.spriteRenderer.DOFade(this.fadeOutTarget, duration));
			// The sprite is swapped at the faded low point so the change is masked.
			this.glowSequence.AppendCallback(() => this.spriteRenderer.sprite = this.glowSprite);
			this.glowSequence.Append(this.spriteRenderer.DOFade(1, duration));

			this.glowSequence.Append(this.spriteRenderer.DOFade(this.fadeOutTarget, duration));
			this.glowSequence.AppendCallback(() => this.spriteRenderer.sprite = this.originalSprite);
			this.glowSequence.Append(this.spriteRenderer.DOFade(1, duration));
			// Pausing keeps the sequence from playing as soon as it is built.
			this.glowSequence.Pause();
		}

		/// <summary>
		/// cache components in awake routine
		/// </summary>
		private void Awake()
		{
			// Quit does not end this method, so caching still runs.
			if (this.glowSprite == null)
			{
				Application.Quit();
			}
			this.CacheComponents();
		}

		/// <summary>
		/// Use Start() to initialize all non static, Instance object based values
		/// </summary>
		private void Start()
		{
			this.ready = false;
            this.StartPosition = this.Transform.position;
			// Height of the sprite's top edge above its pivot, in world units. For example,
			// bounds.max.y 0.5 at a lossy scale of 2 gives 1.
			this.ballStartSize = this.spriteRenderer.sprite.bounds.max.y * this.Transform.lossyScale.y;
			// ballStartSize is added here and added back in DistanceInLevel, so the two terms
			// cancel.
			this.startY = this.StartPosition.y + this.ballStartSize;
			if (this.TrailRenderer != null)
			{
				this.trailTime = this.TrailRenderer.time;
			}
		}

		/// <summary>
		/// cache all components
		/// </summary>
		private void CacheComponents()
		{
			// Awake and OnEnable both call this. The guard keeps the glow sequence from being
			// built twice.
			if (this.cachedComponents)
			{
				return;
			}
			this.cachedComponents = true;

			this.myRigidbody = this.GetComponent<Rigidbody2D>();
			this.Transform = this.GetComponent<Transform>();
			this.Collider = this.GetComponent<CircleCollider2D>();

			this.spriteRenderer = this.GetComponent<SpriteRenderer>();
			// This is read before any glow swap, so it holds the sprite set in the scene or
			// prefab.
			this.originalSprite = this.spriteRenderer.sprite;

			// A TrailRenderer on a tagged object is used first, then one on this object. Both may
			// be missing.
			GameObject trailObject = GameObject.FindGameObjectWithTag(BALL_TRAIL_TAG);
			this.TrailRenderer = trailObject != null ? trailObject.GetComponent<TrailRenderer>() : null;
			if (this.TrailRenderer == null)
			{
				this.TrailRenderer = this.GetComponent<TrailRenderer>();
			}
			this.SetupGlowSequence();
		}

		/// <summary>
		/// Fixed update routine
		/// </summary>
		private void FixedUpdate()
		{
			if (this.paused)
			{
				return;
			}
			// This only runs once the timer is under 1 and the body is awake. Pause sets the
			// paused flag, so later steps return above and ReportGameOver is called once per stop.
			if (this.reportGameOverOnStop && GameTimer.Instance.RemainingTime < 1 && !this.myRigidbody.IsSleeping())
			{
				if (this.myRigidbody.velocity.magnitude <= this.minimumVelocityToMove)
				{
					this.Pause();
					GameManager.Instance.ReportGameOver();
				}
			}

			// The early return also skips collision scaling, the start reset and the force. The
			// accumulated force is kept and applied on the next fixed step, after the velocity has
			// been zeroed.
			if (this.resetVelocity)
			{
				this.myRigidbody.velocity = Vector3.zero;
				this.resetVelocity = false;
				return;
			}

			if (this.shallHandleCollision)
			{
				// This runs once per collision exit, on the next fixed step. For example, a scale
				// of 0.8 turns a speed of 10 into 8.
				this.myRigidbody.velocity = this.CollisionImpactScale * this.myRigidbody.velocity;
				this.shallHandleCollision = false;
			}

			// Forces added by any number of ApplyForce calls since the last step are applied
			// together here and then cleared below.
			this.myRigidbody.AddForce(this.force);
			if (this.shallReset)
			{
				this.myRigidbody.position = this.StartPosition;
				this.myRigidbody.velocity = Vector3.zero;
				// A zero trail time keeps the jump back to the start from leaving a streak.
				// ApplyForce restores the stored time.
				if (this.TrailRenderer != null)
				{
					this.TrailRenderer.time = 0;
				}
				this.shallReset = false;
			}
			this.force = Vector3.zero;
		}

		/// <summary>
		/// late update applying the new record sound if it's matching
		/// </summary>
		private void LateUpdate()
		{
			// This fires once until Reset clears the flag. A record of 0 never triggers it.
			// forwardDistance counts the ball's front, so 47 + 3.87 passes a record of 50.
			if (this.playedRecordSound == false && this.DistanceInLevel + this.forwardDistance > SocialService.CurrentUserRecord && SocialService.CurrentUserRecord > 0)
			{
				this.playedRecordSound = true;
				SoundManager.Play(SoundManager.LoadFromGroup(this.NewRecordAudioGroup), false, null);
			}
		}

		/// <summary>
		/// On exiting the collision, the ball shall be ready for the next collions logic 
		/// </summary>
		/// <param name="col"></param>
		private void OnCollisionExit2D(Collision2D col)
		{
			// Only a flag is set here. The velocity is changed in FixedUpdate.
			this.shallHandleCollision = true;
		}

		private void OnEnable()
		{
			this.CacheComponents();
			// Instance always refers to the ball enabled most recently.
			Instance = this;
		}

		private void OnDisable()
		{
			Instance = null;
		}

		/// <summary>
		/// completely replaces the current ball with a new one from a prefab
		/// </summary>
		public static void ReplaceBallWithPrefab(GameObject newBall, CameraControllerBase cameraController = null)
		{
			if (Instance != null)
			{
				// Destroyed before deactivating, whose OnDisable clears Instance.
				GameObject.DestroyObject(Instance.gameObject);
				Instance.gameObject.SetActive(false);
			}
			GameObject ballStart = GameObject.FindGameObjectWithTag("BALL_START");
			// The new ball's OnEnable sets it as Instance.
			GameObject ballObject = GameObject.Instantiate(newBall);
			// The new ball takes the parent and transform of the BALL_START object, which must
			// exist.
			ballObject.transform.SetParent(ballStart.transform.parent);
			ballObject.transform.position = ballStart.transform.position;
			ballObject.transform.rotation = ballStart.transform.rotation;
			ballObject.transform.localScale = ballStart.transform.localScale;

			if (cameraController == null)
			{
				// Without a given camera controller, the first StrategyCameraController in the
				// scene follows the new ball.
				cameraController = UnityEngine.Object.FindObjectOfType<StrategyCameraController>();
			}
			cameraController.Target = ballObject.transform;
		}
	}
}
