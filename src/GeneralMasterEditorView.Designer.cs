namespace MelnoRio.Powerlink
{
    partial class GeneralMasterEditorView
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.NetworkGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.DefaultGatewayIpAddress = new _3S.CoDeSys.Controls.Controls.IPAddressControl();
            this.LossOfSocToleranceNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.PreScalerNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.AsyncMtuNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.CycleTimeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.NicSettingsGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.NetworkNameTextBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.ManagingNodeGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.TransmitPresCheckBox = new System.Windows.Forms.CheckBox();
            this.SlotTimeoutNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.NodeIdNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.LogoPictureBox = new System.Windows.Forms.PictureBox();
            this.DiagnosticsGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.NmtStateTextBox = new System.Windows.Forms.TextBox();
            this.NetworkGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LossOfSocToleranceNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreScalerNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AsyncMtuNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CycleTimeNumericUpDown)).BeginInit();
            this.NicSettingsGroupBox.SuspendLayout();
            this.ManagingNodeGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SlotTimeoutNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NodeIdNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).BeginInit();
            this.DiagnosticsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // NetworkGroupBox
            // 
            this.NetworkGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.NetworkGroupBox.Collapsible = true;
            this.NetworkGroupBox.Controls.Add(this.DefaultGatewayIpAddress);
            this.NetworkGroupBox.Controls.Add(this.LossOfSocToleranceNumericUpDown);
            this.NetworkGroupBox.Controls.Add(this.PreScalerNumericUpDown);
            this.NetworkGroupBox.Controls.Add(this.AsyncMtuNumericUpDown);
            this.NetworkGroupBox.Controls.Add(this.CycleTimeNumericUpDown);
            this.NetworkGroupBox.Controls.Add(this.label1);
            this.NetworkGroupBox.Controls.Add(this.label12);
            this.NetworkGroupBox.Controls.Add(this.label3);
            this.NetworkGroupBox.Controls.Add(this.label4);
            this.NetworkGroupBox.Controls.Add(this.label15);
            this.NetworkGroupBox.Controls.Add(this.label13);
            this.NetworkGroupBox.Controls.Add(this.label11);
            this.NetworkGroupBox.Controls.Add(this.label9);
            this.NetworkGroupBox.ExpandedHeight = 166;
            this.NetworkGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NetworkGroupBox.HeaderTooltip = null;
            this.NetworkGroupBox.Location = new System.Drawing.Point(277, 149);
            this.NetworkGroupBox.Name = "NetworkGroupBox";
            this.NetworkGroupBox.Size = new System.Drawing.Size(374, 166);
            this.NetworkGroupBox.TabIndex = 8;
            this.NetworkGroupBox.Text = "Network";
            // 
            // DefaultGatewayIpAddress
            // 
            this.DefaultGatewayIpAddress.AddressBytes = new byte[] {
        ((byte)(192)),
        ((byte)(168)),
        ((byte)(100)),
        ((byte)(254))};
            this.DefaultGatewayIpAddress.BackColor = System.Drawing.SystemColors.Window;
            this.DefaultGatewayIpAddress.Location = new System.Drawing.Point(125, 129);
            this.DefaultGatewayIpAddress.MinimumSize = new System.Drawing.Size(139, 21);
            this.DefaultGatewayIpAddress.Name = "DefaultGatewayIpAddress";
            this.DefaultGatewayIpAddress.ReadOnly = false;
            this.DefaultGatewayIpAddress.Size = new System.Drawing.Size(139, 21);
            this.DefaultGatewayIpAddress.TabIndex = 10;
            this.DefaultGatewayIpAddress.FieldChangedEvent += new System.EventHandler<_3S.CoDeSys.Controls.Controls.FieldChangedEventArgs>(this.DefaultGatewayIpAddressFieldChangedEvent);
            // 
            // LossOfSocToleranceNumericUpDown
            // 
            this.LossOfSocToleranceNumericUpDown.Location = new System.Drawing.Point(125, 102);
            this.LossOfSocToleranceNumericUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.LossOfSocToleranceNumericUpDown.Name = "LossOfSocToleranceNumericUpDown";
            this.LossOfSocToleranceNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.LossOfSocToleranceNumericUpDown.TabIndex = 9;
            this.LossOfSocToleranceNumericUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.LossOfSocToleranceNumericUpDown.ValueChanged += new System.EventHandler(this.LossOfSocToleranceNumericUpDownValueChanged);
            // 
            // PreScalerNumericUpDown
            // 
            this.PreScalerNumericUpDown.Location = new System.Drawing.Point(125, 75);
            this.PreScalerNumericUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.PreScalerNumericUpDown.Name = "PreScalerNumericUpDown";
            this.PreScalerNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.PreScalerNumericUpDown.TabIndex = 9;
            this.PreScalerNumericUpDown.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.PreScalerNumericUpDown.ValueChanged += new System.EventHandler(this.PreScalerNumericUpDownValueChanged);
            // 
            // AsyncMtuNumericUpDown
            // 
            this.AsyncMtuNumericUpDown.Location = new System.Drawing.Point(125, 48);
            this.AsyncMtuNumericUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.AsyncMtuNumericUpDown.Name = "AsyncMtuNumericUpDown";
            this.AsyncMtuNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.AsyncMtuNumericUpDown.TabIndex = 9;
            this.AsyncMtuNumericUpDown.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.AsyncMtuNumericUpDown.ValueChanged += new System.EventHandler(this.AsyncMtuNumericUpDownValueChanged);
            // 
            // CycleTimeNumericUpDown
            // 
            this.CycleTimeNumericUpDown.Location = new System.Drawing.Point(125, 21);
            this.CycleTimeNumericUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.CycleTimeNumericUpDown.Name = "CycleTimeNumericUpDown";
            this.CycleTimeNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.CycleTimeNumericUpDown.TabIndex = 9;
            this.CycleTimeNumericUpDown.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.CycleTimeNumericUpDown.ValueChanged += new System.EventHandler(this.CycleTimeNumericUpDownValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 132);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Default Gateway";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(8, 104);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(111, 13);
            this.label12.TabIndex = 0;
            this.label12.Text = "Loss of Soc Tolerance";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Cycle Time";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(251, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(18, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "µs";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(251, 50);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(34, 13);
            this.label15.TabIndex = 1;
            this.label15.Text = "bytes";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(251, 104);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(18, 13);
            this.label13.TabIndex = 1;
            this.label13.Text = "µs";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 77);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(56, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Pre-Scaler";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 50);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(81, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Async MTU size";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(233, 48);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(18, 13);
            this.label14.TabIndex = 1;
            this.label14.Text = "ns";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 50);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(98, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Async Slot Timeout";
            // 
            // NicSettingsGroupBox
            // 
            this.NicSettingsGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.NicSettingsGroupBox.Controls.Add(this.NetworkNameTextBox);
            this.NicSettingsGroupBox.Controls.Add(this.label7);
            this.NicSettingsGroupBox.Controls.Add(this.BrowseButton);
            this.NicSettingsGroupBox.ExpandedHeight = 70;
            this.NicSettingsGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NicSettingsGroupBox.HeaderTooltip = null;
            this.NicSettingsGroupBox.Location = new System.Drawing.Point(3, 79);
            this.NicSettingsGroupBox.Name = "NicSettingsGroupBox";
            this.NicSettingsGroupBox.Size = new System.Drawing.Size(648, 70);
            this.NicSettingsGroupBox.TabIndex = 6;
            this.NicSettingsGroupBox.Text = "Powerlink NIC Settings";
            // 
            // NetworkNameTextBox
            // 
            this.NetworkNameTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.NetworkNameTextBox.Location = new System.Drawing.Point(102, 21);
            this.NetworkNameTextBox.Name = "NetworkNameTextBox";
            this.NetworkNameTextBox.ReadOnly = true;
            this.NetworkNameTextBox.Size = new System.Drawing.Size(246, 21);
            this.NetworkNameTextBox.TabIndex = 8;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 24);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Network Name";
            // 
            // BrowseButton
            // 
            this.BrowseButton.Location = new System.Drawing.Point(355, 19);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new System.Drawing.Size(75, 23);
            this.BrowseButton.TabIndex = 5;
            this.BrowseButton.Text = "Browse";
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButtonClick);
            // 
            // ManagingNodeGroupBox
            // 
            this.ManagingNodeGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.ManagingNodeGroupBox.Collapsible = true;
            this.ManagingNodeGroupBox.Controls.Add(this.TransmitPresCheckBox);
            this.ManagingNodeGroupBox.Controls.Add(this.SlotTimeoutNumericUpDown);
            this.ManagingNodeGroupBox.Controls.Add(this.NodeIdNumericUpDown);
            this.ManagingNodeGroupBox.Controls.Add(this.label14);
            this.ManagingNodeGroupBox.Controls.Add(this.label2);
            this.ManagingNodeGroupBox.Controls.Add(this.label8);
            this.ManagingNodeGroupBox.ExpandedHeight = 141;
            this.ManagingNodeGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ManagingNodeGroupBox.HeaderTooltip = null;
            this.ManagingNodeGroupBox.Location = new System.Drawing.Point(3, 149);
            this.ManagingNodeGroupBox.Name = "ManagingNodeGroupBox";
            this.ManagingNodeGroupBox.Size = new System.Drawing.Size(268, 141);
            this.ManagingNodeGroupBox.TabIndex = 7;
            this.ManagingNodeGroupBox.Text = "Managing Node";
            // 
            // TransmitPresCheckBox
            // 
            this.TransmitPresCheckBox.AutoSize = true;
            this.TransmitPresCheckBox.Enabled = false;
            this.TransmitPresCheckBox.Location = new System.Drawing.Point(9, 76);
            this.TransmitPresCheckBox.Name = "TransmitPresCheckBox";
            this.TransmitPresCheckBox.Size = new System.Drawing.Size(99, 17);
            this.TransmitPresCheckBox.TabIndex = 9;
            this.TransmitPresCheckBox.Text = "Transmits PRes";
            this.TransmitPresCheckBox.UseVisualStyleBackColor = true;
            this.TransmitPresCheckBox.CheckedChanged+= new System.EventHandler(this.TransmitPresCheckBoxCheckedChanged);
            //   
            // SlotTimeoutNumericUpDown
            // 
            this.SlotTimeoutNumericUpDown.Location = new System.Drawing.Point(110, 48);
            this.SlotTimeoutNumericUpDown.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.SlotTimeoutNumericUpDown.Name = "SlotTimeoutNumericUpDown";
            this.SlotTimeoutNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.SlotTimeoutNumericUpDown.TabIndex = 9;
            this.SlotTimeoutNumericUpDown.ValueChanged += new System.EventHandler(this.SlotTimeoutNumericUpDownValueChanged);
            // 
            // NodeIdNumericUpDown
            // 
            this.NodeIdNumericUpDown.Location = new System.Drawing.Point(110, 21);
            this.NodeIdNumericUpDown.Maximum = new decimal(new int[] {
            240,
            0,
            0,
            0});
            this.NodeIdNumericUpDown.Minimum = new decimal(new int[] {
            240,
            0,
            0,
            0});
            this.NodeIdNumericUpDown.Name = "NodeIdNumericUpDown";
            this.NodeIdNumericUpDown.ReadOnly = true;
            this.NodeIdNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.NodeIdNumericUpDown.TabIndex = 9;
            this.NodeIdNumericUpDown.Value = new decimal(new int[] {
            240,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Node ID:";
            // 
            // LogoPictureBox
            // 
            this.LogoPictureBox.Image = global::MelnoRio.Powerlink.Properties.Resources.ethernet_powerlink_header;
            this.LogoPictureBox.Location = new System.Drawing.Point(409, 3);
            this.LogoPictureBox.Name = "LogoPictureBox";
            this.LogoPictureBox.Size = new System.Drawing.Size(242, 70);
            this.LogoPictureBox.TabIndex = 9;
            this.LogoPictureBox.TabStop = false;
            // 
            // DiagnosticsGroupBox
            // 
            this.DiagnosticsGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.DiagnosticsGroupBox.Collapsible = true;
            this.DiagnosticsGroupBox.Controls.Add(this.label10);
            this.DiagnosticsGroupBox.Controls.Add(this.NmtStateTextBox);
            this.DiagnosticsGroupBox.ExpandedHeight = 62;
            this.DiagnosticsGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DiagnosticsGroupBox.HeaderTooltip = null;
            this.DiagnosticsGroupBox.Location = new System.Drawing.Point(3, 321);
            this.DiagnosticsGroupBox.Name = "DiagnosticsGroupBox";
            this.DiagnosticsGroupBox.Size = new System.Drawing.Size(648, 62);
            this.DiagnosticsGroupBox.TabIndex = 7;
            this.DiagnosticsGroupBox.Text = "Diagnostics";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 24);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(57, 13);
            this.label10.TabIndex = 3;
            this.label10.Text = "NMT State";
            // 
            // NmtStateTextBox
            // 
            this.NmtStateTextBox.Location = new System.Drawing.Point(110, 21);
            this.NmtStateTextBox.Name = "NmtStateTextBox";
            this.NmtStateTextBox.ReadOnly = true;
            this.NmtStateTextBox.Size = new System.Drawing.Size(283, 21);
            this.NmtStateTextBox.TabIndex = 1;
            // 
            // GeneralMasterEditorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LogoPictureBox);
            this.Controls.Add(this.NicSettingsGroupBox);
            this.Controls.Add(this.DiagnosticsGroupBox);
            this.Controls.Add(this.ManagingNodeGroupBox);
            this.Controls.Add(this.NetworkGroupBox);
            this.Name = "GeneralMasterEditorView";
            this.Size = new System.Drawing.Size(675, 521);
            this.Load += new System.EventHandler(this.GeneralMasterEditorViewLoad);
            this.NetworkGroupBox.ResumeLayout(false);
            this.NetworkGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LossOfSocToleranceNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreScalerNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AsyncMtuNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CycleTimeNumericUpDown)).EndInit();
            this.NicSettingsGroupBox.ResumeLayout(false);
            this.NicSettingsGroupBox.PerformLayout();
            this.ManagingNodeGroupBox.ResumeLayout(false);
            this.ManagingNodeGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SlotTimeoutNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NodeIdNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).EndInit();
            this.DiagnosticsGroupBox.ResumeLayout(false);
            this.DiagnosticsGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button BrowseButton;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox NicSettingsGroupBox;
        private System.Windows.Forms.TextBox NetworkNameTextBox;
        private System.Windows.Forms.Label label7;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox ManagingNodeGroupBox;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox NetworkGroupBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown NodeIdNumericUpDown;
        private System.Windows.Forms.CheckBox TransmitPresCheckBox;
        private System.Windows.Forms.NumericUpDown SlotTimeoutNumericUpDown;
        private System.Windows.Forms.NumericUpDown LossOfSocToleranceNumericUpDown;
        private System.Windows.Forms.NumericUpDown PreScalerNumericUpDown;
        private System.Windows.Forms.NumericUpDown AsyncMtuNumericUpDown;
        private System.Windows.Forms.NumericUpDown CycleTimeNumericUpDown;
        private System.Windows.Forms.PictureBox LogoPictureBox;
        private System.Windows.Forms.Label label1;
        private _3S.CoDeSys.Controls.Controls.IPAddressControl DefaultGatewayIpAddress;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox DiagnosticsGroupBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox NmtStateTextBox;

    }
}
