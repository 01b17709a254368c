using Xunit;
namespace MelnoRio.Powerlink.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void AddsMaster()
        {
            PlugInHost.NewNetwork();
            Assert.Equal("240", PlugInHost.Value("MN", 40000, 0x08000000));
        }
    }
}
