// Stand-in for the host: TextMeshPro's text components that the plugins copy and write to.
using UnityEngine;

namespace TMPro
{
    [RequireComponent(typeof(RectTransform))]
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text { get; set; } = "";

        public void SetText(string sourceText) => text = sourceText;

        public void ForceMeshUpdate() { }
    }

    public class TextMeshPro : TMP_Text { }
}
