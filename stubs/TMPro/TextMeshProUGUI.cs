// Stand-in for TextMesh Pro's UI text: holds its text and a font material that nothing draws.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        [SerializeField]
        private Material fontMaterialValue;

        // Made on first use; copies made by Instantiate share it, as texts share a font asset.
        public Material fontSharedMaterial
        {
            get
            {
                if (fontMaterialValue == null)
                {
                    fontMaterialValue = new Material();
                }
                return fontMaterialValue;
            }
        }
    }

    public static class ShaderUtilities
    {
        public static int ID_GlowPower = Shader.PropertyToID("_GlowPower");
    }
}
