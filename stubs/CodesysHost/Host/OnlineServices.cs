// Stand-in for the CODESYS host: the online manager and a stand-in runtime that answers the services sent to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using _3S.CoDeSys.Core.Online;

namespace _3S.CoDeSys.Host
{
    internal class OnlineManager : IOnlineManager
    {
        internal const int AdapterListService = 0x166B0150;
        private readonly HashSet<Guid> loggedIn = new HashSet<Guid>();
        private readonly Dictionary<Guid, OnlineDevice> devices = new Dictionary<Guid, OnlineDevice>();
        private readonly List<Watch> watches = new List<Watch>();

        public event EventHandler<OnlineEventArgs> AfterDeviceLogin;
        public event EventHandler<OnlineEventArgs> AfterDeviceLogout;

        // A device is online while the device at the top of its tree is logged in.
        internal bool IsOnline(Guid deviceGuid)
        {
            var objects = StandInHost.Current.Objects;
            var meta = objects.Find(StandInHost.Current.Engine.Projects.PrimaryProject?.Handle ?? -1, deviceGuid);
            return meta != null && loggedIn.Contains(objects.Ancestors(meta).LastOrDefault()?.ObjectGuid ?? deviceGuid);
        }

        public IOnlineDevice CreateOnlineDevice(Guid deviceObjectGuid) => new OnlineDevice(this, deviceObjectGuid);

        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            if (!devices.TryGetValue(deviceObjectGuid, out var device))
                devices[deviceObjectGuid] = device = new OnlineDevice(this, deviceObjectGuid);
            return device;
        }

        internal void Login(Guid deviceGuid)
        {
            loggedIn.Add(deviceGuid);
            ((OnlineDevice)GetOnlineDevice(deviceGuid)).Connect();
            AfterDeviceLogin?.Invoke(this, new OnlineEventArgs());
            watches.ForEach(w => w.RaiseChanged());
        }

        internal void Logout(Guid deviceGuid)
        {
            ((OnlineDevice)GetOnlineDevice(deviceGuid)).Disconnect();
            loggedIn.Remove(deviceGuid);
            AfterDeviceLogout?.Invoke(this, new OnlineEventArgs());
            watches.ForEach(w => w.RaiseChanged());
        }

        internal IOnlineVarRef CreateWatch(Parameter parameter)
        {
            var watch = new Watch(this, parameter);
            watches.Add(watch);
            return watch;
        }
    }

    internal class OnlineDevice : IOnlineDevice6
    {
        private readonly OnlineManager manager;
        private readonly Guid deviceGuid;

        internal OnlineDevice(OnlineManager manager, Guid deviceGuid)
        {
            this.manager = manager;
            this.deviceGuid = deviceGuid;
        }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            if (!manager.IsOnline(deviceGuid)) throw new DeviceNotConnectedException("The device is not logged in");
            IsConnected = true;
        }

        public void Disconnect() => IsConnected = false;

        public IServiceWriter CreateService(int serviceGroupAndId, int session) => new ServiceWriter(serviceGroupAndId);

        public IServiceReader ExecuteService(IServiceWriter service)
        {
            if (!IsConnected) throw new DeviceNotConnectedException("The device is not connected");
            var request = (ServiceWriter)service;
            // Only the adapter-list service is answered here, from this machine's own network
            // adapters, and any other service id throws NotSupportedException; the real online
            // device passes any service to the connected runtime and returns the runtime's reply.
            if (request.Service != OnlineManager.AdapterListService) throw new NotSupportedException($"Service {request.Service:X} is not supported");
            return AdapterList(request.Tags.TryGetValue(18, out var first) ? (int)first : 0);
        }

        // Tag 17 per adapter (guid, name and description as 256 UTF-16 characters, MAC, 32 reserved bytes),
        // tag 18 the index after the last adapter sent, tag 1 the status (0 = all sent, 27 = more to ask for).
        // An adapter's 1,078 bytes fill most of the runtime's 2 KB reply, so each reply carries one.
        private static ServiceReader AdapterList(int first)
        {
            var reply = new ServiceReader();
            var adapters = NetworkInterface.GetAllNetworkInterfaces();
            var next = Math.Min(first + 1, adapters.Length);
            foreach (var adapter in adapters.Skip(first).Take(1))
            {
                var data = new List<byte>(Guid.TryParse(adapter.Id, out var id) ? id.ToByteArray() : new byte[16]);
                data.AddRange(WString(adapter.Name));
                data.AddRange(WString(adapter.Description));
                data.AddRange(adapter.GetPhysicalAddress().GetAddressBytes().Concat(new byte[6]).Take(6));
                data.AddRange(new byte[32]);
                reply.Tags.Add(new TagReader(17, data.ToArray()));
            }
            reply.Tags.Add(new TagReader(18, BitConverter.GetBytes((uint)Math.Max(first, next))));
            reply.Tags.Add(new TagReader(1, BitConverter.GetBytes((ushort)(next < adapters.Length ? 27 : 0))));
            return reply;
        }

        private static byte[] WString(string text) => Encoding.Unicode.GetBytes(text ?? string.Empty).Concat(new byte[512]).Take(510).Concat(new byte[2]).ToArray();
    }

    internal class ServiceWriter : IServiceWriter, IServiceTagWriter
    {
        private int tagId;

        internal ServiceWriter(int service) { Service = service; }

        internal int Service { get; }
        internal Dictionary<int, uint> Tags { get; } = new Dictionary<int, uint>();

        public IServiceTagWriter AddDataTag(int tagId, ContentAlignment alignment)
        {
            this.tagId = tagId;
            return this;
        }

        public void Write(uint value) => Tags[tagId] = value;
    }

    internal class ServiceReader : IServiceReader
    {
        internal List<IServiceTagReader> Tags { get; } = new List<IServiceTagReader>();

        public TargetByteOrder ByteOrder => BitConverter.IsLittleEndian ? TargetByteOrder.LittleEndian : TargetByteOrder.BigEndian;
        public IEnumerator<IServiceTagReader> GetEnumerator() => Tags.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class TagReader : IServiceTagReader
    {
        private readonly byte[] data;
        private int position;

        internal TagReader(int tagId, byte[] data)
        {
            TagId = tagId;
            this.data = data;
        }

        public bool IsDataTag => true;
        public int TagId { get; }
        public ushort ReadUShort() => BitConverter.ToUInt16(ReadBytes(2), 0);
        public uint ReadUInt() => BitConverter.ToUInt32(ReadBytes(4), 0);

        public byte[] ReadBytes(int count)
        {
            var bytes = data.Skip(position).Take(count).ToArray();
            position += count;
            return bytes;
        }
    }

    // The stand-in runtime reports a watched parameter's current value while its device is online.
    internal class Watch : IOnlineVarRef
    {
        private readonly OnlineManager manager;
        private readonly Parameter parameter;

        internal Watch(OnlineManager manager, Parameter parameter)
        {
            this.manager = manager;
            this.parameter = parameter;
            parameter.ValueChanged += RaiseChanged;
        }

        private bool Online => manager.IsOnline(parameter.Connector.Device.MetaObject.ObjectGuid);
        public object Value => Online ? parameter.Value : throw new NoMonitoringValueException();
        public VarRefState State => Online ? VarRefState.Ok : VarRefState.NoValue;
        public event OnlineVarRefEventHandler Changed;

        internal void RaiseChanged() => Changed?.Invoke(this);
    }
}
