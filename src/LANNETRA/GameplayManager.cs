/*
 * Scene singleton exposing the marker RectTransform for the last record distance.
 */
using UnityEngine;

namespace LANNETRA
{
    public class GameplayManager : Welsaro.Core.Singleton<GameplayManager>
    {
        [Tooltip("Transform representing the marker for the last record distance")]
        public RectTransform LastRecordMarker;
    }
}
