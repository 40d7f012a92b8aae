using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.PanView;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    partial class FloatingToolbar
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button button1;
        private Panel panel1;
        private ToolTip toolTip1;
        private ContextButton contextButton1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //Remove mouse related goodies
            this.MouseDown -= this.FloatingToolbar_MouseDown;   
            this.MouseUp -= this.FloatingToolbar_MouseUp;
            this.MouseMove -= this.FloatingToolbar_MouseMove;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextButton1 = new SDRSharp.AccessibilityPlugin.ContextButton();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(19, 11);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(45, 26);
            this.button1.TabIndex = 0;
            this.button1.Text = "Play";
            this.toolTip1.SetToolTip(this.button1, "Start Radio");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(73, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(617, 48);
            this.panel1.TabIndex = 2;
            // 
            // contextButton1
            // 
            this.contextButton1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.contextButton1.CurrentButtonsSet = SDRSharp.AccessibilityPlugin.ButtonSet.DetectorButtons;
            this.contextButton1.Location = new System.Drawing.Point(696, 2);
            this.contextButton1.Name = "contextButton1";
            this.contextButton1.Size = new System.Drawing.Size(15, 16);
            this.contextButton1.TabIndex = 4;
            this.toolTip1.SetToolTip(this.contextButton1, "Select toolbar buttons...");
            // 
            // FloatingToolbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(713, 47);
            this.ControlBox = false;
            this.Controls.Add(this.contextButton1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FloatingToolbar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SDR# Toolbar Buttons";
            this.Load += new System.EventHandler(this.FloatingToolbar_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
