// Stand-in for TextMesh Pro (TMPro): a UI text that holds its string, colour and rect transform.
using UnityEngine.UI;

namespace TMPro {
    public class TextMeshProUGUI : Graphic {
        public string text = "";
    }
}
