/*
 * Checks the General page of a module under a head. The page must show the module's position and
 * address, and the address is editable only when the head uses manual addressing. Parameter rows
 * switch between editable and read-only as a condition on another parameter holds or fails, and
 * edits reach the host and the built CDC.
 */
using System.Linq;
using System.Windows.Forms;
using MelnoRio.Powerlink.OpenConfigurator;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    public class ModulePageTests
    {
        // The example head with manual module addressing.
        private static readonly string ManualHead = Variants.Install("head.xdd", "Example Bus Head", "Example Bus Head Manual", "moduleAddressing=\"position\"", "moduleAddressing=\"manual\"");

        /// <summary>
        /// Each row becomes "name=value", followed by " (read-only)" when the row is locked, so one
        /// array compares both values and editability.
        /// </summary>
        private static string[] Rows(DataGridView grid) => grid.Rows.Cast<DataGridViewRow>().Select(r => $"{r.Cells[0].Value}={r.Cells[1].Value}{(r.ReadOnly ? " (read-only)" : "")}").ToArray();

        [Fact]
        public void ModulePageShowsPositionAndAddressAndTheConditionSwitchesEditableRows()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(PlugInHost.Head, "MN", "HEAD");
            PlugInHost.Host.AddDevice(PlugInHost.Module, "HEAD", "M1");
            PlugInHost.Host.AddDevice(PlugInHost.Module, "HEAD", "M2");
            var page = PlugInHost.Host.OpenEditor("M2").Page("General");
            // M2 is the second module, so it sits at position 2 and, with position addressing, has
            // address 2 and a disabled address box.
            Assert.Equal("2", page.Get<TextBox>("PositionTextBox").Text);
            var address = page.Get<NumericUpDown>("AddressNumericUpDown");
            Assert.Equal(2, address.Value);
            Assert.False(address.Enabled);

            var grid = page.Get<DataGridView>("ParametersDataGridView");
            Assert.Equal(new[] { "InputFilter=1", "FilterMode=3 (read-only)" }, Rows(grid));
            // P_Mode's group G_CFG_ADV holds only while P_Filter is 2.
            grid.Rows[0].Cells[1].Value = "2";
            Assert.Equal(new[] { "InputFilter=2", "FilterMode=3" }, Rows(grid));
            // The cell edit is stored in the module's parameter connector 55800 and reaches the
            // core, as the CDC entry for object 0x2002 sub-index 1 shows.
            Assert.Equal("2", PlugInHost.Value("M2", 55800, 0x09000001));
            OpenConfiguratorInterface.Instance.BuildConfiguration(Plk.Network(), out var cdc, new ByteCollection());
            Assert.Contains("2002\t01\t00000001\t0x02", cdc);
            grid.Rows[1].Cells[1].Value = "4";
            Assert.Equal("4", PlugInHost.Value("M2", 55800, 0x09000002));
            grid.Rows[0].Cells[1].Value = "1";
            // Once the condition fails the row is locked again but keeps the 4 entered while it
            // was open.
            Assert.Equal(new[] { "InputFilter=1", "FilterMode=4 (read-only)" }, Rows(grid));
            // M1's own filter value stays at 1, so editing M2's grid leaves other modules alone.
            Assert.Equal("1", PlugInHost.Value("M1", 55800, 0x09000001));
        }

        [Fact]
        public void AddressIsEditableOnlyUnderAHeadWithManualAddressing()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(ManualHead, "MN", "HEAD");
            PlugInHost.Host.AddDevice(PlugInHost.Module, "HEAD", "M1");
            var address = PlugInHost.Host.OpenEditor("M1").Page("General").Get<NumericUpDown>("AddressNumericUpDown");
            Assert.True(address.Enabled);
            // The editable range is 1 to 16.
            Assert.Equal(new decimal[] { 1, 16 }, new[] { address.Minimum, address.Maximum });
            address.Value = 7;
            Assert.Equal("7", PlugInHost.Value("M1", 55556, 0x08001001));
            // A freshly opened editor reads 7 back, so the value is stored and not only held by
            // the control.
            Assert.Equal(7, PlugInHost.Host.OpenEditor("M1").Page("General").Get<NumericUpDown>("AddressNumericUpDown").Value);
        }
    }
}
