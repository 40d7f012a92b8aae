using System;
using System.Globalization;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// The ten memory slots behind M1 to M10, kept in the host's settings: one setting a slot,
    /// "accessibilityControl.memorySlot1" to "accessibilityControl.memorySlot10", holding
    /// empty flag, detector, bandwidth, frequency, squelch flag, squelch level and shift separated
    /// by commas. Saving writes only the slots this bank changed, so a second bank (the docked and
    /// the floating toolbar each hold one) never writes its older copy over a slot stored through
    /// the other.
    /// </summary>
    public class MemoryBank
    {
        private const int SlotCount = 10;

        private readonly string[] savedText = new string[SlotCount];

        public MemoryBank()
        {
            this.Slot = new MemorySlot[SlotCount];
            for (int i = 0; i < SlotCount; i++)
            {
                this.Slot[i] = new MemorySlot();
                this.savedText[i] = ToText(this.Slot[i]);
            }
        }

        public MemorySlot[] Slot { get; private set; }

        /// <summary>
        /// A slot whose setting is missing or unreadable stays empty.
        /// </summary>
        public void LoadSlots()
        {
            for (int i = 0; i < SlotCount; i++)
            {
                MemorySlot slot = new MemorySlot();
                string text = Utils.GetStringSetting(Key(i), string.Empty);
                string[] parts = text.Split(',');
                try
                {
                    if (parts.Length == 7)
                    {
                        slot.IsEmpty = parts[0] != "0";
                        slot.Detector = (DetectorType)int.Parse(parts[1], CultureInfo.InvariantCulture);
                        slot.FilterBandwidth = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        slot.Frequency = long.Parse(parts[3], CultureInfo.InvariantCulture);
                        slot.SquelchEnabled = parts[4] != "0";
                        slot.SquelchLevel = int.Parse(parts[5], CultureInfo.InvariantCulture);
                        slot.Shift = long.Parse(parts[6], CultureInfo.InvariantCulture);
                    }
                }
                catch (FormatException)
                {
                    slot = new MemorySlot();
                }
                catch (OverflowException)
                {
                    slot = new MemorySlot();
                }
                this.Slot[i] = slot;
                this.savedText[i] = ToText(slot);
            }
        }

        public void SaveSlots()
        {
            for (int i = 0; i < SlotCount; i++)
            {
                string text = ToText(this.Slot[i]);
                if (text != this.savedText[i])
                {
                    Utils.SaveSetting(Key(i), text);
                    this.savedText[i] = text;
                }
            }
        }

        private static string ToText(MemorySlot slot)
        {
            return string.Join(",", new[]
            {
                slot.IsEmpty ? "1" : "0",
                ((int)slot.Detector).ToString(CultureInfo.InvariantCulture),
                slot.FilterBandwidth.ToString(CultureInfo.InvariantCulture),
                slot.Frequency.ToString(CultureInfo.InvariantCulture),
                slot.SquelchEnabled ? "1" : "0",
                slot.SquelchLevel.ToString(CultureInfo.InvariantCulture),
                slot.Shift.ToString(CultureInfo.InvariantCulture)
            });
        }

        private static string Key(int index)
        {
            return "accessibilityControl.memorySlot" + (index + 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
