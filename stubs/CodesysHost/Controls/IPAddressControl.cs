// Stand-in for the CODESYS host control IPAddressControl: four decimal fields of an IPv4 address;
// FieldChangedEvent is raised when the user leaves a field he has edited.
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace _3S.CoDeSys.Controls.Controls
{
    /// <summary>
    /// Holds four borderless text boxes of up to three characters that accept only digits and
    /// control keys. Text joins and splits them on dots, and AddressBytes parses that text, giving
    /// null when it is not a valid address. FieldChangedEvent fires when the user leaves a field
    /// whose Modified flag is set, and the flag is then cleared.
    /// </summary>
    public class IPAddressControl : UserControl
    {
        private const int DotWidth = 6;
        private readonly TextBox[] fields = Enumerable.Range(0, 4).Select(i => new TextBox
        {
            BorderStyle = BorderStyle.None,
            MaxLength = 3,
            TextAlign = HorizontalAlignment.Center
        }).ToArray();

        public IPAddressControl()
        {
            this.BorderStyle = BorderStyle.Fixed3D;
            foreach (TextBox box in this.fields)
            {
                box.KeyPress += (sender, e) => e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
                box.Leave += this.FieldLeave;
                this.Controls.Add(box);
            }
        }

        public event EventHandler<FieldChangedEventArgs> FieldChangedEvent;

        public override string Text
        {
            get { return string.Join(".", this.fields.Select(box => box.Text)); }
            set
            {
                string[] parts = (value ?? string.Empty).Split('.');
                for (int i = 0; i < this.fields.Length; i++)
                {
                    this.fields[i].Text = i < parts.Length ? parts[i] : string.Empty;
                }
            }
        }

        public byte[] AddressBytes
        {
            get { return IPAddress.TryParse(this.Text, out IPAddress address) ? address.GetAddressBytes() : null; }
            set { this.Text = new IPAddress(value).ToString(); }
        }

        public bool ReadOnly
        {
            get { return this.fields[0].ReadOnly; }
            set
            {
                foreach (TextBox box in this.fields)
                {
                    box.ReadOnly = value;
                }
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int width = (this.ClientSize.Width - 3 * DotWidth) / 4;
            for (int i = 0; i < this.fields.Length; i++)
            {
                this.fields[i].SetBounds(i * (width + DotWidth), (this.ClientSize.Height - this.fields[i].Height) / 2, width, this.fields[i].Height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 1; i < this.fields.Length; i++)
            {
                TextRenderer.DrawText(e.Graphics, ".", this.Font, new System.Drawing.Rectangle(this.fields[i].Left - DotWidth, 0, DotWidth, this.ClientSize.Height), this.ForeColor);
            }
        }

        private void FieldLeave(object sender, EventArgs e)
        {
            TextBox field = (TextBox)sender;
            if (field.Modified)
            {
                field.Modified = false;
                this.FieldChangedEvent?.Invoke(this, new FieldChangedEventArgs());
            }
        }
    }
}
