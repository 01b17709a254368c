// Stand-in for the openCONFIGURATOR core's C# binding: its result, error code, collection and enum types,
// as far as the plug-in uses them.
using System.Collections;
using System.Collections.Generic;

public enum ErrorCode
{
    Success = 0,
    OcSuccess = Success,
    NullReference,
    NetworkDoesNotExist,
    NetworkExists,
    NodeDoesNotExist,
    NodeExists,
    ObjectDoesNotExist,
    ObjectExists,
    SubObjectDoesNotExist,
    SubObjectExists,
    ValueNotWithinRange,
    ObjectCannotBeMapped,
    MappingPositionInvalid,
    ChannelDoesNotExist,
    ConfigurationDoesNotExist,
    FeatureNotSupported,
    CycleTimeNotSupported,
    InterfaceDoesNotExist,
    InterfaceExists,
    RangeDoesNotExist,
    RangeFull,
    ModuleDoesNotExist,
    ModulePositionOccupied,
    ModuleLimitExceeded,
    MANUAL_ADDRESSING_NOT_SUPPORTED,
    ParameterDoesNotExist,
    ParameterExists,
    ParameterGroupDoesNotExist,
    NoDynamicChannel,
    InvalidValue
}

public class intResult
{
    private readonly string message;

    public intResult(string message)
    {
        this.message = message;
    }

    public string GetErrorMessage() => this.message;
}

public class Result : intResult
{
    private readonly ErrorCode errorCode;

    public Result(ErrorCode errorCode, string message = null) : base(message ?? errorCode.ToString())
    {
        this.errorCode = errorCode;
    }

    public bool IsSuccessful() => this.errorCode == ErrorCode.Success;

    public ErrorCode GetErrorType() => this.errorCode;
}

public class StringCollection : List<string>
{
}

public class ByteCollection : List<byte>
{
}

public class AssignmentCollection : List<NodeAssignment>
{
}

public class ObjectPair
{
    public ObjectPair(uint first, uint second)
    {
        this.first = first;
        this.second = second;
    }

    public uint first { get; }

    public uint second { get; }
}

public class ObjectCollection : IEnumerable<KeyValuePair<ObjectPair, string>>
{
    private readonly List<KeyValuePair<ObjectPair, string>> entries = new List<KeyValuePair<ObjectPair, string>>();

    public int Count => this.entries.Count;

    public IEnumerable<string> Values => this.entries.ConvertAll(entry => entry.Value);

    internal void Add(uint index, uint subIndex, string value) => this.entries.Add(new KeyValuePair<ObjectPair, string>(new ObjectPair(index, subIndex), value));

    public IEnumerator<KeyValuePair<ObjectPair, string>> GetEnumerator() => this.entries.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}

/// <summary>
/// This stub's Network holds no data, whereas the core's Network object carries the network's
/// settings, which GetNetwork fills in.
/// </summary>
public class Network
{
}

// Synonyms share a value: Rx, Receive and Output name the RPDO side of a node (0x1400/0x1600), Tx, Transmit and
// Input its TPDO side (0x1800/0x1A00). The process-image offset methods read the same values from the MN's view:
// Tx is the MN's output image (the nodes' RPDO data), Rx its input image (the nodes' TPDO data).
public enum Direction
{
    Rx = 0,
    Receive = Rx,
    Output = Rx,
    Tx = 1,
    Transmit = Tx,
    Input = Tx
}

// Bits of the NMT node assignment (0x1F81).
public enum NodeAssignment : uint
{
    NodeExists = 0x1,
    NodeIsCn = 0x2,
    StartNode = 0x4,
    NodeIsMandatory = 0x8,
    ResetNodeAtStationWake = 0x10,
    NodeIsCnPassive = 0x100,
    AsndTransmit = 0x800,
    NodeChainedIsCn = 0x4000,
    NmtGsInitialisation = 0x80000000
}

public enum GeneralFeatureEnum
{
    DLLFeatureMN,
    DLLFeatureCN,
    NMTCycleTimeMin,
    NMTCycleTimeMax,
    NMTCycleTimeGranularity
}

public enum MNFeatureEnum
{
    DLLMNFeatureMultiplex,
    DLLMNPResChaining
}

public enum CNFeatureEnum
{
    DLLCNFeatureMultiplex,
    DLLCNPResChaining
}

public enum AccessType
{
    Undefined,
    Ro,
    Wo,
    Rw,
    Const,
    ProprietaryTcp
}

public enum PDOMapping
{
    Undefined,
    No,
    Default,
    Optional,
    Tpdo,
    Rpdo
}

public enum ObjectType
{
    Null = 0,
    Domain = 2,
    Deftype = 5,
    Defstruct = 6,
    Variable = 7,
    Array = 8,
    Record = 9
}

public enum PlkDataType : ushort
{
    BOOLEAN = 0x1,
    INTEGER8 = 0x2,
    INTEGER16 = 0x3,
    INTEGER32 = 0x4,
    UNSIGNED8 = 0x5,
    UNSIGNED16 = 0x6,
    UNSIGNED32 = 0x7,
    REAL32 = 0x8,
    VISIBLE_STRING = 0x9,
    OCTET_STRING = 0xA,
    UNICODE_STRING = 0xB,
    TIME_OF_DAY = 0xC,
    TIME_DIFF = 0xD,
    DOMAIN = 0xF,
    INTEGER24 = 0x10,
    REAL64 = 0x11,
    INTEGER40 = 0x12,
    INTEGER48 = 0x13,
    INTEGER56 = 0x14,
    INTEGER64 = 0x15,
    UNSIGNED24 = 0x16,
    UNSIGNED40 = 0x18,
    UNSIGNED48 = 0x19,
    UNSIGNED56 = 0x1A,
    UNSIGNED64 = 0x1B,
    MAC_ADDRESS = 0x401,
    IP_ADDRESS = 0x402,
    NETTIME = 0x403
}

public enum DynamicChannelAccessType
{
    ReadOnly,
    WriteOnly,
    ReadWriteOutput,
    ReadWriteInput
}

public enum ModuleAddressing
{
    Position,
    Manual,
    Next
}

public enum SortMode
{
    Index,
    Subindex
}

public enum SortNumber
{
    Continuous,
    Address
}

public enum ParameterAccess
{
    Read,
    Write,
    ReadWrite,
    ReadWriteInput,
    ReadWriteOutput,
    Constant,
    NoAccess
}

public enum IEC_Datatype
{
    BOOL,
    BITSTRING,
    BYTE,
    CHAR,
    WORD,
    DWORD,
    LWORD,
    SINT,
    INT,
    DINT,
    LINT,
    USINT,
    UINT,
    UDINT,
    ULINT,
    REAL,
    LREAL,
    STRING,
    WSTRING
}
