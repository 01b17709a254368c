using System.ComponentModel;
using System.Windows.Forms;
using MelnoRio.Powerlink.ControlsAndDialogs;

namespace MelnoRio.Powerlink {
    partial class SlaveSdoEditorView {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private GroupBox SdoGroupBox;
        private ToolStrip SdoToolStrip;
        private ToolStripButton AddSdoButton;
        private ToolStripButton EditButton;
        private ToolStripButton DeleteButton;
        private ToolStripButton MoveUpButton;
        private ToolStripButton MoveDownButton;
        private ListViewEditableColumns SdoListView;
        private ColumnHeader LineColumn;
        private ColumnHeader IndexColumn;
        private ColumnHeader NameColumn;
        private ColumnHeader ValueColumn;
        private ColumnHeader BitLengthColumn;
        private ColumnHeader CommentsColumn;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SlaveSdoEditorView));
            SdoGroupBox = new GroupBox();
            this.SdoListView = new ListViewEditableColumns();
            this.LineColumn = new ColumnHeader();
            this.IndexColumn = new ColumnHeader();
            this.NameColumn = new ColumnHeader();
            this.ValueColumn = new ColumnHeader();
            this.BitLengthColumn = new ColumnHeader();
            this.CommentsColumn = new ColumnHeader();
            SdoToolStrip = new ToolStrip();
            this.AddSdoButton = new ToolStripButton();
            this.EditButton = new ToolStripButton();
            this.DeleteButton = new ToolStripButton();
            this.MoveUpButton = new ToolStripButton();
            this.MoveDownButton = new ToolStripButton();
            SdoGroupBox.SuspendLayout();
            SdoToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // SdoGroupBox
            // 
            SdoGroupBox.Controls.Add(this.SdoListView);
            SdoGroupBox.Controls.Add(SdoToolStrip);
            SdoGroupBox.Dock = DockStyle.Fill;
            SdoGroupBox.Location = new System.Drawing.Point(0, 0);
            SdoGroupBox.Name = "SdoGroupBox";
            SdoGroupBox.Size = new System.Drawing.Size(943, 549);
            SdoGroupBox.TabIndex = 3;
            SdoGroupBox.TabStop = false;
            // 
            // SdoListView
            // 
            this.SdoListView.Columns.AddRange(new[] {
            this.LineColumn,
            this.IndexColumn,
            this.NameColumn,
            this.ValueColumn,
            this.BitLengthColumn,
            this.CommentsColumn});
            this.SdoListView.Dock = DockStyle.Fill;
            this.SdoListView.FullRowSelect = true;
            this.SdoListView.Location = new System.Drawing.Point(3, 41);
            this.SdoListView.Name = "SdoListView";
            this.SdoListView.Size = new System.Drawing.Size(937, 505);
            this.SdoListView.TabIndex = 2;
            this.SdoListView.UseCompatibleStateImageBehavior = false;
            this.SdoListView.View = View.Details;
            this.SdoListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(SdoListViewItemSelectionChanged);
            // 
            // LineColumn
            // 
            this.LineColumn.Text = "Line";
            // 
            // IndexColumn
            // 
            this.IndexColumn.Text = "Index: SubIndex";
            // 
            // NameColumn
            // 
            this.NameColumn.Text = "Name";
            // 
            // ValueColumn
            // 
            this.ValueColumn.Text = "Value";
            // 
            // BitLengthColumn
            // 
            this.BitLengthColumn.Text = "Bit Length";
            // 
            // CommentsColumn
            // 
            this.CommentsColumn.Text = "Comments";
            // 
            // SdoToolStrip
            // 
            SdoToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            SdoToolStrip.Items.AddRange(new ToolStripItem[] {
            this.AddSdoButton,
            this.EditButton,
            this.DeleteButton,
            this.MoveUpButton,
            this.MoveDownButton});
            SdoToolStrip.Location = new System.Drawing.Point(3, 16);
            SdoToolStrip.Name = "SdoToolStrip";
            SdoToolStrip.RenderMode = ToolStripRenderMode.Professional;
            SdoToolStrip.Size = new System.Drawing.Size(937, 25);
            SdoToolStrip.TabIndex = 1;
            SdoToolStrip.Text = "toolStrip1";
            // 
            // AddSdoButton
            // 
            this.AddSdoButton.Image = (System.Drawing.Image) resources.GetObject("AddSdoButton.Image");
            this.AddSdoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddSdoButton.Name = "AddSdoButton";
            this.AddSdoButton.Size = new System.Drawing.Size(75, 22);
            this.AddSdoButton.Text = "Add SDO";
            this.AddSdoButton.Click += new System.EventHandler(AddSdoButtonClick);
            // 
            // EditButton
            // 
            this.EditButton.Image = (System.Drawing.Image) resources.GetObject("EditButton.Image");
            this.EditButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new System.Drawing.Size(47, 22);
            this.EditButton.Text = "Edit";
            this.EditButton.ToolTipText = "Edit the SDO";
            this.EditButton.Click += new System.EventHandler(EditButtonClick);
            // 
            // DeleteButton
            // 
            this.DeleteButton.Image = (System.Drawing.Image) resources.GetObject("DeleteButton.Image");
            this.DeleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Size = new System.Drawing.Size(60, 22);
            this.DeleteButton.Text = "Delete";
            this.DeleteButton.Click += new System.EventHandler(DeleteButtonClick);
            // 
            // MoveUpButton
            // 
            this.MoveUpButton.Image = (System.Drawing.Image) resources.GetObject("MoveUpButton.Image");
            this.MoveUpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveUpButton.Name = "MoveUpButton";
            this.MoveUpButton.Size = new System.Drawing.Size(75, 22);
            this.MoveUpButton.Text = "Move Up";
            this.MoveUpButton.Click += new System.EventHandler(MoveUpButtonClick);
            // 
            // MoveDownButton
            // 
            this.MoveDownButton.Image = (System.Drawing.Image) resources.GetObject("MoveDownButton.Image");
            this.MoveDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MoveDownButton.Name = "MoveDownButton";
            this.MoveDownButton.Size = new System.Drawing.Size(91, 22);
            this.MoveDownButton.Text = "Move Down";
            this.MoveDownButton.Click += new System.EventHandler(MoveDownButtonClick);
            // 
            // SlaveSdoEditorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(SdoGroupBox);
            this.Name = "SlaveSdoEditorView";
            this.Size = new System.Drawing.Size(943, 549);
            this.Load += new System.EventHandler(SlaveSdoEditorViewLoad);
            this.Resize += new System.EventHandler(SlaveSdoEditorViewResize);
            SdoGroupBox.ResumeLayout(false);
            SdoGroupBox.PerformLayout();
            SdoToolStrip.ResumeLayout(false);
            SdoToolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
