namespace MelnoRio.Powerlink
{
    public partial class NetworkAdaptorSelector
    {
        private System.Windows.Forms.ListView AdaptorsListView;
        private System.Windows.Forms.ColumnHeader NameColumnHeader;
        private System.Windows.Forms.ColumnHeader DescriptionColumnHeader;
        private System.Windows.Forms.ColumnHeader MacAddressColumnHeader;
        private System.Windows.Forms.Button OkayButton;
        private System.Windows.Forms.Button CancelFormButton;

        private void InitializeComponent()
        {
            this.AdaptorsListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.DescriptionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.MacAddressColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.OkayButton = new System.Windows.Forms.Button();
            this.CancelFormButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AdaptorsListView
            // 
            this.AdaptorsListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.AdaptorsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.NameColumnHeader, this.DescriptionColumnHeader, this.MacAddressColumnHeader });
            this.AdaptorsListView.FullRowSelect = true;
            this.AdaptorsListView.HideSelection = false;
            this.AdaptorsListView.Location = new System.Drawing.Point(12, 12);
            this.AdaptorsListView.MultiSelect = false;
            this.AdaptorsListView.Name = "AdaptorsListView";
            this.AdaptorsListView.Size = new System.Drawing.Size(463, 200);
            this.AdaptorsListView.TabIndex = 0;
            this.AdaptorsListView.View = System.Windows.Forms.View.Details;
            this.AdaptorsListView.SelectedIndexChanged += new System.EventHandler(this.AdaptorsListViewSelectedIndexChanged);
            // 
            // NameColumnHeader
            // 
            this.NameColumnHeader.Text = "Name";
            this.NameColumnHeader.Width = 140;
            // 
            // DescriptionColumnHeader
            // 
            this.DescriptionColumnHeader.Text = "Description";
            this.DescriptionColumnHeader.Width = 200;
            // 
            // MacAddressColumnHeader
            // 
            this.MacAddressColumnHeader.Text = "MAC Address";
            this.MacAddressColumnHeader.Width = 115;
            // 
            // OkayButton
            // 
            this.OkayButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.OkayButton.Enabled = false;
            this.OkayButton.Location = new System.Drawing.Point(319, 222);
            this.OkayButton.Name = "OkayButton";
            this.OkayButton.Size = new System.Drawing.Size(75, 23);
            this.OkayButton.TabIndex = 1;
            this.OkayButton.Text = "OK";
            this.OkayButton.UseVisualStyleBackColor = true;
            this.OkayButton.Click += new System.EventHandler(this.OkayButtonClick);
            // 
            // CancelFormButton
            // 
            this.CancelFormButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.CancelFormButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelFormButton.Location = new System.Drawing.Point(400, 222);
            this.CancelFormButton.Name = "CancelFormButton";
            this.CancelFormButton.Size = new System.Drawing.Size(75, 23);
            this.CancelFormButton.TabIndex = 2;
            this.CancelFormButton.Text = "Cancel";
            this.CancelFormButton.UseVisualStyleBackColor = true;
            // 
            // NetworkAdaptorSelector
            // 
            this.AcceptButton = this.OkayButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelFormButton;
            this.ClientSize = new System.Drawing.Size(487, 257);
            this.Controls.Add(this.CancelFormButton);
            this.Controls.Add(this.OkayButton);
            this.Controls.Add(this.AdaptorsListView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkAdaptorSelector";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select network adaptor";
            this.ResumeLayout(false);
        }
    }
}
