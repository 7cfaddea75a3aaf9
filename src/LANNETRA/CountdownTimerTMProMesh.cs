/*
 * Shows the game timer's remaining whole seconds on a TextMeshPro mesh and animates each change
 * with DOTween. Start caches the starting colors and subscribes to the game start, timer change,
 * timer end and menu-state events. Each timer change picks a flash style and builds a tween
 * sequence in FlashTimer. Update separately opens a short real-time window after each drop it
 * detects, and the countdown sound plays once inside that window. The zero-style fade ends by
 * reporting game over to GameManager.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System;
using Welsaro.Core;

namespace LANNETRA
{
    [RequireComponent(typeof(TextMeshPro))]
    public class CountdownTimerTMProMesh : MonoBehaviour
    {

        /// <summary>
        /// Flash styles chosen by TimerChange; the field starts at Normal, and no code sets it back
        /// to Normal once it has left it.
        /// </summary>
        private enum CountdownFlashType
        {
            Normal,
            LastSeconds,
            Zero
        }

        #region inspector

        /// <summary>
        /// Target mesh; when left empty in the inspector, Start falls back to the TextMeshPro on
        /// this object.
        /// </summary>
        [SerializeField]
        private TextMeshPro text;
        /// <summary>
        /// Alpha it that will be applied outside the last countdown interval
        /// </summary>
        [SerializeField, Header("Normal Timer Parameters"), Tooltip("Alpha it that will be applied outside the last countdown interval")]
        private float alphaNormalFlash = 0.85f;
        /// <summary>
        /// Number of seconds before the end of the timer when the countdown starts.
        /// </summary>
        [SerializeField, Header("Countdown Parameters"), Tooltip("Number of seconds before the end of the timer when the countdown starts.")]
        private int lastCountDownStart = 5;
        /// <summary>
        /// Duration of the countdown flash.
        /// </summary>
        [Tooltip("Duration of the countdown flash.")]
        [SerializeField]
        private float flashTime = 0.15f;
        /// <summary>
        /// [Applies during the last countdown interval]
        /// Countdown flash scale factor used during the countdown animation
        /// </summary>
        [SerializeField, Tooltip("Countdown flash scale factor used during the countdown animation")]
        private float countdownScale = 1f;
        /// <summary>
        /// DEPRECATED
        /// Alpha it that will be applied during the last countdown interval
        /// </summary>
        [Header("Deprecated & no longer used"), Tooltip("Alpha it that will be applied during the last countdown interval\nDEPRECATED")]
        [SerializeField]
        private Color colorCountdownFlash = new Color(1f, 0.211f, 0.5f, 0.784f);
        /// <summary>
        /// [Applies during the last countdown interval]
        /// This value controls how long the countdown scale is changed per frame
        /// </summary>
        [SerializeField, Tooltip("This value controls how long the countdown scale is changed per frame\nApplies during the last countdown interval")]
        private float countdownScaleDuration = .5f;
        /// <summary>
        /// [Applies during the last countdown interval] Countdown face color
        /// </summary>
        [SerializeField, Tooltip("Countdown face color")]
        private Color countdownFaceColor = new Color(1f, 0.211f, 0.5f, 0.784f);
        /// <summary>
        /// [Applies during the last countdown interval] Countdown ouline color
        /// </summary>
        [Tooltip("Countdown outline color"), SerializeField]
        private Color countdownOutlineColor = new Color(1f, 0.211f, 0.5f, 0.784f);
        /// <summary>
        /// [Applies when the timer reaches 0] Fade out duration
        /// </summary>
        [Header("Zero Parameters"), SerializeField, UnityEngine.Serialization.FormerlySerializedAs("fadeOutTime")]
        private float zeroFadeOutTime = 1f;
        /// <summary>
        /// [Applies when the timer reaches 0] Zero fade out face color
        /// </summary>
        [SerializeField, Tooltip("Zero fade out face color")]
        private Color zeroFaceColor = new Color( 0f, 0f, 0f, 0f);
        /// <summary>
        /// [Applies when the timer reaches 0] Zero fade out ouline color
        /// </summary>
        [Tooltip("Zero fade out outline color"),	SerializeField]
        private Color zeroOutlineColor = new Color(0f, 0f, 0f, 0f);

        /// <summary>
        /// [Applies when the timer reaches 0] Zero fade out target scale
        /// Originally handled through distinct tween component
        /// </summary>
        [Tooltip("Zero fade out target scale\nOriginally handled through distinct tween component"), SerializeField]
        private float zeroScaleTarget = 3f;

        /// <summary>
        /// [Applies when the timer reaches 0] Zero fade out ease curve
        /// Originally handled through distinct tween component
        /// </summary>
        [Tooltip("Zero fade out ease curve\nOriginally handled through distinct tween component"), SerializeField]
        private Ease zeroEaseCurve = Ease.OutQuad;

        /// <summary>
        /// Countdown interval audio. Use pipes to use multiple countdown elements. Will be used in a ramdom order
        /// </summary>
        [SerializeField, Header("Audio Parameters")]
        private string audioCountdown = "SND_SECONDS";
        /// <summary>
        /// Final countdown audio
        /// </summary>
        [SerializeField]
        private string audioLastSecond = "SND_LASTSECOND";

        #endregion
        private CountdownFlashType currentCountdownFlashType = CountdownFlashType.Normal;
        /// <summary>
        /// Remaining time last seen by Update; a lower value from GameTimer marks a new second and
        /// reschedules the audio window.
        /// </summary>
        private int oldRemainingTime;
        /// <summary>
        /// Captured in Start, before any flash changes them, so the last-seconds flash can restore
        /// them.
        /// </summary>
        private Color startFaceColor, startOutlineColor;
        /// <summary>
        /// timerEnded stops Update's per-second audio and makes PlayAudio choose the final sound;
        /// timerChanged is raised by TimerChange and cleared once the sound has played;
        /// timerInitialized lets Update write the first value only once.
        /// </summary>
        private bool timerEnded = false, timerChanged = false, timerInitialized = false;
        /// <summary>
        /// Real-time bounds of the audio window, unaffected by time scale. Example: with flashTime
        /// 0.15 and a drop seen at 10.00 s, the window is [10.15, 10.30).
        /// </summary>
        private float fadeOutEnd, fadeInEnd;
        private readonly float delayedGameOverOffset = .3f;

        /// <summary>
        /// Set in Start by an explicit cast, so the object must carry a RectTransform or the cast
        /// throws.
        /// </summary>
        private RectTransform myTransform;

        void Start()
        {
            if (text == null)
            {
                text = GetComponent<TextMeshPro>();
            }
            // The mesh stays blank until Update first sees a positive remaining time.
            text.text = string.Empty;
            if (myTransform == null)
            {
                myTransform = (RectTransform)transform;
            }

            startFaceColor = text.faceColor;
            startOutlineColor = text.outlineColor;
            // The game start and timer handlers remove themselves later; OnDestroy removes just
            // the notification listener.
            GameManager.Instance.OnGameStarted += OnGameStart;
            GameTimer.Instance.OnCountdownWillChange += TimerChange;
            GameTimer.Instance.OnTimerEnded += OnTimerEnd;
            NotificationManager.AddListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
        }

        /// <summary>
        /// Runs once, because it unsubscribes itself. It seeds oldRemainingTime with the starting
        /// value so Update does not read that value as a drop, and it opens an audio window
        /// starting now.
        /// </summary>
        private void OnGameStart()
        {
            GameManager.Instance.OnGameStarted -= OnGameStart;
            oldRemainingTime = GameTimer.Instance.RemainingTime;
            fadeOutEnd = Time.realtimeSinceStartup;
            fadeInEnd = Time.realtimeSinceStartup + flashTime;
        }

        private void OnTimerEnd()
        {
            // Detaching both timer events stops further flashes; with timerEnded set, PlayAudio
            // plays the last-second sound.
            GameTimer.Instance.OnCountdownWillChange -= TimerChange;
            GameTimer.Instance.OnTimerEnded -= OnTimerEnd;
            timerEnded = true;
            PlayAudio();
        }

        void OnDestroy()
        {
            NotificationManager.RemoveListener(Notifications.MainMenuStateChangedEvent, OnMenuStateChangedHandler);
        }

        void Update()
        {
            // Plays the sound on the first frame inside the window after a change, then clears the
            // flag so it plays once per change; nothing plays here after the timer has ended.
            if (timerChanged && Time.realtimeSinceStartup >= fadeOutEnd && Time.realtimeSinceStartup < fadeInEnd && !timerEnded)
            {
                PlayAudio();
                timerChanged = false;
            }
            // The first positive reading is written directly; because this is an else-if, the drop
            // check below skips that frame.
            if (!timerInitialized && GameTimer.Instance.RemainingTime > 0)
            {
                text.text = GameTimer.Instance.RemainingTime.ToString();
                timerInitialized = true;
            }
            else if (GameTimer.Instance.RemainingTime < oldRemainingTime)
            {
                // A drop opens the window one flashTime from now and closes it one flashTime
                // later.
                fadeOutEnd = Time.realtimeSinceStartup + flashTime;
                fadeInEnd = fadeOutEnd + flashTime;
                oldRemainingTime = GameTimer.Instance.RemainingTime;
            }
        }

        private void OnMenuStateChangedHandler(object stateObject)
        {
            // The notification payload is unboxed as an int and then cast to MenuState.
            MenuState menuState = (MenuState)((int)stateObject);
            if (menuState == MenuState.Gameplay || menuState == MenuState.NotInit)
            {
                text.enabled = true;
            }
            else if (menuState == MenuState.Debriefing)
            {
                // Debriefing hides the mesh through its renderer rather than the text component,
                // and marks the timer ended so Update plays no more countdown sounds.
                text.GetComponent<MeshRenderer>().enabled = false;
                timerEnded = true;
                fadeOutEnd = Time.realtimeSinceStartup + flashTime;
            }

        }


        /// <summary>
        /// Chooses the flash style from GameTimer's remaining time, with the zero check last so it
        /// overrides. Example with lastCountDownStart 5: 6 seconds keeps the current style, 5 gives
        /// LastSeconds and 0 gives Zero.
        /// </summary>
        void TimerChange()
        {
            timerChanged = true;
            if (GameTimer.Instance.RemainingTime <= lastCountDownStart)
            {
                currentCountdownFlashType = CountdownFlashType.LastSeconds;
            }
            if (GameTimer.Instance.RemainingTime < 1)
            {
                currentCountdownFlashType = CountdownFlashType.Zero;
            }
            FlashTimer();
        }

        /// <summary>
        /// Writes the new value, then builds a sequence for the current style. The optional
        /// callback runs after the animation; TimerChange passes none.
        /// </summary>
        void FlashTimer(Action callback = null)
        {
            text.text = GameTimer.Instance.RemainingTime.ToString();
            Sequence mySequence = DOTween.Sequence();
            switch (currentCountdownFlashType)
            {
                case CountdownFlashType.Normal:
                    {
                        mySequence.AppendCallback(() =>
                        {
                            // Each fade runs for half of flashTime and yoyos back. With 0.15, the
                            // alpha reaches alphaNormalFlash at 0.075 s and returns by 0.15 s.
                            text.DOFaceFade(alphaNormalFlash, flashTime / 2f).SetLoops(2, LoopType.Yoyo);
                            text.DOFade(alphaNormalFlash, flashTime / 2f).SetLoops(2, LoopType.Yoyo);
                        });
                        // Holds the sequence for the length of the flash so the callback fires
                        // after it.
                        mySequence.AppendInterval(flashTime);
                        mySequence.AppendCallback(() => { if (callback != null) callback(); });
                        break;
                    }
                case CountdownFlashType.LastSeconds:
                    {
                        mySequence.AppendCallback(() =>
                        {
                            // Zero-duration tweens snap to the countdown colors and scale; they
                            // are reverted after countdownScaleDuration.
                            text.DOFaceColor(countdownFaceColor, 0f);
                            text.DOOutlineColor(countdownOutlineColor, 0f);
                            myTransform.DOScale(countdownScale, 0f);
                        });
                        mySequence.AppendInterval(countdownScaleDuration);
                        mySequence.AppendCallback(() =>
                        {
                            // Restores the colors captured in Start and a scale of 1.
                            text.DOFaceColor(startFaceColor, 0f);
                            text.DOOutlineColor(startOutlineColor, 0f);
                            myTransform.DOScale(1f, 0f);
                        });
                        mySequence.AppendCallback(() => { if (callback != null) callback(); });
                        break;
                    }
                case CountdownFlashType.Zero:
                    {
                        // Set directly, before the sequence starts, so the zero fade begins from
                        // the countdown colors.
                        text.faceColor = countdownFaceColor;
                        text.outlineColor = countdownOutlineColor;
                        mySequence.AppendCallback(() =>
                        {
                            // Face color, outline color and scale tween together over
                            // zeroFadeOutTime with the same ease.
                            text.DOFaceColor(zeroFaceColor, zeroFadeOutTime).SetEase(zeroEaseCurve);
                            text.DOOutlineColor(zeroOutlineColor, zeroFadeOutTime).SetEase(zeroEaseCurve);
                            text.DOScale(zeroScaleTarget, zeroFadeOutTime).SetEase(zeroEaseCurve);
                        });
                        mySequence.AppendInterval(zeroFadeOutTime);
                        // Game over is reported once the whole zero fade has finished.
                        mySequence.OnComplete(() =>
                        {
                            if (callback != null) callback();
                            GameManager.Instance.ReportGameOver();
                        });

                        break;
                    }
            }
        }
        /// <summary>
        /// After the timer ends, this plays the final sound. Before that, it plays the countdown
        /// sound only within the last lastCountDownStart seconds, and nothing otherwise.
        /// </summary>
        void PlayAudio()
        {
            if (timerEnded)
            {
                SoundManager.PlaySFX(audioLastSecond);
            }
            else
            {
                if (GameTimer.Instance.RemainingTime <= lastCountDownStart)
                {
                    SoundManager.PlaySFX(audioCountdown);
                }
            }
		}

	}
}
