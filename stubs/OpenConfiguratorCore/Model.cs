// Stand-in for the openCONFIGURATOR core: the in-memory model behind OpenConfiguratorCore (networks, nodes,
// objects, modules, parameters) and the value conversions it uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal class Fault : Exception
{
    public Fault(ErrorCode code, string message) : base(message)
    {
        this.Code = code;
    }

    public ErrorCode Code { get; }
}

internal class NetworkData
{
    public readonly SortedDictionary<byte, Node> Nodes = new SortedDictionary<byte, Node>();
    public readonly Dictionary<string, Dictionary<string, string>> Configurations = new Dictionary<string, Dictionary<string, string>>();
    public string ActiveConfiguration;
}

internal class Node
{
    public byte Id;
    public string Name;
    public bool Enabled = true;
    public uint Assignments;
    public uint PResTimeout;
    public readonly SortedDictionary<uint, OdObject> Objects = new SortedDictionary<uint, OdObject>();
    public readonly SortedDictionary<uint, OdObject> ModuleObjects = new SortedDictionary<uint, OdObject>();
    public readonly Dictionary<string, string> Features = new Dictionary<string, string>();
    public readonly List<Interface> Interfaces = new List<Interface>();
    public readonly List<DynamicChannel> DynamicChannels = new List<DynamicChannel>();

    public OdObject Find(uint index) => this.Objects.TryGetValue(index, out var obj) || this.ModuleObjects.TryGetValue(index, out obj) ? obj : null;

    public IEnumerable<OdObject> AllObjects() => this.Objects.Values.Concat(this.ModuleObjects.Values.Where(obj => !this.Objects.ContainsKey(obj.Index))).OrderBy(obj => obj.Index);
}

internal class OdObject
{
    public uint Index;
    public byte Sub;
    public ObjectType Type;
    public string Name;
    public PlkDataType DataType;
    public AccessType Access;
    public PDOMapping Pdo;
    public string Default;
    public string Actual;
    public string Low;
    public string High;
    public Module Module;
    public uint LocalIndex;
    public string Range;
    public string ParameterRef;
    public readonly SortedDictionary<byte, OdObject> Subs = new SortedDictionary<byte, OdObject>();

    public string Effective => string.IsNullOrEmpty(this.Actual) ? this.Default : this.Actual;
}

internal class Interface
{
    public string Id;
    public ushort MaxModules;
    public bool MultipleModules;
    public readonly List<Range> Ranges = new List<Range>();
    public readonly SortedDictionary<uint, Module> Modules = new SortedDictionary<uint, Module>();
}

internal class Range
{
    public string Name;
    public uint BaseIndex;
    public uint MaxIndex;
    public byte MaxSubIndex;
    public byte SortStep;
    public SortMode SortMode;
    public SortNumber SortNumber;
}

internal class Module
{
    public string Id;
    public Interface Interface;
    public uint Position;
    public uint Address;
    public ModuleAddressing Addressing;
    public bool Enabled = true;
    public readonly List<OdObject> Objects = new List<OdObject>();
    public readonly Dictionary<string, Parameter> Parameters = new Dictionary<string, Parameter>();
    public readonly Dictionary<string, ParameterGroup> Groups = new Dictionary<string, ParameterGroup>();

    public string CurrentName(string uniqueId) => this.Interface.Id + "_" + this.Position + "_" + uniqueId;
}

internal class Parameter
{
    public string UniqueId;
    public IEC_Datatype DataType;
    public bool IsTemplate;
    public string Default;
    public string Actual;

    public string Value => string.IsNullOrEmpty(this.Actual) ? this.Default : this.Actual;
}

internal class ParameterGroup
{
    public string Id;
    public string Parent;
    public string ConditionRef;
    public string ConditionValue;
    public ushort BitOffset;
    public readonly List<KeyValuePair<string, ushort>> References = new List<KeyValuePair<string, ushort>>();
}

