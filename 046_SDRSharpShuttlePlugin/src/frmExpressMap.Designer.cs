namespace SDRSharp.ShuttlePlugin
{
    partial class frmExpressMap
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose ( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose ( );
            }
            base.Dispose ( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ( )
        {
            this.components = new System.ComponentModel.Container ( );
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager ( typeof ( frmExpressMap ) );
            this.shuttleMapCombo = new System.Windows.Forms.ComboBox ( );
            this.buttonMapCombo4 = new System.Windows.Forms.ComboBox ( );
            this.label12 = new System.Windows.Forms.Label ( );
            this.button2 = new System.Windows.Forms.Button ( );
            this.button1 = new System.Windows.Forms.Button ( );
            this.buttonMapCombo1 = new System.Windows.Forms.ComboBox ( );
            this.label16 = new System.Windows.Forms.Label ( );
            this.label10 = new System.Windows.Forms.Label ( );
            this.label9 = new System.Windows.Forms.Label ( );
            this.jogMapCombo = new System.Windows.Forms.ComboBox ( );
            this.label8 = new System.Windows.Forms.Label ( );
            this.buttonMapCombo0 = new System.Windows.Forms.ComboBox ( );
            this.label2 = new System.Windows.Forms.Label ( );
            this.buttonMapCombo3 = new System.Windows.Forms.ComboBox ( );
            this.buttonMapCombo2 = new System.Windows.Forms.ComboBox ( );
            this.label1 = new System.Windows.Forms.Label ( );
            this.pictureBox1 = new System.Windows.Forms.PictureBox ( );
            this.toolTip1 = new System.Windows.Forms.ToolTip ( this.components );
            ( ( System.ComponentModel.ISupportInitialize ) ( this.pictureBox1 ) ).BeginInit ( );
            this.SuspendLayout ( );
            // 
            // shuttleMapCombo
            // 
            this.shuttleMapCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.shuttleMapCombo.FormattingEnabled = true;
            this.shuttleMapCombo.Items.AddRange ( new object[] {
            "无动作",
            "反差",
            "滤波器带宽",
            "频率",
            "补偿",
            "量程",
            "静噪",
            "音量",
            "缩放"} );
            this.shuttleMapCombo.Location = new System.Drawing.Point ( 593, 251 );
            this.shuttleMapCombo.Name = "shuttleMapCombo";
            this.shuttleMapCombo.Size = new System.Drawing.Size ( 144, 21 );
            this.shuttleMapCombo.TabIndex = 87;
            this.toolTip1.SetToolTip ( this.shuttleMapCombo, "单击以选择飞梭映射..." );
            this.shuttleMapCombo.SelectedIndexChanged += new System.EventHandler ( this.shuttleMapCombo_SelectedIndexChanged );
            // 
            // buttonMapCombo4
            // 
            this.buttonMapCombo4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo4.FormattingEnabled = true;
            this.buttonMapCombo4.Items.AddRange ( new object[] {
            "无动作",
            "电台 关/开",
            "切换对齐网格",
            "切换FM立体声",
            "切换交换IQ ",
            "切换静音",
            "切换标记峰值",
            "切换时间标记",
            "切换静噪",
            "切换AGC",
            "NFM检波器",
            "AM检波器",
            "LSB检波器",
            "USB检波器",
            "WFM检波器",
            "DSB检波器",
            "CW检波器",
            "RAW检波器",
            "FFT放大 ",
            "FFT缩小",
            "增加反差",
            "减少反差",
            "增加量程",
            "减少量程",
            "增加补偿",
            "减少补偿",
            "增加静噪",
            "减少静噪",
            "增加滤波器带宽",
            "减少滤波器带宽",
            "增加音量",
            "减少音量",
            "增加频率步进",
            "减少频率步进",
            "增加滤波器步进",
            "减少滤波器步进",
            "飞梭功能上",
            "飞梭功能下",
            "缓动盘功能上",
            "缓动盘功能下",
            "Air波段",
            "FM波段",
            "AM波段",
            "160米波段",
            "80米波段",
            "40米波段",
            "20米波段",
            "10米波段",
            "2米波段",
            "70厘米波段"} );
            this.buttonMapCombo4.Location = new System.Drawing.Point ( 594, 165 );
            this.buttonMapCombo4.Name = "buttonMapCombo4";
            this.buttonMapCombo4.Size = new System.Drawing.Size ( 144, 21 );
            this.buttonMapCombo4.TabIndex = 86;
            this.toolTip1.SetToolTip ( this.buttonMapCombo4, "单击以选择按钮映射..." );
            this.buttonMapCombo4.SelectedIndexChanged += new System.EventHandler ( this.buttonMapCombo4_SelectedIndexChanged );
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point ( 541, 169 );
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size ( 47, 13 );
            this.label12.TabIndex = 85;
            this.label12.Text = "按钮 4";
            // 
            // button2
            // 
            this.button2.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.button2.Location = new System.Drawing.Point ( 663, 323 );
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size ( 75, 26 );
            this.button2.TabIndex = 84;
            this.button2.Text = "关闭";
            this.toolTip1.SetToolTip ( this.button2, "关闭" );
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler ( this.button2_Click );
            // 
            // button1
            // 
            this.button1.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.button1.Location = new System.Drawing.Point ( 582, 323 );
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size ( 75, 26 );
            this.button1.TabIndex = 83;
            this.button1.Text = "重置";
            this.toolTip1.SetToolTip ( this.button1, "重置全部按钮映射到默认" );
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler ( this.button1_Click );
            // 
            // buttonMapCombo1
            // 
            this.buttonMapCombo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo1.FormattingEnabled = true;
            this.buttonMapCombo1.Items.AddRange ( new object[] {
            "无动作",
            "电台 关/开",
            "切换对齐网格",
            "切换FM立体声",
            "切换交换IQ",
            "切换静音",
            "切换标记峰值",
            "切换时间标记",
            "切换静噪",
            "切换AGC",
            "NFM检波器",
            "AM检波器",
            "LSB检波器",
            "USB检波器",
            "WFM检波器",
            "DSB检波器",
            "CW检波器",
            "RAW检波器",
            "FFT放大",
            "FFT缩小",
            "增加反差",
            "减少反差",
            "增加量程",
            "减少量程",
            "增加补偿",
            "减少补偿",
            "增加静噪",
            "减少静噪",
            "增加滤波器带宽",
            "减少滤波器带宽",
            "增加音量",
            "减少音量",
            "增加频率步进",
            "减少频率步进",
            "增加滤波器步进",
            "减少滤波器步进",
            "飞梭功能上",
            "飞梭功能下",
            "缓动盘功能上",
            "缓动盘功能下",
            "Air波段",
            "FM波段",
            "AM波段",
            "160米波段",
            "80米波段",
            "40米波段",
            "20米波段",
            "10米波段",
            "2米波段",
            "70厘米波段"} );
            this.buttonMapCombo1.Location = new System.Drawing.Point ( 10, 99 );
            this.buttonMapCombo1.Name = "buttonMapCombo1";
            this.buttonMapCombo1.Size = new System.Drawing.Size ( 144, 21 );
            this.buttonMapCombo1.TabIndex = 82;
            this.toolTip1.SetToolTip ( this.buttonMapCombo1, "单击以选择按钮映射..." );
            this.buttonMapCombo1.SelectedIndexChanged += new System.EventHandler ( this.buttonMapCombo1_SelectedIndexChanged );
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point ( 541, 259 );
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size ( 40, 13 );
            this.label16.TabIndex = 81;
            this.label16.Text = "飞梭";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point ( 160, 170 );
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size ( 47, 13 );
            this.label10.TabIndex = 80;
            this.label10.Text = "按钮 0";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point ( 160, 103 );
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size ( 47, 13 );
            this.label9.TabIndex = 79;
            this.label9.Text = "按钮 1";
            // 
            // jogMapCombo
            // 
            this.jogMapCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.jogMapCombo.FormattingEnabled = true;
            this.jogMapCombo.Items.AddRange ( new object[] {
            "无动作",
            "反差",
            "滤波器带宽",
            "频率",
            "补偿",
            "量程",
            "静噪",
            "音量",
            "缩放"} );
            this.jogMapCombo.Location = new System.Drawing.Point ( 10, 254 );
            this.jogMapCombo.Name = "jogMapCombo";
            this.jogMapCombo.Size = new System.Drawing.Size ( 144, 21 );
            this.jogMapCombo.TabIndex = 78;
            this.toolTip1.SetToolTip ( this.jogMapCombo, "单击以选择缓动盘映射..." );
            this.jogMapCombo.SelectedIndexChanged += new System.EventHandler ( this.jogMapCombo_SelectedIndexChanged );
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point ( 160, 259 );
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size ( 58, 13 );
            this.label8.TabIndex = 77;
            this.label8.Text = "缓动盘";
            // 
            // buttonMapCombo0
            // 
            this.buttonMapCombo0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo0.FormattingEnabled = true;
            this.buttonMapCombo0.Items.AddRange ( new object[] {
            "无动作",
            "电台 关/开",
            "切换对齐网格",
            "切换FM立体声",
            "切换交换IQ",
            "切换静音",
            "切换标记峰值",
            "切换时间标记",
            "切换静噪",
            "切换AGC",
            "NFM检波器",
            "AM检波器",
            "LSB检波器",
            "USB检波器",
            "WFM检波器",
            "DSB检波器",
            "CW检波器",
            "RAW检波器",
            "FFT放大",
            "FFT缩小",
            "增加反差",
            "减少反差",
            "增加量程",
            "减少量程",
            "增加补偿",
            "减少补偿",
            "增加静噪",
            "减少静噪",
            "增加滤波器带宽",
            "减少滤波器带宽",
            "增加音量",
            "减少音量",
            "增加频率步进",
            "减少频率步进",
            "增加滤波器步进",
            "减少滤波器步进",
            "飞梭功能上",
            "飞梭功能下",
            "缓动盘功能上",
            "缓动盘功能下",
            "Air波段",
            "FM波段",
            "AM波段",
            "160米波段",
            "80米波段",
            "40米波段",
            "20米波段",
            "10米波段",
            "2米波段",
            "70厘米波段"} );
            this.buttonMapCombo0.Location = new System.Drawing.Point ( 10, 165 );
            this.buttonMapCombo0.Name = "buttonMapCombo0";
            this.buttonMapCombo0.Size = new System.Drawing.Size ( 144, 21 );
            this.buttonMapCombo0.TabIndex = 76;
            this.toolTip1.SetToolTip ( this.buttonMapCombo0, "单击以选择按钮映射..." );
            this.buttonMapCombo0.SelectedIndexChanged += new System.EventHandler ( this.buttonMapCombo0_SelectedIndexChanged );
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point ( 541, 104 );
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size ( 47, 13 );
            this.label2.TabIndex = 75;
            this.label2.Text = "按钮 3";
            // 
            // buttonMapCombo3
            // 
            this.buttonMapCombo3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo3.FormattingEnabled = true;
            this.buttonMapCombo3.Items.AddRange ( new object[] {
            "无动作",
            "电台 关/开",
            "切换对齐网格",
            "切换FM立体声",
            "切换交换IQ",
            "切换静音",
            "切换标记峰值",
            "切换时间标记",
            "切换静噪",
            "切换AGC",
            "NFM检波器",
            "AM检波器",
            "LSB检波器",
            "USB检波器",
            "WFM检波器",
            "DSB检波器",
            "CW检波器",
            "RAW检波器",
            "FFT放大",
            "FFT缩小",
            "增加反差",
            "减少反差",
            "增加量程",
            "减少量程",
            "增加补偿",
            "减少补偿",
            "增加静噪",
            "减少静噪",
            "增加滤波器带宽",
            "减少滤波器带宽",
            "增加音量",
            "减少音量",
            "增加频率步进",
            "减少频率步进",
            "增加滤波器步进",
            "减少滤波器步进",
            "飞梭功能上",
            "飞梭功能下",
            "缓动盘功能上",
            "缓动盘功能下",
            "Air波段",
            "FM波段",
            "AM波段",
            "160米波段",
            "80米波段",
            "40米波段",
            "20米波段",
            "10米波段",
            "2米波段",
            "70厘米波段"} );
            this.buttonMapCombo3.Location = new System.Drawing.Point ( 594, 99 );
            this.buttonMapCombo3.Name = "buttonMapCombo3";
            this.buttonMapCombo3.Size = new System.Drawing.Size ( 144, 21 );
            this.buttonMapCombo3.TabIndex = 74;
            this.toolTip1.SetToolTip ( this.buttonMapCombo3, "单击以选择按钮映射..." );
            this.buttonMapCombo3.SelectedIndexChanged += new System.EventHandler ( this.buttonMapCombo3_SelectedIndexChanged );
            // 
            // buttonMapCombo2
            // 
            this.buttonMapCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonMapCombo2.FormattingEnabled = true;
            this.buttonMapCombo2.Items.AddRange ( new object[] {
            "无动作",
            "电台 关/开",
            "切换对齐网格",
            "切换FM立体声",
            "切换交换IQ",
            "切换静音",
            "切换标记峰值",
            "切换时间标记",
            "切换静噪",
            "切换AGC",
            "NFM检波器",
            "AM检波器",
            "LSB检波器",
            "USB检波器",
            "WFM检波器",
            "DSB检波器",
            "CW检波器",
            "RAW检波器",
            "FFT放大",
            "FFT缩小",
            "增加反差",
            "减少反差",
            "增加量程",
            "减少量程",
            "增加补偿",
            "减少补偿",
            "增加静噪",
            "减少静噪",
            "增加滤波器带宽",
            "减少滤波器带宽",
            "增加音量",
            "减少音量",
            "增加频率步进",
            "减少频率步进",
            "增加滤波器步进",
            "减少滤波器步进",
            "飞梭功能上",
            "飞梭功能下",
            "缓动盘功能上",
            "缓动盘功能下",
            "Air波段",
            "FM波段",
            "AM波段",
            "160米波段",
            "80米波段",
            "40米波段",
            "20米波段",
            "10米波段",
            "2米波段",
            "70厘米波段"} );
            this.buttonMapCombo2.Location = new System.Drawing.Point ( 315, 9 );
            this.buttonMapCombo2.Name = "buttonMapCombo2";
            this.buttonMapCombo2.Size = new System.Drawing.Size ( 144, 21 );
            this.buttonMapCombo2.TabIndex = 73;
            this.toolTip1.SetToolTip ( this.buttonMapCombo2, "单击以选择按钮映射..." );
            this.buttonMapCombo2.SelectedIndexChanged += new System.EventHandler ( this.buttonMapCombo2_SelectedIndexChanged );
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point ( 262, 13 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size ( 47, 13 );
            this.label1.TabIndex = 72;
            this.label1.Text = "按钮 2";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ( ( System.Drawing.Image ) ( resources.GetObject ( "pictureBox1.Image" ) ) );
            this.pictureBox1.Location = new System.Drawing.Point ( 149, 9 );
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size ( 462, 320 );
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 71;
            this.pictureBox1.TabStop = false;
            // 
            // frmExpressMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF ( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size ( 749, 355 );
            this.Controls.Add ( this.shuttleMapCombo );
            this.Controls.Add ( this.buttonMapCombo4 );
            this.Controls.Add ( this.label12 );
            this.Controls.Add ( this.button2 );
            this.Controls.Add ( this.button1 );
            this.Controls.Add ( this.buttonMapCombo1 );
            this.Controls.Add ( this.label16 );
            this.Controls.Add ( this.label10 );
            this.Controls.Add ( this.label9 );
            this.Controls.Add ( this.jogMapCombo );
            this.Controls.Add ( this.label8 );
            this.Controls.Add ( this.buttonMapCombo0 );
            this.Controls.Add ( this.label2 );
            this.Controls.Add ( this.buttonMapCombo3 );
            this.Controls.Add ( this.buttonMapCombo2 );
            this.Controls.Add ( this.label1 );
            this.Controls.Add ( this.pictureBox1 );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExpressMap";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmExpressMap";
            ( ( System.ComponentModel.ISupportInitialize ) ( this.pictureBox1 ) ).EndInit ( );
            this.ResumeLayout ( false );
            this.PerformLayout ( );

        }

        #endregion

        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ComboBox buttonMapCombo1;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox jogMapCombo;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox buttonMapCombo0;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox buttonMapCombo3;
        private System.Windows.Forms.ComboBox buttonMapCombo2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ComboBox shuttleMapCombo;
        private System.Windows.Forms.ComboBox buttonMapCombo4;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
