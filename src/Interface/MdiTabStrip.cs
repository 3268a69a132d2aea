using System.Drawing;
using System.Windows.Forms;

namespace Telsalia.Interface
{
    public class MdiTabStrip : ToolStrip
    {
        public Color ActiveBorderColor { get; set; }
        public Color InactiveBorderColor { get; set; }
        public Color InactiveForeColor { get; set; }
        public ToolStripItem SelectedTab { get; set; }
    }
}
