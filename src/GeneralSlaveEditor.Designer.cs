namespace MelnoRio.Powerlink
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using MelnoRio.Powerlink.ControlsAndDialogs;

    public partial class GeneralSlaveEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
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
            this.NodeGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.NodeTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.AdditionalGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.OptionalSlaveCheckBox = new System.Windows.Forms.CheckBox();
            this.PollResponseGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.TimeoutNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.LogoPictureBox = new System.Windows.Forms.PictureBox();
            this.ResetInOperationalCheckBox = new System.Windows.Forms.CheckBox();
            this.OptionsGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.AutostartNodeCheckBox = new System.Windows.Forms.CheckBox();
            this.DiagnosticsGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.NmtStateTextBox = new System.Windows.Forms.TextBox();
            this.NodeIdNumericUpDown = new MelnoRio.Powerlink.ControlsAndDialogs.DeterministicNumericUpDown();
            this.NodeGroupBox.SuspendLayout();
            this.AdditionalGroupBox.SuspendLayout();
            this.PollResponseGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TimeoutNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).BeginInit();
            this.OptionsGroupBox.SuspendLayout();
            this.DiagnosticsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NodeIdNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // NodeGroupBox
            // 
            this.NodeGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.NodeGroupBox.Controls.Add(this.NodeTypeComboBox);
            this.NodeGroupBox.Controls.Add(this.label8);
            this.NodeGroupBox.Controls.Add(this.label1);
            this.NodeGroupBox.Controls.Add(this.NodeIdNumericUpDown);
            this.NodeGroupBox.ExpandedHeight = 107;
            this.NodeGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.NodeGroupBox.HeaderTooltip = null;
            this.NodeGroupBox.Location = new System.Drawing.Point(3, 3);
            this.NodeGroupBox.Name = "NodeGroupBox";
            this.NodeGroupBox.Size = new System.Drawing.Size(225, 107);
            this.NodeGroupBox.TabIndex = 3;
            this.NodeGroupBox.Text = "Node";
            // 
            // NodeTypeComboBox
            // 
            this.NodeTypeComboBox.FormattingEnabled = true;
            this.NodeTypeComboBox.Items.AddRange(new object[] {
            "Normal",
            "Chained",
            "Async-only"});
            this.NodeTypeComboBox.Location = new System.Drawing.Point(71, 48);
            this.NodeTypeComboBox.Name = "NodeTypeComboBox";
            this.NodeTypeComboBox.Size = new System.Drawing.Size(121, 21);
            this.NodeTypeComboBox.TabIndex = 5;
            this.NodeTypeComboBox.Text = "Normal";
            this.NodeTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.NodeTypeComboBoxSelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 51);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(59, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Node Type";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Node Id";
            // 
            // AdditionalGroupBox
            // 
            this.AdditionalGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.AdditionalGroupBox.Controls.Add(this.OptionalSlaveCheckBox);
            this.AdditionalGroupBox.ExpandedHeight = 107;
            this.AdditionalGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AdditionalGroupBox.HeaderTooltip = null;
            this.AdditionalGroupBox.Location = new System.Drawing.Point(234, 3);
            this.AdditionalGroupBox.Name = "AdditionalGroupBox";
            this.AdditionalGroupBox.Size = new System.Drawing.Size(250, 107);
            this.AdditionalGroupBox.TabIndex = 4;
            this.AdditionalGroupBox.Text = "Additional";
            // 
            // OptionalSlaveCheckBox
            // 
            this.OptionalSlaveCheckBox.AutoSize = true;
            this.OptionalSlaveCheckBox.Location = new System.Drawing.Point(3, 22);
            this.OptionalSlaveCheckBox.Name = "OptionalSlaveCheckBox";
            this.OptionalSlaveCheckBox.Size = new System.Drawing.Size(66, 17);
            this.OptionalSlaveCheckBox.TabIndex = 1;
            this.OptionalSlaveCheckBox.Text = "Optional";
            this.OptionalSlaveCheckBox.UseVisualStyleBackColor = true;
            this.OptionalSlaveCheckBox.CheckedChanged += new System.EventHandler(this.OptionalSlaveCheckBoxCheckedChanged);
            // 
            // PollResponseGroupBox
            // 
            this.PollResponseGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.PollResponseGroupBox.Collapsible = true;
            this.PollResponseGroupBox.Controls.Add(this.TimeoutNumericUpDown);
            this.PollResponseGroupBox.Controls.Add(this.label12);
            this.PollResponseGroupBox.Controls.Add(this.label11);
            this.PollResponseGroupBox.ExpandedHeight = 52;
            this.PollResponseGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PollResponseGroupBox.HeaderTooltip = null;
            this.PollResponseGroupBox.Location = new System.Drawing.Point(3, 116);
            this.PollResponseGroupBox.Name = "PollResponseGroupBox";
            this.PollResponseGroupBox.Size = new System.Drawing.Size(335, 52);
            this.PollResponseGroupBox.TabIndex = 5;
            this.PollResponseGroupBox.Text = "Poll Response";
            // 
            // TimeoutNumericUpDown
            // 
            this.TimeoutNumericUpDown.Location = new System.Drawing.Point(80, 20);
            this.TimeoutNumericUpDown.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.TimeoutNumericUpDown.Name = "TimeoutNumericUpDown";
            this.TimeoutNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.TimeoutNumericUpDown.TabIndex = 1;
            this.TimeoutNumericUpDown.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.TimeoutNumericUpDown.ValueChanged += new System.EventHandler(this.TimeoutNumericUpDownValueChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(207, 22);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(18, 13);
            this.label12.TabIndex = 4;
            this.label12.Text = "µs";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 22);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(45, 13);
            this.label11.TabIndex = 4;
            this.label11.Text = "Timeout";
            // 
            // LogoPictureBox
            // 
            this.LogoPictureBox.Image = global::MelnoRio.Powerlink.Properties.Resources.ethernet_powerlink_header;
            this.LogoPictureBox.Location = new System.Drawing.Point(490, 24);
            this.LogoPictureBox.Name = "LogoPictureBox";
            this.LogoPictureBox.Size = new System.Drawing.Size(242, 70);
            this.LogoPictureBox.TabIndex = 10;
            this.LogoPictureBox.TabStop = false;
            // 
            // ResetInOperationalCheckBox
            // 
            this.ResetInOperationalCheckBox.AutoSize = true;
            this.ResetInOperationalCheckBox.Location = new System.Drawing.Point(14, 21);
            this.ResetInOperationalCheckBox.Name = "ResetInOperationalCheckBox";
            this.ResetInOperationalCheckBox.Size = new System.Drawing.Size(126, 17);
            this.ResetInOperationalCheckBox.TabIndex = 12;
            this.ResetInOperationalCheckBox.Text = "Reset In Operational";
            this.ResetInOperationalCheckBox.UseVisualStyleBackColor = true;
            this.ResetInOperationalCheckBox.CheckedChanged += new System.EventHandler(this.ResetInOperationalCheckBoxCheckedChanged);
            // 
            // OptionsGroupBox
            // 
            this.OptionsGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.OptionsGroupBox.Collapsible = true;
            this.OptionsGroupBox.Controls.Add(this.AutostartNodeCheckBox);
            this.OptionsGroupBox.Controls.Add(this.ResetInOperationalCheckBox);
            this.OptionsGroupBox.ExpandedHeight = 73;
            this.OptionsGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OptionsGroupBox.HeaderTooltip = null;
            this.OptionsGroupBox.Location = new System.Drawing.Point(344, 116);
            this.OptionsGroupBox.Name = "OptionsGroupBox";
            this.OptionsGroupBox.Size = new System.Drawing.Size(388, 73);
            this.OptionsGroupBox.TabIndex = 13;
            this.OptionsGroupBox.Text = "Options";
            // 
            // AutostartNodeCheckBox
            // 
            this.AutostartNodeCheckBox.AutoSize = true;
            this.AutostartNodeCheckBox.Checked = true;
            this.AutostartNodeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AutostartNodeCheckBox.Location = new System.Drawing.Point(14, 44);
            this.AutostartNodeCheckBox.Name = "AutostartNodeCheckBox";
            this.AutostartNodeCheckBox.Size = new System.Drawing.Size(110, 17);
            this.AutostartNodeCheckBox.TabIndex = 13;
            this.AutostartNodeCheckBox.Text = "Autostart Node";
            this.AutostartNodeCheckBox.UseVisualStyleBackColor = true;
            this.AutostartNodeCheckBox.CheckedChanged += new System.EventHandler(this.AutostartNodeCheckBoxCheckedChanged);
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
            this.DiagnosticsGroupBox.Location = new System.Drawing.Point(12, 195);
            this.DiagnosticsGroupBox.Name = "DiagnosticsGroupBox";
            this.DiagnosticsGroupBox.Size = new System.Drawing.Size(720, 62);
            this.DiagnosticsGroupBox.TabIndex = 14;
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
            this.NmtStateTextBox.Size = new System.Drawing.Size(277, 21);
            this.NmtStateTextBox.TabIndex = 1;
            // 
            // NodeIdNumericUpDown
            // 
            this.NodeIdNumericUpDown.Location = new System.Drawing.Point(71, 21);
            this.NodeIdNumericUpDown.Maximum = new decimal(new int[] {
            240,
            0,
            0,
            0});
            this.NodeIdNumericUpDown.Name = "NodeIdNumericUpDown";
            this.NodeIdNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.NodeIdNumericUpDown.TabIndex = 4;
            this.NodeIdNumericUpDown.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.NodeIdNumericUpDown.ValueChanged += new System.EventHandler(this.NodeIdNumericUpDownValueChanged);
            // 
            // GeneralSlaveEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DiagnosticsGroupBox);
            this.Controls.Add(this.OptionsGroupBox);
            this.Controls.Add(this.LogoPictureBox);
            this.Controls.Add(this.PollResponseGroupBox);
            this.Controls.Add(this.AdditionalGroupBox);
            this.Controls.Add(this.NodeGroupBox);
            this.Name = "GeneralSlaveEditor";
            this.Size = new System.Drawing.Size(771, 575);
            this.NodeGroupBox.ResumeLayout(false);
            this.NodeGroupBox.PerformLayout();
            this.AdditionalGroupBox.ResumeLayout(false);
            this.AdditionalGroupBox.PerformLayout();
            this.PollResponseGroupBox.ResumeLayout(false);
            this.PollResponseGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TimeoutNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).EndInit();
            this.OptionsGroupBox.ResumeLayout(false);
            this.OptionsGroupBox.PerformLayout();
            this.DiagnosticsGroupBox.ResumeLayout(false);
            this.DiagnosticsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NodeIdNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox NodeGroupBox;
        private ComboBox NodeTypeComboBox;
        private Label label8;
        private Label label1;
        private DeterministicNumericUpDown NodeIdNumericUpDown;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox AdditionalGroupBox;
        private CheckBox OptionalSlaveCheckBox;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox PollResponseGroupBox;
        private NumericUpDown TimeoutNumericUpDown;
        private Label label11;
        private PictureBox LogoPictureBox;
        private Label label12;
        private CheckBox ResetInOperationalCheckBox;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox OptionsGroupBox;
        private CheckBox AutostartNodeCheckBox;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox DiagnosticsGroupBox;
        private Label label10;
        private TextBox NmtStateTextBox;
    }
}
