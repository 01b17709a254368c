/*
 * Offered by the host when a user installs a device description file: reads an XDD/XDC file into
 * its profile wrapper, which builds the device description (CN, modular head or module) for the
 * host to install in its device repository.
 */
using System.IO;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.DeviceObject.DeviceDescriptionBuilder;
using MelnoRio.Powerlink.OpenConfigurator;
using MelnoRio.Powerlink.Properties;

namespace MelnoRio.Powerlink
{
    [TypeGuid("{8D500B1D-D44A-4754-81E0-17891F750EFD}")]
    public class XddDeviceDescriptionImporter : IDeviceDescriptionImporter
    {
        public string Name => Resources.ImporterName;

        public string FileFilter => Resources.FileFilterXddXdc;

        public IBuilder6 Import(Stream stream, string fileName, out string deviceName)
        {
            var importer = new XddFileImporter();
            importer.ReadXDDXDCToWrapper(stream, fileName);
            var xddFileName = importer.wrapper.FileName;
            return importer.wrapper.CreateDevdesc(xddFileName, Path.GetExtension(xddFileName).TrimStart('.'), out deviceName);
        }
    }
}
