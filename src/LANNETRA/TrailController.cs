/*
 * Moves a trail along the target's recorded path so that it follows a set distance behind it along
 * that path, not in a straight line. Update records target positions more than 0.1 apart, and
 * GetTargetPosition walks them back from the target and trims old ones. Collision-exit points are
 * recorded with a flag. Trail time stays at zero, hiding the trail, until the follower is a full
 * distance behind; it is reset on entering gameplay and raised very high at debriefing.
 */
namespace LANNETRA
{
    using Welsaro.Core;
    using System.Collections.Generic;
    using UnityEngine;

    [RequireComponent(typeof(TrailRenderer))]
	public class TrailController : Singleton<TrailController>
	{
		[SerializeField]
		private float _distance;

		[SerializeField]
		private Transform _target;

		/// <summary>
		/// Oldest first; the last entry is the newest target position.
		/// </summary>
		private readonly List<TimedPosition> _previousPositions = new List<TimedPosition>();

		private TrailRenderer _trail;

		private Transform _transform;

		/// <summary>
		/// The trail length set on the renderer, kept so it can be restored after the trail is
		/// hidden by zeroing its time.
		/// </summary>
		private float trailTime;

		#region Unity functions

		private void Start()
		{
			if (_target == null)
			{
				DestroyImmediate(this);
				return;
			}

			// Cache the components
			if (_trail == null)
			{
				_trail = GetComponent<TrailRenderer>();
				_transform = transform;
				this.trailTime = _trail.time;
				_trail.time = 0f;
			}

			RegisterCollisionEvents();
			NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
		}

		/// <summary>
		/// A re-enable registers again what OnDisable released; the first enable leaves it to Start.
		/// </summary>
		private void OnEnable()
		{
			if (_trail != null)
			{
				RegisterCollisionEvents();
			}
		}

		private void OnDisable()
		{
			// A component removed by Start for lack of a target has nothing registered.
			if (_target != null)
			{
				UnregisterCollisionEvents();
			}
		}

		private void RegisterCollisionEvents()
		{
			var collisionEvents = _target.gameObject.GetComponent<Collision2DEvents>();
			if (collisionEvents == null)
			{
				// Adds the events component to the target when it lacks one, so the exit hook
				// always has a source.
				collisionEvents = _target.gameObject.AddComponent<Collision2DEvents>();
			}

			collisionEvents.CollisionExitEvent += CollisionExitHandler;
		}

		private void UnregisterCollisionEvents()
		{
			var collisionEvents = _target.gameObject.GetComponent<Collision2DEvents>();
			if (collisionEvents != null)
			{
				collisionEvents.CollisionExitEvent -= CollisionExitHandler;
			}
		}

		private void CollisionExitHandler(Vector3 other)
		{
			_previousPositions.Add(new TimedPosition
			{
				Position = other,
				Timestamp = Time.realtimeSinceStartup,
				Collision = true,
			});
		}

		private void Update()
		{
			// A time below 0.01 means the trail is hidden; the follower stays parked at the oldest
			// recorded point until the target is the full distance away.
			if (_trail.time < 0.01f)
			{
				var distance = (this._transform.position - _target.position);
				if (distance.magnitude >= _distance)
				{
					_trail.time = trailTime;
				}
				else
				{
					if (_previousPositions.Count > 0)
					{
						_transform.position = _previousPositions[0].Position;
					}

					return;
				}
			}

			_transform.position = GetTargetPosition(_transform.position, _distance);

			// Skips recording while the target is within 0.1 of the newest stored point, so a
			// still target does not fill the list.
			if (_previousPositions.Count > 0 && Vector3.Distance(_previousPositions[_previousPositions.Count - 1].Position, _target.position) <= 0.1f)
			{
				return;
			}

			_previousPositions.Add(
					new TimedPosition
					{
						Position = _target.position,
						Timestamp = Time.realtimeSinceStartup,
					});
		}

		/// <summary>
		/// Gets the target position for a given distance.
		/// </summary>
		/// <param name="position">Position from which distance is measured from.</param>
		/// <param name="distance">Distance to be measured.</param>
		/// <returns>Target position.</returns>
		private Vector3 GetTargetPosition(Vector3 position, float distance)
		{
			if (_previousPositions.Count < 1)
			{
				return position;
			}

			var i = _previousPositions.Count - 1;
			var previousPosition = _target.position;

			// Walks segments from newest to oldest, subtracting each length from the distance
			// left, and never uses the oldest entry as a segment end. For example, with points at
			// y 0, 5 and 9, the target at 10 and a distance of 3, the segment 10→9 leaves 2, and
			// 9→5 is longer, so the result is y 7.
			while (distance > 0 && i > 0)
			{
				var segment = previousPosition - _previousPositions[i].Position;
				if (segment.magnitude > distance)
				{
					// Drops entries older than index i−1; at i = 1 nothing is removed.
					this._previousPositions.RemoveRange(0, i - 1);
					return previousPosition - (segment.normalized * distance);
				}

				previousPosition = _previousPositions[i].Position;
				if (_previousPositions[i].Collision)
				{
					_transform.position = _previousPositions[i].Position;
				}

				i--;
				distance -= segment.magnitude;
				if (i < 0)
				{
					return position;
				}
			}

			return position;
		}

		protected void OnMenuStateChangedHandler(object stateObject)
		{
			var menuState = (MenuState)stateObject;
			if (menuState == MenuState.Debriefing)
			{
				// 10000 seconds keeps the whole path of the trail visible during debriefing.
				_trail.time = 10000;
			}
			else if (menuState == MenuState.Gameplay)
			{
				// Entering gameplay hides the trail again and seeds the emptied list with the
				// ball's current position.
				_trail.time = 0;
				_previousPositions.Clear();
				_previousPositions.Add(new TimedPosition
				{
					Position = _target.position,
					Timestamp = Time.realtimeSinceStartup,
					Collision = false,
				});
			}
		}

		#endregion

		private void OnDestroy()
		{
			base.OnDestroy();
			NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
		}

		#region Private

		/// <summary>
		/// One recorded point on the target's path; Collision marks points taken from a collision
		/// exit.
		/// </summary>
		private class TimedPosition
		{
			public bool Collision;

			public Vector3 Position;

			public float Timestamp;
		}

		#endregion
	}
}
