/*
 * Shows ten memory buttons and a clear button that store and recall receiver settings through the
 * ISharpControl given to the constructor. The Load handler creates a MemoryBank, loads its slots,
 * builds the tooltips and hooks MouseUp on each button. Releasing the right mouse button copies
 * the current receiver state into a slot, and releasing the left one writes a non-empty slot back
 * to the receiver. Each store, recall or clear saves the bank through SaveSlots and updates the
 * tooltip of the button concerned, and disposal saves the bank once more. Slot indexes run 0 to 9,
 * while the button labels and the OSD messages count 1 to 10.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System;
using System.Windows.Forms;

namespace SDRSharp.AccessibilityPlugin
{
    public partial class MemoryButtons : UserControl
    {
        /// <summary>
        /// Receiver whose frequency, detector, filter bandwidth, squelch and shift are read by
        /// FillSlot and written by SetSlot.
        /// </summary>
        private ISharpControl sharpControl;

        /// <summary>
        /// Receives the short status messages after a store, a recall or a full clear.
        /// </summary>
        private OSDEngine osdControl;

        /// <summary>
        /// Created in MemoryButtons_Load, not in the constructor, so every handler that touches it
        /// depends on Load having run first. Its Slot array is indexed 0 to 9.
        /// </summary>
        private MemoryBank Memory;

        /// <summary>
        /// Cached tooltip text per slot, indexed like Memory.Slot. SetToolTips rebuilds all entries
        /// and SetToolTip rebuilds one.
        /// </summary>
        private string[] toolTips = new string[10];

        /// <summary>
        /// Only stores the two dependencies. No slot data exists until the Load event fires.
        /// </summary>
        public MemoryButtons(ISharpControl control, OSDEngine osd)
        {
            this.sharpControl = control;
            this.osdControl = osd;
            this.InitializeComponent();
        }

        private void MemoryButtons_Load(object sender, EventArgs e)
        {
            // Hooked during Load, so a control that has been loaded writes its slots back through
            // SaveSlots when it is disposed.
            this.Disposed += new EventHandler(this.MemoryButtons_Disposed);
            this.Memory = new MemoryBank();
            // Slots must be loaded before SetToolTips, because it reads each slot's IsEmpty flag
            // and values to build the text.
            this.Memory.LoadSlots();
            this.SetToolTips();
            // MouseUp is used because its MouseEventArgs carries which button was released, and
            // the handlers use that to choose between recall and store.
            this.M1.MouseUp += new MouseEventHandler(this.M1_MouseUp);
            this.M2.MouseUp += new MouseEventHandler(this.M2_MouseUp);
            this.M3.MouseUp += new MouseEventHandler(this.M3_MouseUp);
            this.M4.MouseUp += new MouseEventHandler(this.M4_MouseUp);
            this.M5.MouseUp += new MouseEventHandler(this.M5_MouseUp);
            this.M6.MouseUp += new MouseEventHandler(this.M6_MouseUp);
            this.M7.MouseUp += new MouseEventHandler(this.M7_MouseUp);
            this.M8.MouseUp += new MouseEventHandler(this.M8_MouseUp);
            this.M9.MouseUp += new MouseEventHandler(this.M9_MouseUp);
            this.M10.MouseUp += new MouseEventHandler(this.M10_MouseUp);
            // The clear handler does not check which mouse button was released, so releasing any
            // button over it opens the confirmation.
            this.ClearButton.MouseUp += new MouseEventHandler(this.ClearButton_MouseUp);
        }

        /// <summary>
        /// Writes the bank through SaveSlots one final time when the control is disposed.
        /// </summary>
        private void MemoryButtons_Disposed(object sender, EventArgs e)
        {
            this.Memory.SaveSlots();
        }

        /// <summary>
        /// Asks for confirmation first. Only Yes clears; No, Cancel or closing the box leaves every
        /// slot untouched. ClearSlot saves after each slot, so a confirmed clear calls SaveSlots
        /// ten times.
        /// </summary>
        private void ClearButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to clear all memory slots?", "Clear All Slots?", MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
            {
                for (int i = 0; i < 10; i++)
                {
                    this.ClearSlot(i);
                }
                // Written once after the loop, because ClearSlot itself writes no OSD text.
                this.osdControl.WriteText("All memory slots cleared");
            }
        }

        /// <summary>
        /// M1 maps to slot index 0. A left release recalls the slot, a right release stores the
        /// current receiver state into it, and any other button does nothing. M2 to M10 follow the
        /// same pattern with indexes 1 to 9.
        /// </summary>
        private void M1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(0);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(0);
            }
        }

        private void M2_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(1);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(1);
            }
        }

        private void M3_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(2);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(2);
            }
        }

        private void M4_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(3);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(3);
            }
        }

        private void M5_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(4);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(4);
            }
        }

        private void M6_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(5);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(5);
            }
        }

        private void M7_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(6);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(6);
            }
        }

        private void M8_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(7);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(7);
            }
        }

        private void M9_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(8);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(8);
            }
        }

        private void M10_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.SetSlot(9);
            }
            else if (e.Button == MouseButtons.Right)
            {
                this.FillSlot(9);
            }
        }

        /// <summary>
        /// Overwrites the slot with the receiver's current detector, bandwidth, frequency, squelch
        /// state, squelch threshold and shift, whatever it held before. Example: right-clicking M3
        /// fills Slot[2], shows "Memory Slot 3 Set", refreshes the M3 tooltip and saves.
        /// </summary>
        private void FillSlot(int SlotIndex)
        {
            // Marking the slot as not empty lets SetSlot recall it and makes the tooltip show the
            // stored values instead of "Empty".
            this.Memory.Slot[SlotIndex].IsEmpty = false;
            this.Memory.Slot[SlotIndex].Detector = this.sharpControl.DetectorType;
            this.Memory.Slot[SlotIndex].FilterBandwidth = this.sharpControl.FilterBandwidth;
            this.Memory.Slot[SlotIndex].Frequency = this.sharpControl.Frequency;
            this.Memory.Slot[SlotIndex].SquelchEnabled = this.sharpControl.SquelchEnabled;
            this.Memory.Slot[SlotIndex].SquelchLevel = this.sharpControl.SquelchThreshold;
            this.Memory.Slot[SlotIndex].Shift = this.sharpControl.FrequencyShift;
            this.osdControl.WriteText("Memory Slot " + (SlotIndex + 1) + " Set");
            this.SetToolTip(SlotIndex);
            this.Memory.SaveSlots();
        }

        /// <summary>
        /// Marks the slot empty, sets the detector to NFM and zeroes the bandwidth, frequency and
        /// squelch level, then refreshes the tooltip and saves.
        /// </summary>
        private void ClearSlot(int SlotIndex)
        {
            // SetSlot skips empty slots, so these reset values are never written to the receiver.
            this.Memory.Slot[SlotIndex].IsEmpty = true;
            this.Memory.Slot[SlotIndex].Detector = DetectorType.NFM;
            this.Memory.Slot[SlotIndex].FilterBandwidth = 0;
            this.Memory.Slot[SlotIndex].Frequency = 0L;
            this.Memory.Slot[SlotIndex].SquelchEnabled = false;
            this.Memory.Slot[SlotIndex].SquelchLevel = 0;
            this.SetToolTip(SlotIndex);
            this.Memory.SaveSlots();
        }

        /// <summary>
        /// Recalls a stored slot into the receiver. An empty slot is passed over silently, with no
        /// OSD message.
        /// </summary>
        private void SetSlot(int SlotIndex)
        {
            // Any exception from the receiver setters is swallowed. Settings applied before the
            // failing setter stay applied, and no recall message is shown.
            try
            {
                if (!this.Memory.Slot[SlotIndex].IsEmpty)
                {
                    this.sharpControl.Frequency = this.Memory.Slot[SlotIndex].Frequency;
                    this.sharpControl.DetectorType = this.Memory.Slot[SlotIndex].Detector;
                    this.sharpControl.FilterBandwidth = this.Memory.Slot[SlotIndex].FilterBandwidth;
                    this.sharpControl.SquelchEnabled = this.Memory.Slot[SlotIndex].SquelchEnabled;
                    this.sharpControl.SquelchThreshold = this.Memory.Slot[SlotIndex].SquelchLevel;
                    this.sharpControl.FrequencyShift = this.Memory.Slot[SlotIndex].Shift;
                    this.SetToolTip(SlotIndex);
                    this.osdControl.WriteText("Recall Memory Slot " + (SlotIndex + 1));
                }
            }
            catch (Exception)
            {
            }
            // Runs whether the slot was empty, was recalled, or a setter threw.
            this.Memory.SaveSlots();
        }

        /// <summary>
        /// Builds the text for all ten slots and applies it to M1 through M10; Load calls it once,
        /// after the slots are loaded. For example, an empty third slot yields "Memory Slot 3", a
        /// blank line, "Empty" and "(Right Click to set)".
        /// </summary>
        private void SetToolTips()
        {
            for (int i = 0; i < 10; i++)
            {
                MemorySlot memorySlot = this.Memory.Slot[i];
                if (memorySlot.IsEmpty)
                {
                    this.toolTips[i] = "Memory Slot " + (i + 1);
                    this.toolTips[i] += Environment.NewLine;
                    this.toolTips[i] += Environment.NewLine;
                    this.toolTips[i] += "Empty";
                    this.toolTips[i] += Environment.NewLine;
                    this.toolTips[i] += "(Right Click to set)";
                }
                else
                {
                    this.toolTips[i] = "Memory Slot " + (i + 1);
                    this.toolTips[i] += Environment.NewLine;
                    this.toolTips[i] += Environment.NewLine;
                    // Frequency and bandwidth are both formatted by Utils.GetFrequencyDisplay,
                    // with the bandwidth widened to long for the same call.
                    this.toolTips[i] += "Frequency: " + Utils.GetFrequencyDisplay(memorySlot.Frequency, true);
                    this.toolTips[i] += Environment.NewLine;
                    this.toolTips[i] += "Filter Bandwidth: " + Utils.GetFrequencyDisplay((long)memorySlot.FilterBandwidth, true);
                    this.toolTips[i] += Environment.NewLine;
                    // The detector is concatenated as an enum, so a named value prints as its
                    // member name, such as NFM.
                    this.toolTips[i] += "Detector: " + memorySlot.Detector;
                    this.toolTips[i] += Environment.NewLine;
                    if (memorySlot.SquelchEnabled)
                    {
                        this.toolTips[i] += "Squelch: On";
                    }
                    else
                    {
                        this.toolTips[i] += "Squelch: Off";
                    }
                    this.toolTips[i] += Environment.NewLine;
                    this.toolTips[i] += "Squelch Threshold: " + memorySlot.SquelchLevel;
                }
            }
            this.toolTip1.SetToolTip(this.M1, this.toolTips[0]);
            this.toolTip1.SetToolTip(this.M2, this.toolTips[1]);
            this.toolTip1.SetToolTip(this.M3, this.toolTips[2]);
            this.toolTip1.SetToolTip(this.M4, this.toolTips[3]);
            this.toolTip1.SetToolTip(this.M5, this.toolTips[4]);
            this.toolTip1.SetToolTip(this.M6, this.toolTips[5]);
            this.toolTip1.SetToolTip(this.M7, this.toolTips[6]);
            this.toolTip1.SetToolTip(this.M8, this.toolTips[7]);
            this.toolTip1.SetToolTip(this.M9, this.toolTips[8]);
            this.toolTip1.SetToolTip(this.M10, this.toolTips[9]);
        }

        /// <summary>
        /// Rebuilds one slot's text with the same layout as SetToolTips and applies it to the
        /// matching button. FillSlot, ClearSlot and a successful SetSlot call it.
        /// </summary>
        private void SetToolTip(int ButtonIndex)
        {
            MemorySlot memorySlot = this.Memory.Slot[ButtonIndex];
            if (memorySlot.IsEmpty)
            {
                this.toolTips[ButtonIndex] = "Memory Slot " + (ButtonIndex + 1);
                this.toolTips[ButtonIndex] += Environment.NewLine;
                this.toolTips[ButtonIndex] += Environment.NewLine;
                this.toolTips[ButtonIndex] += "Empty";
                this.toolTips[ButtonIndex] += Environment.NewLine;
                this.toolTips[ButtonIndex] += "(Right Click to set)";
            }
            else
            {
                this.toolTips[ButtonIndex] = "Memory Slot " + (ButtonIndex + 1);
                this.toolTips[ButtonIndex] += Environment.NewLine;
                this.toolTips[ButtonIndex] += Environment.NewLine;
                this.toolTips[ButtonIndex] += "Frequency: " + Utils.GetFrequencyDisplay(memorySlot.Frequency, true);
                this.toolTips[ButtonIndex] += Environment.NewLine;
                this.toolTips[ButtonIndex] += "Filter Bandwidth: " + Utils.GetFrequencyDisplay((long)memorySlot.FilterBandwidth, true);
                this.toolTips[ButtonIndex] += Environment.NewLine;
                this.toolTips[ButtonIndex] += "Detector: " + memorySlot.Detector;
                this.toolTips[ButtonIndex] += Environment.NewLine;
                if (memorySlot.SquelchEnabled)
                {
                    this.toolTips[ButtonIndex] += "Squelch: On";
                }
                else
                {
                    this.toolTips[ButtonIndex] += "Squelch: Off";
                }
                this.toolTips[ButtonIndex] += Environment.NewLine;
                this.toolTips[ButtonIndex] += "Squelch Threshold: " + memorySlot.SquelchLevel;
            }
            // Maps the 0-based index to its button, from M1 for 0 through M10 for 9. Any other
            // index updates the cache but sets no tooltip.
            switch (ButtonIndex)
            {
                case 0:
                    this.toolTip1.SetToolTip(this.M1, this.toolTips[ButtonIndex]);
                    return;
                case 1:
                    this.toolTip1.SetToolTip(this.M2, this.toolTips[ButtonIndex]);
                    return;
                case 2:
                    this.toolTip1.SetToolTip(this.M3, this.toolTips[ButtonIndex]);
                    return;
                case 3:
                    this.toolTip1.SetToolTip(this.M4, this.toolTips[ButtonIndex]);
                    return;
                case 4:
                    this.toolTip1.SetToolTip(this.M5, this.toolTips[ButtonIndex]);
                    return;
                case 5:
                    this.toolTip1.SetToolTip(this.M6, this.toolTips[ButtonIndex]);
                    return;
                case 6:
                    this.toolTip1.SetToolTip(this.M7, this.toolTips[ButtonIndex]);
                    return;
                case 7:
                    this.toolTip1.SetToolTip(this.M8, this.toolTips[ButtonIndex]);
                    return;
                case 8:
                    this.toolTip1.SetToolTip(this.M9, this.toolTips[ButtonIndex]);
                    return;
                case 9:
                    this.toolTip1.SetToolTip(this.M10, this.toolTips[ButtonIndex]);
                    return;
                default:
                    return;
            }
        }

        private void ClearButton_Click(object sender, EventArgs e)
        {
        }
    }
}
