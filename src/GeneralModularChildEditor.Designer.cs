namespace MelnoRio.Powerlink
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class GeneralModularChildEditor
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
            this.ModuleGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.PositionTextBox = new System.Windows.Forms.TextBox();
            this.AddressNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.LogoPictureBox = new System.Windows.Forms.PictureBox();
            this.ParametersGroupBox = new _3S.CoDeSys.Controls.Controls.ExpandableGroupBox();
            this.ParametersDataGridView = new System.Windows.Forms.DataGridView();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ModuleGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AddressNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).BeginInit();
            this.ParametersGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ParametersDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // ModuleGroupBox
            // 
            this.ModuleGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.ModuleGroupBox.Controls.Add(this.PositionTextBox);
            this.ModuleGroupBox.Controls.Add(this.AddressNumericUpDown);
            this.ModuleGroupBox.Controls.Add(this.label2);
            this.ModuleGroupBox.Controls.Add(this.label1);
            this.ModuleGroupBox.ExpandedHeight = 80;
            this.ModuleGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ModuleGroupBox.HeaderTooltip = null;
            this.ModuleGroupBox.Location = new System.Drawing.Point(3, 3);
            this.ModuleGroupBox.Name = "ModuleGroupBox";
            this.ModuleGroupBox.Size = new System.Drawing.Size(225, 80);
            this.ModuleGroupBox.TabIndex = 1;
            this.ModuleGroupBox.Text = "Module";
            // 
            // PositionTextBox
            // 
            this.PositionTextBox.Location = new System.Drawing.Point(71, 21);
            this.PositionTextBox.Name = "PositionTextBox";
            this.PositionTextBox.ReadOnly = true;
            this.PositionTextBox.Size = new System.Drawing.Size(120, 21);
            this.PositionTextBox.TabIndex = 1;
            // 
            // AddressNumericUpDown
            // 
            this.AddressNumericUpDown.Location = new System.Drawing.Point(71, 48);
            this.AddressNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.AddressNumericUpDown.Name = "AddressNumericUpDown";
            this.AddressNumericUpDown.Size = new System.Drawing.Size(120, 21);
            this.AddressNumericUpDown.TabIndex = 2;
            this.AddressNumericUpDown.ValueChanged += new System.EventHandler(this.AddressNumericUpDownValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Address";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Position";
            // 
            // LogoPictureBox
            // 
            this.LogoPictureBox.Image = global::MelnoRio.Powerlink.Properties.Resources.ethernet_powerlink_header;
            this.LogoPictureBox.Location = new System.Drawing.Point(490, 10);
            this.LogoPictureBox.Name = "LogoPictureBox";
            this.LogoPictureBox.Size = new System.Drawing.Size(242, 70);
            this.LogoPictureBox.TabIndex = 10;
            this.LogoPictureBox.TabStop = false;
            // 
            // ParametersGroupBox
            // 
            this.ParametersGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.ParametersGroupBox.Collapsible = true;
            this.ParametersGroupBox.Controls.Add(this.ParametersDataGridView);
            this.ParametersGroupBox.ExpandedHeight = 300;
            this.ParametersGroupBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ParametersGroupBox.HeaderTooltip = null;
            this.ParametersGroupBox.Location = new System.Drawing.Point(3, 89);
            this.ParametersGroupBox.Name = "ParametersGroupBox";
            this.ParametersGroupBox.Size = new System.Drawing.Size(729, 300);
            this.ParametersGroupBox.TabIndex = 2;
            this.ParametersGroupBox.Text = "Parameters";
            // 
            // ParametersDataGridView
            // 
            this.ParametersDataGridView.AllowUserToAddRows = false;
            this.ParametersDataGridView.AllowUserToDeleteRows = false;
            this.ParametersDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ParametersDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NameColumn,
            this.ValueColumn});
            this.ParametersDataGridView.Location = new System.Drawing.Point(6, 22);
            this.ParametersDataGridView.Name = "ParametersDataGridView";
            this.ParametersDataGridView.RowHeadersVisible = false;
            this.ParametersDataGridView.Size = new System.Drawing.Size(717, 270);
            this.ParametersDataGridView.TabIndex = 1;
            this.ParametersDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.ParametersDataGridViewCellValueChanged);
            // 
            // NameColumn
            // 
            this.NameColumn.HeaderText = "Parameter";
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            // 
            // ValueColumn
            // 
            this.ValueColumn.HeaderText = "Value";
            this.ValueColumn.Name = "ValueColumn";
            // 
            // GeneralModularChildEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ParametersGroupBox);
            this.Controls.Add(this.LogoPictureBox);
            this.Controls.Add(this.ModuleGroupBox);
            this.Name = "GeneralModularChildEditor";
            this.Size = new System.Drawing.Size(771, 575);
            this.ModuleGroupBox.ResumeLayout(false);
            this.ModuleGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AddressNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogoPictureBox)).EndInit();
            this.ParametersGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ParametersDataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox ModuleGroupBox;
        private TextBox PositionTextBox;
        private NumericUpDown AddressNumericUpDown;
        private Label label2;
        private Label label1;
        private PictureBox LogoPictureBox;
        private _3S.CoDeSys.Controls.Controls.ExpandableGroupBox ParametersGroupBox;
        private DataGridView ParametersDataGridView;
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewTextBoxColumn ValueColumn;
    }
}
