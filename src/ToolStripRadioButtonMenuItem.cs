using System;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// A menu item that behaves as a radio button (tmiTrue, tmiFalse in cmsCheck): when it is
    /// checked, the items of this type beside it in the same menu are unchecked, and clicking a
    /// checked item leaves it checked.
    /// </summary>
    public class ToolStripRadioButtonMenuItem : ToolStripMenuItem
    {
        public ToolStripRadioButtonMenuItem()
        {
            CheckOnClick = true;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (Checked && Owner != null)
            {
                foreach (ToolStripItem item in Owner.Items)
                {
                    ToolStripRadioButtonMenuItem radio = item as ToolStripRadioButtonMenuItem;
                    if (radio != null && radio != this && radio.Checked)
                    {
                        radio.Checked = false;
                    }
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // A checked item is not toggled off by CheckOnClick.
            if (Checked)
            {
                return;
            }
            base.OnClick(e);
        }
    }
}
