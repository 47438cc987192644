// Stand-ins for renderer parts and devices: FastMobilePostProcessing, DoozyUI, TaurusX ad positions and the clipboard.
using UnityEngine;

namespace FastMobilePostProcessing
{
    public class FastMobileBloomDOF : MonoBehaviour
    {
    }
}

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
    }

    public class UIEffect : MonoBehaviour
    {
        public UIElement targetUIElement;
        public bool useCustomOrderInLayer;
        public bool useCustomSortingLayerName;
        public string customSortingLayerName;
        public int customOrderInLayer;

        // Sorting the particles among the UI only matters to a renderer.
        public void RegisterToUIManager()
        {
        }
    }
}

namespace TaurusXAdSdk.Api
{
    public enum AdPosition
    {
        Custom,
        Bottom
    }
}

public static class UniClipboard
{
    private static string m_Text = "";

    public static void SetText(string str)
    {
        m_Text = str;
    }

    public static string GetText()
    {
        return m_Text;
    }
}
