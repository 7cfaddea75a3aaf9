// Stand-in for TextMesh Pro (TMPro), Unity's text package: text objects keep their text and their
// face, outline and vertex colours.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = string.Empty;

        public Color faceColor { get; set; } = Color.white;

        public Color outlineColor { get; set; } = Color.black;

        public void SetText(string text)
        {
            this.text = text;
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
