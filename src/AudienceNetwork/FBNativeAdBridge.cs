/*
 * Declares native ad callback signatures, including one that reports validation success; the
 * internal ones carry an integer unique id.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBNativeAdBridgeErrorCallback(string error);
    public delegate void FBNativeAdBridgeCallback();
    public delegate void FBNativeAdHandlerValidationCallback(bool success);
    delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);
    delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
}
