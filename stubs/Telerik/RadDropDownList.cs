// Stand-in for Telerik.WinControls.UI.RadDropDownList and RadListDataItem (Telerik UI for
// WinForms, which no registry serves): a Windows Forms combo box whose items are strings or
// data items shown by their Text.
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum RadDropDownStyle
    {
        DropDown,
        DropDownList
    }
}

namespace Telerik.WinControls.UI
{
    public class RadListDataItem
    {
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class RadDropDownList : ComboBox, ISupportInitialize
    {
        public new RadDropDownStyle DropDownStyle
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? RadDropDownStyle.DropDownList : RadDropDownStyle.DropDown;
            set => base.DropDownStyle = value == RadDropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }

        /// <summary>
        /// Kept only: the list opens without animation.
        /// </summary>
        public bool DropDownAnimationEnabled { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
