/*
 * Plays a random clip of the configured group whenever a 2D collision begins on this object; an
 * empty name plays nothing.
 */
using Welsaro.Core;
using UnityEngine;

namespace LANNETRA
{
    [RequireComponent(typeof(Collider2D))]
    public class PlaySoundOnCollisionView : MonoBehaviour
    {
        [Tooltip("The audio to use upon collision enter")]
        public string AudioEffectGroup;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (!string.IsNullOrEmpty(AudioEffectGroup))
            {
                SoundManager.PlaySFX(SoundManager.LoadFromGroup(AudioEffectGroup));
            }
        }
    }
}