internal class DynamicChannel
{
    public PlkDataType DataType;
    public DynamicChannelAccessType Access;
    public uint StartIndex;
    public uint EndIndex;
    public uint MaxNumber;
}

// One mapped entry of a node's PDO channel as it appears in the MN's process image.
internal class ImageChannel
{
    public bool Output;
    public Node Node;
    public uint MappingIndex;
    public byte Position;
    public uint ObjectIndex;
    public byte ObjectSub;
    public PlkDataType DataType;
    public uint Bits;
    public uint FrameOffset;
    public byte Target;
    public uint ByteOffset;
    public uint MnIndex;
    public byte MnSub;
}

internal static class Values
{
    public static uint Bits(PlkDataType dataType)
    {
        switch (dataType)
        {
            case PlkDataType.BOOLEAN:
            case PlkDataType.INTEGER8:
            case PlkDataType.UNSIGNED8:
                return 8;
            case PlkDataType.INTEGER16:
            case PlkDataType.UNSIGNED16:
                return 16;
            case PlkDataType.INTEGER24:
            case PlkDataType.UNSIGNED24:
                return 24;
            case PlkDataType.INTEGER32:
            case PlkDataType.UNSIGNED32:
            case PlkDataType.REAL32:
            case PlkDataType.IP_ADDRESS:
                return 32;
            case PlkDataType.INTEGER40:
            case PlkDataType.UNSIGNED40:
                return 40;
            case PlkDataType.INTEGER48:
            case PlkDataType.UNSIGNED48:
            case PlkDataType.MAC_ADDRESS:
            case PlkDataType.TIME_OF_DAY:
            case PlkDataType.TIME_DIFF:
                return 48;
            case PlkDataType.INTEGER56:
            case PlkDataType.UNSIGNED56:
                return 56;
            case PlkDataType.INTEGER64:
            case PlkDataType.UNSIGNED64:
            case PlkDataType.REAL64:
            case PlkDataType.NETTIME:
                return 64;
            default:
                return 0;
        }
    }

    public static uint Bits(IEC_Datatype dataType)
    {
        switch (dataType)
        {
            case IEC_Datatype.BOOL:
                return 1;
            case IEC_Datatype.BYTE:
            case IEC_Datatype.CHAR:
            case IEC_Datatype.SINT:
            case IEC_Datatype.USINT:
                return 8;
            case IEC_Datatype.WORD:
            case IEC_Datatype.INT:
            case IEC_Datatype.UINT:
                return 16;
            case IEC_Datatype.DWORD:
            case IEC_Datatype.DINT:
            case IEC_Datatype.UDINT:
            case IEC_Datatype.REAL:
                return 32;
            default:
                return 64;
        }
    }

    public static bool IsText(PlkDataType dataType) => dataType == PlkDataType.VISIBLE_STRING || dataType == PlkDataType.OCTET_STRING || dataType == PlkDataType.UNICODE_STRING || dataType == PlkDataType.DOMAIN;

    // Reads decimal, 0x.., 16#.. and TRUE/FALSE; null when the text is no number.
    public static decimal? Number(string text)
    {
        text = text?.Trim().Replace("_", string.Empty);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        if (string.Equals(text, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "FALSE", StringComparison.OrdinalIgnoreCase))
        {
            return text.Length == 4 ? 1 : 0;
        }

        var hex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? text.Substring(2) : text.StartsWith("16#") ? text.Substring(3) : null;
        if (hex != null)
        {
            return ulong.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var hexValue) ? hexValue : (decimal?)null;
        }

        return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (decimal?)null;
    }

    public static ulong Raw(decimal value) => value < 0 ? (ulong)(long)value : (ulong)value;

    public static string Hex(ulong value, PlkDataType dataType) => "0x" + value.ToString("X" + Math.Max(2, Bits(dataType) / 4));

    public static ulong Entry(OdObject obj) => Raw(Number(obj.Effective) ?? 0);
}
