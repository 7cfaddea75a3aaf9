/*
 * Declares interstitial ad callback signatures: public ones without an id, internal ones carrying
 * an integer unique id.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);
    public delegate void FBInterstitialAdBridgeCallback();
    delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
    delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
}
