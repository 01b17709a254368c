using System.Linq;
using Xunit;

namespace MelnoRio.Powerlink.Tests
{
    public class CatalogueAndAppearanceTests
    {
        // Modules of the example's kind: one meant for another head's file list, one allowed once and up to position 3.
        private static readonly string Foreign = Variants.Install("child.xdd", "Example DI8 Module", "Example DI8 Module Foreign", "<file URI=\"child.xdd\"/>", "<file URI=\"other.xdd\"/>");
        private static readonly string Small = Variants.Install("child.xdd", "Example DI8 Module", "Example DI8 Module Small", "maxPosition=\"16\" maxCount=\"16\"", "maxPosition=\"3\" maxCount=\"1\"");

        private static string[] Offered(int modules, string module = null)
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(PlugInHost.Head, "MN", "HEAD");
            for (var i = 0; i < modules; i++)
                PlugInHost.Host.AddDevice(module ?? PlugInHost.Module, "HEAD");
            var offered = PlugInHost.Host.ListCatalogue("HEAD").Select(d => d.DeviceIdentification.Id).ToArray();
            return new[] { PlugInHost.Module, Small, Foreign }.Where(offered.Contains).ToArray();
        }

        [Fact]
        public void CatalogueHidesModulesThatDoNotFitUnderTheHead()
        {
            // Another head's file list hides a module at once.
            Assert.Equal(new[] { PlugInHost.Module, Small }, Offered(0));
            // A module allowed once is hidden once it is there; one whose position range ends at 3 behind three modules.
            Assert.Equal(new[] { PlugInHost.Module }, Offered(1, Small));
            Assert.Equal(new[] { PlugInHost.Module }, Offered(3));
            // The head takes 16 modules.
            Assert.Equal(new[] { PlugInHost.Module }, Offered(15));
            Assert.Empty(Offered(16));
        }

        [Fact]
        public void MastersHideTheIoMappingPageAndModulesShowTheirGeneralPageFirst()
        {
            PlugInHost.NewNetwork();
            PlugInHost.Host.AddDevice(PlugInHost.Cn, "MN", "CN1");
            PlugInHost.Host.AddDevice(PlugInHost.Head, "MN", "HEAD");
            PlugInHost.Host.AddDevice(PlugInHost.Module, "HEAD", "M1");
            string[] Pages(string device) => PlugInHost.Host.OpenEditor(device).Pages.Select(p => p.PageName).ToArray();
            Assert.Equal(new[] { "General" }, Pages("MN"));
            Assert.Equal(new[] { "General", "PDOs", "SDOs", "I/O Mapping" }, Pages("CN1"));
            Assert.Equal(new[] { "General", "I/O Mapping" }, Pages("M1"));

            // The host hands its pages in any order; the module's General page is put first, other devices' are left.
            var factory = new AppearancePageFactory();
            var module = PlugInHost.Host.OpenEditor("M1");
            var reversed = module.Pages.AsEnumerable().Reverse().ToList();
            Assert.Equal(1000, factory.SortPages(module.ProjectHandle, module.ObjectGuid, reversed, out var sorted));
            Assert.IsType<GeneralModularChildEditor>(sorted[0]);
            var node = PlugInHost.Host.OpenEditor("CN1");
            Assert.Equal(-1, factory.SortPages(node.ProjectHandle, node.ObjectGuid, node.Pages.AsEnumerable().Reverse().ToList(), out _));
            // Every page of a module is shown, whatever other factories answer below priority 1000.
            Assert.Equal(1000, factory.ShowEditor(module.ProjectHandle, module.ObjectGuid, PlugInHost.Connector("M1", 55556), module.Pages[1], out var show));
            Assert.True(show);
        }
    }
}
