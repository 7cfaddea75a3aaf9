/*
 * Tints this object's SpriteRenderer and all child Images with one color while the main menu is in
 * a chosen state, and with another color in every other state. Awake caches the graphics and
 * subscribes to menu state notifications; OnDestroy unsubscribes. Only red, green and blue are
 * replaced, so each graphic keeps its own alpha. The last applied color is stored and applied
 * again on each enable once any color has been set.
 */
using Welsaro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LANNETRA
{
    public class MenuStateBasedRecoloring : MonoBehaviour
    {
        [Tooltip("The state in which the <c>stateColor</c> is to be shown")]
        [SerializeField]
        private MenuState _stateToChangeIn;

        [SerializeField]
        [Tooltip("The regular color to be used")]
        private Color _normalColor;

        [SerializeField]
        [Tooltip("The the special color to be used in the defined state")]
        private Color _stateColor;

        private Color _targetColor;

        /// <summary>
        /// Stays false until the first state change, so enabling before that leaves the colors as
        /// they are.
        /// </summary>
        private bool _colorSet;

        private Image[] _images;

        private SpriteRenderer _sprite;

        private void Awake()
        {
            _sprite = GetComponent<SpriteRenderer>();
            // Includes inactive children, so Images hidden at Awake are tinted too.
            _images = GetComponentsInChildren<Image>(true);

            NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
        }

        private void OnDestroy()
        {
            NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
        }

        private void OnEnable()
        {
            if (_colorSet)
            {
                UpdateColor(_targetColor);
            }
        }

        private void OnMenuStateChangedHandler(object stateObject)
        {
            MenuState newState = (MenuState) (int) stateObject;

            if (newState == _stateToChangeIn)
            {
                UpdateColor(_stateColor);
            }
            else
            {
                UpdateColor(_normalColor);
            }
        }

        private void UpdateColor(Color newColor)
        {
            // Stored before the graphics are touched, so OnEnable reapplies the latest color.
            _targetColor = newColor;

            if (_images != null && _images.Length > 0)
            {
                for (int i = 0; i < _images.Length; i++)
                {
                    // Color is a struct, so a copy is changed and written back with its alpha
                    // untouched.
                    Color cachedColor = _images[i].color;
                    cachedColor.r = newColor.r;
                    cachedColor.g = newColor.g;
                    cachedColor.b = newColor.b;
                    _images[i].color = cachedColor;
                }
            }

            if (_sprite != null)
            {
                Color cachedColor = _sprite.color;
                cachedColor.r = newColor.r;
                cachedColor.g = newColor.g;
                cachedColor.b = newColor.b;

                _sprite.color = cachedColor;
            }

            _colorSet = true;
        }
    }
}
