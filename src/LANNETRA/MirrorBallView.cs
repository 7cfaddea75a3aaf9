/*
 * Places this object as the mirror image of the magnet ball across a horizontal plane at
 * GroundPlaneHeight and parents it to the ball, so it moves with the ball. Start decides once
 * whether a trail is mirrored: only when MirrorTrail is set and the ball has an enabled trail
 * renderer. Otherwise its own trail renderer is destroyed and the component disables itself. With
 * a trail, a coroutine copies the ball trail's time at the end of every frame.
 */
using UnityEngine;
using System.Collections;

namespace LANNETRA
{
    /// <summary>
    /// This class performs the logic for mirroring a Magnet Ball onto the specified virtual ground plane
    /// </summary>
    public class MirrorBallView : MonoBehaviour
    {
        [Tooltip("Height of the virtual ground plane at which the mirror ball will mirror")] public float GroundPlaneHeight;

        [Tooltip("Shall this mirrored ball also have a mirror trail renderer, assuming the original Magnet Ball has one")]
        public bool MirrorTrail;

        private TrailRenderer _trailRenderer;
        private TrailRenderer _originalTrailRenderer;

        private Transform _transform;

        private void Awake()
        {
            // Cached in Awake so Start can use them; MagnetBallController.Instance must exist by
            // Start.
            _transform = GetComponent<Transform>();
            _trailRenderer = GetComponent<TrailRenderer>();
        }

        // Use this for initialization
        void Start()
        {
            if (MirrorTrail)
            {
                _originalTrailRenderer = MagnetBallController.Instance.TrailRenderer;
                if (_originalTrailRenderer == null || !_originalTrailRenderer.enabled)
                {
                    MirrorTrail = false;
                }
            }

            if (!MirrorTrail && _trailRenderer != null)
            {
                Destroy(_trailRenderer);
                _trailRenderer = null;
            }

            // As a child it follows the ball's later motion in the same direction; the reflection
            // below is computed only once.
            _transform.parent = MagnetBallController.Instance.transform;

            Vector3 pos = MagnetBallController.Instance.transform.position;
            //get height difference between original and ground plane height
            pos.y = GroundPlaneHeight - (MagnetBallController.Instance.transform.position.y - GroundPlaneHeight);
            _transform.position = pos;

            if (MirrorTrail)
            {
                StartCoroutine("PerformLateUpdate");
            }
            else
            {
                enabled = false;
            }
        }

        private IEnumerator PerformLateUpdate()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();

                if (MirrorTrail)
                {
                    // Copies only the trail duration, so both trails fade over the same time.
                    _trailRenderer.time = _originalTrailRenderer.time;    
                }
            }
        }
    }
}
