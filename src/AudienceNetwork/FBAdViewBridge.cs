/*
 * Declares ad view callback signatures: public ones without an id, internal ones carrying an
 * integer unique id.
 */
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void FBAdViewBridgeErrorCallback(string error);
    public delegate void FBAdViewBridgeCallback();
    delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
    delegate void FBAdViewBridgeExternalCallback(int uniqueId);
}
