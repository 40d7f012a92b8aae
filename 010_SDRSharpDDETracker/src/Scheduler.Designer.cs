namespace SDRSharp.DDETracker
{
    partial class Scheduler
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.availableListBox = new System.Windows.Forms.ListBox();
            this.onCommandsTextBox = new System.Windows.Forms.TextBox();
            this.offCommandsTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.satelliteListBox = new System.Windows.Forms.ListBox();
            this.addSatelliteButton = new System.Windows.Forms.Button();
            this.newSatNameTextBox = new System.Windows.Forms.TextBox();
            this.satOffCommandAddButton = new System.Windows.Forms.Button();
            this.satOnCommandAddButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.displayTimer = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // availableListBox
            // 
            this.availableListBox.FormattingEnabled = true;
            this.availableListBox.Location = new System.Drawing.Point(532, 25);
            this.availableListBox.Name = "availableListBox";
            this.availableListBox.Size = new System.Drawing.Size(178, 303);
            this.availableListBox.TabIndex = 0;
            // 
            // onCommandsTextBox
            // 
            this.onCommandsTextBox.Location = new System.Drawing.Point(165, 26);
            this.onCommandsTextBox.Multiline = true;
            this.onCommandsTextBox.Name = "onCommandsTextBox";
            this.onCommandsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.onCommandsTextBox.Size = new System.Drawing.Size(323, 142);
            this.onCommandsTextBox.TabIndex = 1;
            this.onCommandsTextBox.WordWrap = false;
            // 
            // offCommandsTextBox
            // 
            this.offCommandsTextBox.HideSelection = false;
            this.offCommandsTextBox.Location = new System.Drawing.Point(165, 188);
            this.offCommandsTextBox.Multiline = true;
            this.offCommandsTextBox.Name = "offCommandsTextBox";
            this.offCommandsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.offCommandsTextBox.Size = new System.Drawing.Size(323, 141);
            this.offCommandsTextBox.TabIndex = 2;
            this.offCommandsTextBox.WordWrap = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Satellite name";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 124);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Satellite";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(162, 171);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Sat came out";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(162, 7);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(52, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Sat came";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(529, 7);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(104, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Available commands";
            // 
            // satelliteListBox
            // 
            this.satelliteListBox.FormattingEnabled = true;
            this.satelliteListBox.Location = new System.Drawing.Point(15, 140);
            this.satelliteListBox.Name = "satelliteListBox";
            this.satelliteListBox.Size = new System.Drawing.Size(135, 186);
            this.satelliteListBox.TabIndex = 11;
            this.satelliteListBox.SelectedIndexChanged += new System.EventHandler(this.satelliteListBox_SelectedIndexChanged);
            // 
            // addSatelliteButton
            // 
            this.addSatelliteButton.Location = new System.Drawing.Point(15, 52);
            this.addSatelliteButton.Name = "addSatelliteButton";
            this.addSatelliteButton.Size = new System.Drawing.Size(135, 23);
            this.addSatelliteButton.TabIndex = 12;
            this.addSatelliteButton.Text = "Add new satellite";
            this.addSatelliteButton.UseVisualStyleBackColor = true;
            this.addSatelliteButton.Click += new System.EventHandler(this.addSatelliteButton_Click);
            // 
            // newSatNameTextBox
            // 
            this.newSatNameTextBox.Location = new System.Drawing.Point(15, 26);
            this.newSatNameTextBox.Name = "newSatNameTextBox";
            this.newSatNameTextBox.Size = new System.Drawing.Size(135, 20);
            this.newSatNameTextBox.TabIndex = 13;
            // 
            // satOffCommandAddButton
            // 
            this.satOffCommandAddButton.Location = new System.Drawing.Point(494, 242);
            this.satOffCommandAddButton.Name = "satOffCommandAddButton";
            this.satOffCommandAddButton.Size = new System.Drawing.Size(32, 23);
            this.satOffCommandAddButton.TabIndex = 14;
            this.satOffCommandAddButton.Text = "<<";
            this.satOffCommandAddButton.UseVisualStyleBackColor = true;
            this.satOffCommandAddButton.Click += new System.EventHandler(this.satOffCommandAddButton_Click);
            // 
            // satOnCommandAddButton
            // 
            this.satOnCommandAddButton.Location = new System.Drawing.Point(494, 81);
            this.satOnCommandAddButton.Name = "satOnCommandAddButton";
            this.satOnCommandAddButton.Size = new System.Drawing.Size(32, 23);
            this.satOnCommandAddButton.TabIndex = 15;
            this.satOnCommandAddButton.Text = "<<";
            this.satOnCommandAddButton.UseVisualStyleBackColor = true;
            this.satOnCommandAddButton.Click += new System.EventHandler(this.satOnCommandAddButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Location = new System.Drawing.Point(15, 81);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(135, 23);
            this.deleteButton.TabIndex = 16;
            this.deleteButton.Text = "Delete selected satellite";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // displayTimer
            // 
            this.displayTimer.Tick += new System.EventHandler(this.displayTimer_Tick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(231, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(263, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "Command example: radio_frequency_Hz<137100000>";
            // 
            // Scheduler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(722, 340);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.satOnCommandAddButton);
            this.Controls.Add(this.satOffCommandAddButton);
            this.Controls.Add(this.newSatNameTextBox);
            this.Controls.Add(this.addSatelliteButton);
            this.Controls.Add(this.satelliteListBox);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.offCommandsTextBox);
            this.Controls.Add(this.onCommandsTextBox);
            this.Controls.Add(this.availableListBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Scheduler";
            this.ShowIcon = false;
            this.Text = "Scheduler";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox availableListBox;
        private System.Windows.Forms.TextBox onCommandsTextBox;
        private System.Windows.Forms.TextBox offCommandsTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ListBox satelliteListBox;
        private System.Windows.Forms.Button addSatelliteButton;
        private System.Windows.Forms.TextBox newSatNameTextBox;
        private System.Windows.Forms.Button satOffCommandAddButton;
        private System.Windows.Forms.Button satOnCommandAddButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Timer displayTimer;
        private System.Windows.Forms.Label label2;
    }
}
