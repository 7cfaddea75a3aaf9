/*
 * Bridges promotion callbacks into C# static events and tracks the state of a square promo slot.
 * Create builds one hidden receiver object whose private methods take string callbacks, turn them
 * into typed values and raise the matching public events. The square is guarded by two flags:
 * IsSquareReady, set by the receiver, and _squareAdShown, set by ShowTelbetorSquare.
 * RemoveTelbetorSquare clears both, so a new ready callback is needed before the next show.
 */
using System;
using UnityEngine;

public class TelbetorPromo
{
    public class TelbetorPromoReceiver : MonoBehaviour
    {
        private void InterstitielDidLoad(string hasVideoText)
        {
            // bool.Parse accepts only "True" or "False", ignoring case and surrounding whitespace,
            // and throws FormatException on any other text, so no event is raised.
            bool hasVideo = bool.Parse(hasVideoText);
            if (TelbetorPromo.InterstitialDidLoad != null)
            {
                TelbetorPromo.InterstitialDidLoad(hasVideo);
            }
        }

        private void InterstitielDidFailToLoad()
        {
            if (TelbetorPromo.InterstitialDidFailToLoad != null)
            {
                TelbetorPromo.InterstitialDidFailToLoad();
            }
        }

        private void InterstitialDidClose(string hasVideoText)
        {
            bool hasVideo = bool.Parse(hasVideoText);
            if (TelbetorPromo.InterstitialDidClose != null)
            {
                TelbetorPromo.InterstitialDidClose(hasVideo);
            }
        }

        private void SquareIsReady()
        {
            // The flag is set before the event is raised, so handlers already see IsSquareReady as
            // true.
            TelbetorPromo.IsSquareReady = true;
            if (TelbetorPromo.SquareIsReady != null)
            {
                TelbetorPromo.SquareIsReady();
            }
        }
    }

    private const string PROMO_RECEIVER_NAME = "Telbetor";

    private static GameObject _promoReceiver;

    private static bool _squareAdShown;

    public static event Action<bool> InterstitialDidLoad;
    public static event Action InterstitialDidFailToLoad;
    public static event Action<bool> InterstitialDidClose;

    public static bool IsSquareReady;
    public static event Action SquareIsReady;

    /// <summary>
    /// No shown code resets this counter, so RequestTelbetorPromo calls Show at most once per run.
    /// </summary>
    private static int showCount;

    public static void Create()
    {
        if (_promoReceiver == null)
        {
            _promoReceiver = new GameObject(PROMO_RECEIVER_NAME, typeof(TelbetorPromoReceiver));
            // Keeps the receiver alive across scene loads, so callbacks still find it.
            UnityEngine.Object.DontDestroyOnLoad(_promoReceiver);
        }
    }

    public static void Remove()
    {
        if (_promoReceiver != null)
        {
            // The field is left as it is, but Unity's null check treats a destroyed object as
            // null, so Create can build a new receiver later.
            GameObject.DestroyImmediate(_promoReceiver);
        }
    }

    public static void RequestTelbetorPromo()
    {
        if(showCount != 0) return;
        showCount += 1;
        TelbetorPromotionAndroid.Show();
    }

    public static void FetchTelbetorSquare()
    {
        // A ready square that has not been shown is only reported with a stack trace; either way
        // the method returns with no other effect.
        if (IsSquareReady && _squareAdShown == false)
        {
            Debug.LogErrorFormat(
                "Telbetor: Attempt to fetch square when one is ready but none was shown yet.\n{0}",
                StackTraceUtility.ExtractStackTrace()
            );
            return;
        }
    }

    public static void ShowTelbetorSquare(float positionX, float positionY)
    {
        if (IsSquareReady == false)
        {
            Debug.LogErrorFormat(
                "Telbetor: Attempt to show square when none is ready at {0},{1}\n{2}",
                positionX,
                positionY,
                StackTraceUtility.ExtractStackTrace()
            );
            return;
        }

        if (_squareAdShown)
        {
            Debug.LogErrorFormat(
                "Telbetor: Attempt to show square when one is visible alreadz\n{0}",
                StackTraceUtility.ExtractStackTrace()
            );
            return;
        }

        // Showing only sets this flag; IsSquareReady stays true until the square is removed.
        _squareAdShown = true;
    }

    public static void RemoveTelbetorSquare()
    {
        if (_squareAdShown == false)
        {
            return;
        }

        IsSquareReady = false;
        _squareAdShown = false;
    }
}
