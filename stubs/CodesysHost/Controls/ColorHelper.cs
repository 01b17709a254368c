// Stand-in for the CODESYS host controls: colour helper; the selection colour is the system
// highlight colour blended into the window colour.
using System.Drawing;

namespace _3S.CoDeSys.Controls.Common
{
    public static class ColorHelper
    {
        public static Color GetVSNetSelectionColor()
        {
            Color highlight = SystemColors.Highlight;
            Color window = SystemColors.Window;
            return Color.FromArgb(
                (highlight.R * 3 + window.R * 7) / 10,
                (highlight.G * 3 + window.G * 7) / 10,
                (highlight.B * 3 + window.B * 7) / 10);
        }
    }
}
