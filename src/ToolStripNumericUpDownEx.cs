/*
 * Puts a NumericUpDown on a ToolStrip and re-raises its ValueChanged from the strip item. The
 * constructor hands a new NumericUpDown to ToolStripControlHost, so Control is always that
 * control. The host calls OnSubscribeControlEvents when it attaches the control and
 * OnUnsubscribeControlEvents when it detaches it. These hook and unhook control_ValueChanged,
 * which forwards each change to this item's own ValueChanged. The range, value and alignment
 * properties read and write the inner control directly and keep no copy.
 */
using System;
using System.Windows.Forms;

namespace Resale
{
    /// <summary>
    /// A NumericUpDown hosted in a ToolStrip (tudSubmitInterval, tudCopyCount). Minimum, Maximum,
    /// Value and TextAlign pass straight to the hosted control; ValueChanged is raised when its
    /// value changes.
    /// </summary>
    public class ToolStripNumericUpDownEx : ToolStripControlHost
    {
        public event EventHandler ValueChanged;

        public ToolStripNumericUpDownEx()
            : base(new NumericUpDown())
        {
        }

        public NumericUpDown NumericUpDownControl
        {
            // Control is the NumericUpDown passed to the base constructor, so this cast holds.
            get { return (NumericUpDown)Control; }
        }

        public decimal Minimum
        {
            get { return NumericUpDownControl.Minimum; }
            set { NumericUpDownControl.Minimum = value; }
        }

        public decimal Maximum
        {
            get { return NumericUpDownControl.Maximum; }
            set { NumericUpDownControl.Maximum = value; }
        }

        public decimal Value
        {
            get { return NumericUpDownControl.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside
            // Minimum..Maximum, so set the range first.
            set { NumericUpDownControl.Value = value; }
        }

        // ToolStripControlHost.TextAlign is a ContentAlignment; the designer assigns the
        // NumericUpDown's HorizontalAlignment.
        public new HorizontalAlignment TextAlign
        {
            get { return NumericUpDownControl.TextAlign; }
            set { NumericUpDownControl.TextAlign = value; }
        }

        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            ((NumericUpDown)control).ValueChanged += new EventHandler(control_ValueChanged);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            ((NumericUpDown)control).ValueChanged -= new EventHandler(control_ValueChanged);
        }

        private void control_ValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                // Handlers receive this item as sender, not the inner NumericUpDown; with no
                // subscribers nothing is raised.
                ValueChanged(this, e);
            }
        }
    }
}
