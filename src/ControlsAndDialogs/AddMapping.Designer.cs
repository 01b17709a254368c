namespace MelnoRio.Powerlink.ControlsAndDialogs
{
    public partial class AddMapping
    {
        private System.ComponentModel.IContainer components;
        private _3S.CoDeSys.Controls.Controls.TreeTableView ObjectModelTreeTableView;
        private System.Windows.Forms.TextBox NameTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private PrefixedNumericUpDown BitLengthNumericUpDown;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button OkayButton;
        private System.Windows.Forms.Button CancelFormButton;
        private PrefixedNumericUpDown IndexNumericUpDown;
        private PrefixedNumericUpDown SubIndexNumericUpDown;
        private System.Windows.Forms.TextBox ValueTextBox;
        private System.Windows.Forms.Label ValueLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ObjectModelTreeTableView = new _3S.CoDeSys.Controls.Controls.TreeTableView();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.OkayButton = new System.Windows.Forms.Button();
            this.CancelFormButton = new System.Windows.Forms.Button();
            this.ValueTextBox = new System.Windows.Forms.TextBox();
            this.ValueLabel = new System.Windows.Forms.Label();
            this.SubIndexNumericUpDown = new PrefixedNumericUpDown();
            this.IndexNumericUpDown = new PrefixedNumericUpDown();
            this.BitLengthNumericUpDown = new PrefixedNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.SubIndexNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IndexNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BitLengthNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // ObjectModelTreeTableView
            // 
            this.ObjectModelTreeTableView.AllowColumnReorder = false;
            this.ObjectModelTreeTableView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ObjectModelTreeTableView.AutoRestoreSelection = false;
            this.ObjectModelTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this.ObjectModelTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ObjectModelTreeTableView.DoNotShrinkColumnsAutomatically = true;
            this.ObjectModelTreeTableView.ForceFocusOnClick = false;
            this.ObjectModelTreeTableView.GridLines = false;
            this.ObjectModelTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ObjectModelTreeTableView.ImmediateEdit = false;
            this.ObjectModelTreeTableView.Indent = 20;
            this.ObjectModelTreeTableView.KeepColumnWidthsAdjusted = true;
            this.ObjectModelTreeTableView.Location = new System.Drawing.Point(12, 12);
            this.ObjectModelTreeTableView.Model = null;
            this.ObjectModelTreeTableView.MultiSelect = true;
            this.ObjectModelTreeTableView.Name = "ObjectModelTreeTableView";
            this.ObjectModelTreeTableView.NoSearchStrings = false;
            this.ObjectModelTreeTableView.OnlyWhenFocused = false;
            this.ObjectModelTreeTableView.OpenEditOnDblClk = true;
            this.ObjectModelTreeTableView.ReadOnly = false;
            this.ObjectModelTreeTableView.Scrollable = true;
            this.ObjectModelTreeTableView.ShowLines = true;
            this.ObjectModelTreeTableView.ShowPlusMinus = true;
            this.ObjectModelTreeTableView.ShowRootLines = true;
            this.ObjectModelTreeTableView.Size = new System.Drawing.Size(463, 401);
            this.ObjectModelTreeTableView.TabIndex = 0;
            this.ObjectModelTreeTableView.ToggleOnDblClk = false;
            this.ObjectModelTreeTableView.SelectionChanged += new System.EventHandler(this.ObjectModelTreeTableViewSelectionChanged);
            // 
            // NameTextBox
            // 
            this.NameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.NameTextBox.Location = new System.Drawing.Point(74, 419);
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.ReadOnly = true;
            this.NameTextBox.Size = new System.Drawing.Size(224, 20);
            this.NameTextBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 422);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Name:";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 447);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Index:";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 473);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "SubIndex:";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(155, 447);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Bit Length:";
            // 
            // OkayButton
            // 
            this.OkayButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.OkayButton.Enabled = false;
            this.OkayButton.Location = new System.Drawing.Point(319, 468);
            this.OkayButton.Name = "OkayButton";
            this.OkayButton.Size = new System.Drawing.Size(75, 23);
            this.OkayButton.TabIndex = 5;
            this.OkayButton.Text = "OK";
            this.OkayButton.UseVisualStyleBackColor = true;
            this.OkayButton.Click += new System.EventHandler(this.OkayButtonClick);
            // 
            // CancelFormButton
            // 
            this.CancelFormButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.CancelFormButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelFormButton.Location = new System.Drawing.Point(400, 468);
            this.CancelFormButton.Name = "CancelFormButton";
            this.CancelFormButton.Size = new System.Drawing.Size(75, 23);
            this.CancelFormButton.TabIndex = 5;
            this.CancelFormButton.Text = "Cancel";
            this.CancelFormButton.UseVisualStyleBackColor = true;
            // 
            // ValueTextBox
            // 
            this.ValueTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.ValueTextBox.Location = new System.Drawing.Point(219, 471);
            this.ValueTextBox.Name = "ValueTextBox";
            this.ValueTextBox.ReadOnly = true;
            this.ValueTextBox.Size = new System.Drawing.Size(79, 20);
            this.ValueTextBox.TabIndex = 7;
            // 
            // ValueLabel
            // 
            this.ValueLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.ValueLabel.AutoSize = true;
            this.ValueLabel.Location = new System.Drawing.Point(155, 474);
            this.ValueLabel.Name = "ValueLabel";
            this.ValueLabel.Size = new System.Drawing.Size(37, 13);
            this.ValueLabel.TabIndex = 8;
            this.ValueLabel.Text = "Value:";
            // 
            // SubIndexNumericUpDown
            // 
            this.SubIndexNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.SubIndexNumericUpDown.Hexadecimal = true;
            this.SubIndexNumericUpDown.Increment = new decimal(new int[] { 0, 0, 0, 0 });
            this.SubIndexNumericUpDown.Location = new System.Drawing.Point(74, 471);
            this.SubIndexNumericUpDown.Maximum = new decimal(new int[] { 32768, 0, 0, 0 });
            this.SubIndexNumericUpDown.Name = "SubIndexNumericUpDown";
            this.SubIndexNumericUpDown.Prefix = null;
            this.SubIndexNumericUpDown.ReadOnly = true;
            this.SubIndexNumericUpDown.ShowValue = false;
            this.SubIndexNumericUpDown.Size = new System.Drawing.Size(75, 20);
            this.SubIndexNumericUpDown.TabIndex = 6;
            // 
            // IndexNumericUpDown
            // 
            this.IndexNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.IndexNumericUpDown.Hexadecimal = true;
            this.IndexNumericUpDown.Increment = new decimal(new int[] { 0, 0, 0, 0 });
            this.IndexNumericUpDown.Location = new System.Drawing.Point(74, 445);
            this.IndexNumericUpDown.Maximum = new decimal(new int[] { 32768, 0, 0, 0 });
            this.IndexNumericUpDown.Name = "IndexNumericUpDown";
            this.IndexNumericUpDown.Prefix = null;
            this.IndexNumericUpDown.ReadOnly = true;
            this.IndexNumericUpDown.ShowValue = true;
            this.IndexNumericUpDown.Size = new System.Drawing.Size(75, 20);
            this.IndexNumericUpDown.TabIndex = 6;
            // 
            // BitLengthNumericUpDown
            // 
            this.BitLengthNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.BitLengthNumericUpDown.Increment = new decimal(new int[] { 0, 0, 0, 0 });
            this.BitLengthNumericUpDown.Location = new System.Drawing.Point(219, 445);
            this.BitLengthNumericUpDown.Name = "BitLengthNumericUpDown";
            this.BitLengthNumericUpDown.Prefix = null;
            this.BitLengthNumericUpDown.ReadOnly = true;
            this.BitLengthNumericUpDown.ShowValue = false;
            this.BitLengthNumericUpDown.Size = new System.Drawing.Size(79, 20);
            this.BitLengthNumericUpDown.TabIndex = 3;
            // 
            // AddMapping
            // 
            this.AcceptButton = this.OkayButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(487, 500);
            this.Controls.Add(this.ValueLabel);
            this.Controls.Add(this.ValueTextBox);
            this.Controls.Add(this.SubIndexNumericUpDown);
            this.Controls.Add(this.IndexNumericUpDown);
            this.Controls.Add(this.CancelFormButton);
            this.Controls.Add(this.OkayButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.BitLengthNumericUpDown);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.ObjectModelTreeTableView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddMapping";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Select item from object dictionary";
            ((System.ComponentModel.ISupportInitialize)(this.SubIndexNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IndexNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BitLengthNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
