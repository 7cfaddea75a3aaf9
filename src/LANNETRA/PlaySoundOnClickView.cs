/*
 * Plays a random clip from the configured sound group each time this object's button is clicked;
 * an empty group name plays nothing.
 */
using Welsaro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA
{
    [RequireComponent(typeof(Button))]
    public class PlaySoundOnClickView : MonoBehaviour
    {
        [Tooltip("The audio group to use upon button click")]
        [SerializeField]
        private string AudioEffectGroup;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if (!string.IsNullOrEmpty(AudioEffectGroup))
            {
                SoundManager.PlaySFX(SoundManager.LoadFromGroup(AudioEffectGroup));
            }
        }
    }
}
