// Stand-in for TextMesh Pro's TextMeshPro component (Unity Technologies): keeps the text settings; no drawing.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center
    }

    public class TextMeshPro : Component
    {
        public string text;
        public float fontSize = 36f;
        public TextAlignmentOptions alignment;
        public Color color = Color.white;
    }
}
