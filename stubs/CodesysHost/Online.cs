// Stand-in for the CODESYS host API: online manager, online devices, services and watches.
using System;
using System.Collections.Generic;

namespace _3S.CoDeSys.Core.Online
{
    public enum ContentAlignment
    {
        Align40
    }

    public enum TargetByteOrder
    {
        LittleEndian,
        BigEndian
    }

    public enum VarRefState
    {
        Ok,
        NoValue
    }

    public class OnlineEventArgs : EventArgs
    {
    }

    public class DeviceNotConnectedException : Exception
    {
        public DeviceNotConnectedException(string message) : base(message) { }
    }

    public class InvalidOnlineConfigException : Exception
    {
        public InvalidOnlineConfigException(string message) : base(message) { }
    }

    public class TargetMismatchException2 : Exception
    {
        public TargetMismatchException2(string message) : base(message) { }
    }

    public class NoMonitoringValueException : Exception
    {
        public NoMonitoringValueException() : base("No monitoring value") { }
    }

    public interface IOnlineManager
    {
        IOnlineDevice CreateOnlineDevice(Guid deviceObjectGuid);
        IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid);
        event EventHandler<OnlineEventArgs> AfterDeviceLogin;
        event EventHandler<OnlineEventArgs> AfterDeviceLogout;
    }

    public interface IOnlineDevice
    {
        bool IsConnected { get; }
        void Connect();
        void Disconnect();
        IServiceWriter CreateService(int serviceGroupAndId, int session);
        IServiceReader ExecuteService(IServiceWriter service);
    }

    public interface IOnlineDevice6 : IOnlineDevice
    {
    }

    public interface IServiceWriter
    {
        IServiceTagWriter AddDataTag(int tagId, ContentAlignment alignment);
    }

    public interface IServiceTagWriter
    {
        void Write(uint value);
    }

    public interface IServiceReader : IEnumerable<IServiceTagReader>
    {
        TargetByteOrder ByteOrder { get; }
    }

    public interface IServiceTagReader
    {
        bool IsDataTag { get; }
        int TagId { get; }
        ushort ReadUShort();
        uint ReadUInt();
        byte[] ReadBytes(int count);
    }

    public delegate void OnlineVarRefEventHandler(IOnlineVarRef varRef);

    public interface IOnlineVarRef
    {
        object Value { get; }
        VarRefState State { get; }
        event OnlineVarRefEventHandler Changed;
    }
}
