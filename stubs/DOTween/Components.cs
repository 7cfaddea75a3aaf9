// Replacement for DOTween Pro's components (DG.Tweening): tweens set up in the inspector on a
// GameObject, created in Start with that GameObject as target.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        [System.NonSerialized] internal Tween tween;

        public void DOKill()
        {
            if (tween != null)
            {
                tween.Kill();
                tween = null;
            }
        }
    }

    public class DOTweenAnimation : ABSAnimationComponent
    {
        /// <summary>
        /// Only three animation types exist in this stub, while DOTween Pro's component also offers
        /// others, such as rotations, colours and punches.
        /// </summary>
        public enum AnimationType
        {
            Move,
            Scale,
            Fade
        }

        public AnimationType animationType = AnimationType.Move;
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public Ease easeType = Ease.OutQuad;
        public bool isRelative;
        public bool autoPlay = true;
        public bool autoKill = true;
        public Vector3 endValueV3;
        public float endValueFloat;

        /// <summary>
        /// DOTween Pro creates this tween in Awake in most cases. This stub creates it only here,
        /// so a Restart or Play aimed at this GameObject before its Start finds nothing.
        /// </summary>
        private void Start()
        {
            Tweener t = Create();
            if (t == null)
            {
                return;
            }
            t.target = gameObject;
            t.SetDelay(delay).SetLoops(loops, loopType).SetEase(easeType).SetAutoKill(autoKill);
            t.isRelative = isRelative;
            t.isPlaying = autoPlay;
            tween = t;
        }

        private Tweener Create()
        {
            Transform tr = transform;
            switch (animationType)
            {
                case AnimationType.Move:
                    return DOTween.To(tr, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration);
                case AnimationType.Scale:
                    return tr.DOScale(endValueV3, duration);
                default:
                    Graphic graphic = GetComponent<Graphic>();
                    if (graphic != null)
                    {
                        return graphic.DOFade(endValueFloat, duration);
                    }
                    SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                    if (sprite != null)
                    {
                        return sprite.DOFade(endValueFloat, duration);
                    }
                    CanvasGroup group = GetComponent<CanvasGroup>();
                    return group != null ? group.DOFade(endValueFloat, duration) : null;
            }
        }
    }

    public class DOTweenPath : ABSAnimationComponent
    {
        public List<Vector3> waypoints = new List<Vector3>();
        public float duration = 1f;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool autoPlay = true;

        private void Start()
        {
            Tweener t = transform.DOPath(waypoints.ToArray(), duration);
            t.target = gameObject;
            t.SetLoops(loops, loopType).isPlaying = autoPlay;
            tween = t;
        }
    }
}
