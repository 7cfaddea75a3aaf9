using UnityEngine;
using UnityEngine.Serialization;
using Welsaro.Core;

namespace LANNETRA
{
	[RequireComponent(typeof(Camera))]
	[AddComponentMenu("LANNETRA/Game Camera Controller")]
	public class StrategyCameraController : CameraControllerBase
	{
        private const string startAnchorTag = "BottomBarStartAnchorPoint";
        private const string bottomBarAnchorTag = "BottomBarAnchorPoint";

		// Amount of 3D units the camera is placed away from the Ball / CameraTarget
		[Tooltip("Amount of 3D units the camera is placed away from the Ball / CameraTarget")]
		public Vector3 CameraShift = new Vector3(0f, 0f, 10f);
		// The distance the camera can move down from the start at maximum
		[Tooltip("The distance the camera can move down from the start at maximum")]
		public float CameraMaximumNegativePosition = -100f;

        // Temporal offset in world coordinates added to the smoothed camera position
        public Vector3 TemporalWorldCameraOffset { get; set; }

		// Camera position at start
		public Vector3 StartPosition { get; private set; }

        private Vector3 _cameraOffset;
        private float _startTime;
        private Vector3 _targetStartPosition;

		// Curve defining the acceleration the camera controller can make use of to
		// react to target position changes
        [Tooltip("Curve defining the acceleration the camera controller can make use of to react to target position changes")]
        [FormerlySerializedAs("Acceleration")]
        public AnimationCurve PositionDamping;
        private float _positionDamping = 3f;

		// If enabled, the camera will not smoothly adopt to the last target position but
		// jump there instantly
		[Tooltip("If enabled, the camera will not smoothly adopt to the last target position but jump there instantly")]
		public bool InstantDragUpdate = false;

        private GameObject goStartAnchor;
        private GameObject goBottomBarAnchor;

		protected override void Start()
		{
			base.Start();

			// The base setup may have disabled the controller
			if (!enabled)
				return;

			StartPosition = transform.position;
            _cameraOffset = transform.position - Target.position;
            _targetStartPosition = Target.position;

            transform.position += CameraShift;
		}

		// Set the position at which the camera is looking at
		protected override void UpdateCameraPosition(bool instant)
		{
            if (!GameTimer.Instance.TimerStarted && GameTimer.Instance.RemainingTime > 0)
            {
                // Position the start anchor point and the BottomBar anchor point together
                if (Camera.main == null)
                    return;

                bool bInit = false;
                if (goStartAnchor == null)
                {
                    goStartAnchor = GameObject.FindGameObjectWithTag(startAnchorTag);
                    bInit = true;
                }

                if (goBottomBarAnchor == null)
                {
                    goBottomBarAnchor = GameObject.FindGameObjectWithTag(bottomBarAnchorTag);
                    bInit = true;
                }

                if (bInit && goStartAnchor != null && goBottomBarAnchor != null)
                {
                    RectTransform uiBB = (RectTransform)goBottomBarAnchor.transform;

                    Vector3 vBBWorld;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(uiBB, uiBB.position, Camera.main, out vBBWorld);

                    var diff = goStartAnchor.transform.position - vBBWorld;
                    transform.position += diff;
                }
            }
            else 
            {
                if (Target == null)
                    return;

                // Ball position under the start position, stop the camera for now
                if (Target.position.y < _targetStartPosition.y + CameraShift.y + CameraMaximumNegativePosition)
                    return;

                Vector3 vTarget = Target.position + _cameraOffset + CameraShift;
                vTarget.x = StartPosition.x + CameraShift.x;

                // If the camera should instantly remain on the new target position
                if (InstantDragUpdate || instant)
                {
                    transform.position = vTarget;
                }
                else
                {
                    float fAccelerationMagnitude = ((transform.position - vTarget).magnitude)/Time.smoothDeltaTime;
                    if (float.IsNaN(fAccelerationMagnitude) || float.IsInfinity(fAccelerationMagnitude))
                        fAccelerationMagnitude = 0;

                    _positionDamping = PositionDamping.Evaluate(fAccelerationMagnitude);

                    transform.position = Vector3.Lerp(transform.position, vTarget, _positionDamping * Time.deltaTime) + TemporalWorldCameraOffset;
                }
            }
		}
	}
}
