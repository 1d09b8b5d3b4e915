// Stands in for TextMesh Pro's text components (TMPro.TMP_Text and the UI one, TextMeshProUGUI):
// nothing is drawn; the text is held, with the colour and rect transform of a UI graphic.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";

        /// <summary>Asks for the layout to be rebuilt; there is no layout to rebuild here.</summary>
        public void SetLayoutDirty()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
