/*
 * Lists the given network adapters and lets the user pick one. OK is enabled once an adapter is
 * selected; after OK, NetworkName and MacAddress hold the chosen adapter's name and dash-separated
 * MAC address.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MelnoRio.Powerlink
{
    public partial class NetworkAdaptorSelector : Form
    {
        public NetworkAdaptorSelector(IEnumerable<NetworkAdaptorDetails> adaptors)
        {
            this.InitializeComponent();

            foreach (NetworkAdaptorDetails adaptor in adaptors)
            {
                this.AdaptorsListView.Items.Add(new ListViewItem(new[] { adaptor.Name, adaptor.Description, adaptor.MacAddress }) { Tag = adaptor });
            }
        }

        public string NetworkName { get; private set; }

        public string MacAddress { get; private set; }

        private void AdaptorsListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            this.OkayButton.Enabled = this.AdaptorsListView.SelectedItems.Count > 0;
        }

        private void OkayButtonClick(object sender, EventArgs e)
        {
            NetworkAdaptorDetails adaptor = (NetworkAdaptorDetails)this.AdaptorsListView.SelectedItems[0].Tag;
            this.NetworkName = adaptor.Name;
            this.MacAddress = adaptor.MacAddress;
            this.DialogResult = DialogResult.OK;
        }
    }
}
