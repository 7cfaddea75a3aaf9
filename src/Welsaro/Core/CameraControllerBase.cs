using UnityEngine;

namespace Welsaro.Core
{
    /// <summary>
    /// A camera that follows a target: subclasses say how, in UpdateCameraPosition, which runs
    /// every frame after the target has moved.
    /// </summary>
    public abstract class CameraControllerBase : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The transform the camera follows")]
        private Transform target;

        public Transform Target
        {
            get { return this.target; }
            set { this.target = value; }
        }

        /// <summary>
        /// Without a target there is nothing to follow, so the controller disables itself.
        /// </summary>
        protected virtual void Start()
        {
            if (this.Target == null)
            {
                Debug.LogWarning("No target on camera controller " + this.name);
                this.enabled = false;
            }
        }

        protected abstract void UpdateCameraPosition(bool instant);

        private void LateUpdate()
        {
            this.UpdateCameraPosition(false);
        }
    }
}
