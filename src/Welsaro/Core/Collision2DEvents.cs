using System;
using UnityEngine;

namespace Welsaro.Core
{
    /// <summary>
    /// Relays this object's 2D collision exits as an event, with where the object left.
    /// </summary>
    public class Collision2DEvents : MonoBehaviour
    {
        public event Action<Vector3> CollisionExitEvent;

        private void OnCollisionExit2D(Collision2D collision)
        {
            if (this.CollisionExitEvent != null)
            {
                this.CollisionExitEvent(this.transform.position);
            }
        }
    }
}
