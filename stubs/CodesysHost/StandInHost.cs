// Stand-in for the CODESYS host: temporary
using System;
namespace _3S.CoDeSys.Host
{
    public class StandInHost
    {
        public static StandInHost Current { get; private set; }
        public Core.IEngine Engine { get; }
        public Core.Messages.MessageService MessageService { get; }
        public Core.Messages.MessageStorage MessageStorage { get; }
    }
    public class DeviceEditorView : Core.IEditor
    {
        public int ProjectHandle; public Guid ObjectGuid;
        public void Reload() { }
    }
}
