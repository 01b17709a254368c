// Stand-in for the openCONFIGURATOR core (class OpenConfiguratorCore of its C# binding): networks, nodes,
// object dictionaries, features and node assignments, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class OpenConfiguratorCore
{
    private const byte MnId = 240;
    private static OpenConfiguratorCore instance;
    private readonly Dictionary<string, NetworkData> networks = new Dictionary<string, NetworkData>();

    public static OpenConfiguratorCore GetInstance() => instance ?? (instance = new OpenConfiguratorCore());

    public void Dispose()
    {
        this.networks.Clear();
        instance = null;
    }

    /// <summary>
    /// The path is ignored and nothing is set up in this stub, whereas the real core initialises
    /// its logging from the given configuration path.
    /// </summary>
    public Result InitEclipseLoggingPath(string path) => Run(() => { });

    /// <summary>
    /// This only checks that the network exists and leaves the given Network object untouched,
    /// whereas the real core fills that object with the network's data.
    /// </summary>
    public Result GetNetwork(string networkId, Network network) => Run(() => this.Net(networkId));

    public Result CreateNetwork(string networkId) => Run(() =>
    {
        if (this.networks.ContainsKey(networkId))
        {
            throw new Fault(ErrorCode.NetworkExists, "Network " + networkId + " exists");
        }

        this.networks.Add(networkId, new NetworkData());
    });

    public Result GetNetworkIds(StringCollection networkIds) => Run(() => networkIds.AddRange(this.networks.Keys));

    public Result RemoveNetwork(string networkId) => Run(() =>
    {
        this.Net(networkId);
        this.networks.Remove(networkId);
    });

    public Result CreateNode(string networkId, byte nodeId, string name) => Run(() =>
    {
        var net = this.Net(networkId);
        if (net.Nodes.ContainsKey(nodeId))
        {
            throw new Fault(ErrorCode.NodeExists, "Node " + nodeId + " exists");
        }

        net.Nodes.Add(nodeId, new Node { Id = nodeId, Name = name });
    });

    /// <summary>
    /// This stub makes a plain node, the same as CreateNode, whereas the real core creates a
    /// modular head node that can hold modules.
    /// </summary>
    public Result CreateModularHeadNode(string networkId, byte nodeId, string name) => this.CreateNode(networkId, nodeId, name);

    public Result RemoveNode(string networkId, byte nodeId) => Run(() =>
    {
        this.Node(networkId, nodeId);
        this.Net(networkId).Nodes.Remove(nodeId);
    });

    public Result SetNodeId(string networkId, byte oldNodeId, byte newNodeId) => Run(() =>
    {
        var net = this.Net(networkId);
        var node = this.Node(networkId, oldNodeId);
        if (net.Nodes.ContainsKey(newNodeId))
        {
            throw new Fault(ErrorCode.NodeExists, "Node " + newNodeId + " exists");
        }

        net.Nodes.Remove(oldNodeId);
        node.Id = newNodeId;
        net.Nodes.Add(newNodeId, node);

        // Receive channels of the other nodes that listen to the renumbered node follow it.
        foreach (var source in net.Nodes.Values.SelectMany(other => other.Objects.Values).Where(obj => obj.Index >= 0x1400 && obj.Index <= 0x14FF && obj.Subs.ContainsKey(1)))
        {
            if (Values.Number(source.Subs[1].Effective) == oldNodeId)
            {
                source.Subs[1].Actual = newNodeId.ToString();
            }
        }
    });

    public Result EnableNode(string networkId, byte nodeId, bool enable) => Run(() => this.Node(networkId, nodeId).Enabled = enable);

    public Result CreateConfiguration(string networkId, string configurationId) => Run(() => this.Net(networkId).Configurations[configurationId] = new Dictionary<string, string>());

    public Result CreateConfigurationSetting(string networkId, string configurationId, string name, string value) => Run(() => this.Configuration(networkId, configurationId)[name] = value);

    public Result SetActiveConfiguration(string networkId, string configurationId) => Run(() =>
    {
        this.Configuration(networkId, configurationId);
        this.Net(networkId).ActiveConfiguration = configurationId;
    });

    public Result SetFeatureValue(string networkId, byte nodeId, GeneralFeatureEnum feature, string value) => this.SetFeature(networkId, nodeId, feature.ToString(), value);

    public Result SetFeatureValue(string networkId, byte nodeId, MNFeatureEnum feature, string value) => this.SetFeature(networkId, nodeId, feature.ToString(), value);

    public Result SetFeatureValue(string networkId, byte nodeId, CNFeatureEnum feature, string value) => this.SetFeature(networkId, nodeId, feature.ToString(), value);

    // The cycle time must suit every enabled node's NMTCycleTimeMin, NMTCycleTimeMax and NMTCycleTimeGranularity.
    public Result SetCycleTime(string networkId, uint cycleTime) => Run(() =>
    {
        foreach (var node in this.Net(networkId).Nodes.Values.Where(node => node.Enabled))
        {
            var min = Feature(node, GeneralFeatureEnum.NMTCycleTimeMin);
            var max = Feature(node, GeneralFeatureEnum.NMTCycleTimeMax);
            var granularity = Feature(node, GeneralFeatureEnum.NMTCycleTimeGranularity);
            if (cycleTime < min || cycleTime > max || (granularity > 0 && cycleTime % granularity != 0))
            {
                throw new Fault(ErrorCode.CycleTimeNotSupported, "Cycle time " + cycleTime + " not supported by node " + node.Id);
            }
        }

        SetNumber(this.Object(networkId, MnId, 0x1006), cycleTime);
    });

    public Result SetAsyncSlotTimeout(string networkId, byte nodeId, uint value) => Run(() => SetNumber(Sub(this.Object(networkId, nodeId, 0x1F8A), 2), value));

    public Result SetAsyncMtu(string networkId, ushort value) => Run(() => SetNumber(Sub(this.Object(networkId, MnId, 0x1F98), 8), value));

    public Result SetPrescaler(string networkId, ushort value) => Run(() => SetNumber(Sub(this.Object(networkId, MnId, 0x1F98), 9), value));

    public Result SetLossOfSocTolerance(string networkId, byte nodeId, uint value) => Run(() => SetNumber(this.Object(networkId, nodeId, 0x1C14), value));

    public Result SetPResTimeOut(string networkId, byte nodeId, uint value) => Run(() => this.Node(networkId, nodeId).PResTimeout = value);

    public Result GetPResTimeOut(string networkId, byte nodeId, out uint value)
    {
        uint timeout = 0;
        var result = Run(() => timeout = this.Node(networkId, nodeId).PResTimeout);
        value = timeout;
        return result;
    }

    // PRes chaining needs the feature on the MN and on the node.
    public Result AddNodeAssignment(string networkId, byte nodeId, NodeAssignment assignment) => Run(() =>
    {
        var node = this.Node(networkId, nodeId);
        if (assignment == NodeAssignment.NodeChainedIsCn && !(IsTrue(this.Node(networkId, MnId), MNFeatureEnum.DLLMNPResChaining.ToString()) && IsTrue(node, CNFeatureEnum.DLLCNPResChaining.ToString())))
        {
            throw new Fault(ErrorCode.FeatureNotSupported, "PRes chaining is not supported by node " + nodeId + " or the MN");
        }

        node.Assignments |= (uint)assignment;
    });

    public Result RemoveNodeAssignment(string networkId, byte nodeId, NodeAssignment assignment) => Run(() => this.Node(networkId, nodeId).Assignments &= ~(uint)assignment);

    public Result GetNodeAssignment(string networkId, byte nodeId, AssignmentCollection assignments) => Run(() =>
    {
        var flags = this.Node(networkId, nodeId).Assignments;
        assignments.AddRange(Enum.GetValues(typeof(NodeAssignment)).Cast<NodeAssignment>().Where(assignment => (flags & (uint)assignment) != 0));
    });

    public Result CreateObject(string networkId, byte nodeId, uint index, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string defaultValue, string actualValue) => Run(() =>
    {
        var node = this.Node(networkId, nodeId);
        if (node.Objects.ContainsKey(index))
        {
            throw new Fault(ErrorCode.ObjectExists, $"Object 0x{index:X4} exists on node {nodeId}");
        }

        node.Objects.Add(index, new OdObject { Index = index, Type = type, Name = name, DataType = dataType, Access = access, Pdo = pdoMapping, Default = defaultValue, Actual = actualValue });
    });

    public Result CreateSubObject(string networkId, byte nodeId, uint index, byte subIndex, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string defaultValue, string actualValue) => Run(() =>
    {
        var obj = this.Object(networkId, nodeId, index);
        if (obj.Subs.ContainsKey(subIndex))
        {
            throw new Fault(ErrorCode.SubObjectExists, $"Sub-object 0x{index:X4}/0x{subIndex:X2} exists on node {nodeId}");
        }

        obj.Subs.Add(subIndex, new OdObject { Index = index, Sub = subIndex, Type = type, Name = name, DataType = dataType, Access = access, Pdo = pdoMapping, Default = defaultValue, Actual = actualValue });
    });

    public Result SetObjectLimits(string networkId, byte nodeId, uint index, string lowLimit, string highLimit) => Run(() => SetLimits(this.Object(networkId, nodeId, index), lowLimit, highLimit));

    public Result SetSubObjectLimits(string networkId, byte nodeId, uint index, byte subIndex, string lowLimit, string highLimit) => Run(() => SetLimits(Sub(this.Object(networkId, nodeId, index), subIndex), lowLimit, highLimit));

    public Result SetObjectActualValue(string networkId, byte nodeId, uint index, string value) => Run(() => SetActual(this.Object(networkId, nodeId, index), value));

    public Result SetSubObjectActualValue(string networkId, byte nodeId, uint index, byte subIndex, string value) => Run(() => SetActual(Sub(this.Object(networkId, nodeId, index), subIndex), value));

    public Result GetObjectActualValue(string networkId, byte nodeId, uint index, out string value)
    {
        string actual = null;
        var result = Run(() => actual = this.Object(networkId, nodeId, index).Actual);
        value = actual;
        return result;
    }

    public Result GetSubObjectActualValue(string networkId, byte nodeId, uint index, byte subIndex, out string value)
    {
        string actual = null;
        var result = Run(() => actual = Sub(this.Object(networkId, nodeId, index), subIndex).Actual);
        value = actual;
        return result;
    }

    // The size in bytes: from the data type, or the length of a text value.
    public Result GetSubObjectSize(string networkId, byte nodeId, uint index, byte subIndex, ref uint size)
    {
        uint bytes = 0;
        var result = Run(() =>
        {
            var sub = Sub(this.Object(networkId, nodeId, index), subIndex);
            bytes = Values.IsText(sub.DataType) ? (uint)(sub.Effective ?? string.Empty).Length : Values.Bits(sub.DataType) / 8;
        });
        size = bytes;
        return result;
    }

    /// <summary>
    /// The addressOffset argument is dropped in this stub, unlike the real core, which keeps it
    /// with the dynamic channel.
    /// </summary>
    public Result CreateDynamicChannel(string networkId, byte nodeId, PlkDataType dataType, DynamicChannelAccessType access, uint startIndex, uint endIndex, uint maxNumber, uint addressOffset) => Run(() =>
        this.Node(networkId, nodeId).DynamicChannels.Add(new DynamicChannel { DataType = dataType, Access = access, StartIndex = startIndex, EndIndex = endIndex, MaxNumber = maxNumber }));

    private static Result Run(Action action)
    {
        try
        {
            action();
            return new Result(ErrorCode.Success);
        }
        catch (Fault fault)
        {
            return new Result(fault.Code, fault.Message);
        }
    }

    private NetworkData Net(string networkId)
    {
        if (networkId == null || !this.networks.TryGetValue(networkId, out var net))
        {
            throw new Fault(ErrorCode.NetworkDoesNotExist, "Network " + networkId + " does not exist");
        }

        return net;
    }

    private Node Node(string networkId, byte nodeId)
    {
        if (!this.Net(networkId).Nodes.TryGetValue(nodeId, out var node))
        {
            throw new Fault(ErrorCode.NodeDoesNotExist, "Node " + nodeId + " does not exist");
        }

        return node;
    }

    private OdObject Object(string networkId, byte nodeId, uint index) => Object(this.Node(networkId, nodeId), index);

    private static OdObject Object(Node node, uint index) => node.Find(index) ?? throw new Fault(ErrorCode.ObjectDoesNotExist, $"Object 0x{index:X4} does not exist on node {node.Id}");

    private static OdObject Sub(OdObject obj, byte subIndex) => obj.Subs.TryGetValue(subIndex, out var sub) ? sub : throw new Fault(ErrorCode.SubObjectDoesNotExist, $"Sub-object 0x{obj.Index:X4}/0x{subIndex:X2} does not exist");

    // Arrays grow on demand (mapping entries, per-node entries of the MN): the missing sub-objects up to subIndex
    // are made like the nearest existing one.
    private static OdObject EnsureSub(OdObject obj, byte subIndex)
    {
        if (obj.Subs.TryGetValue(subIndex, out var sub))
        {
            return sub;
        }

        var template = obj.Subs.Values.LastOrDefault(other => other.Sub > 0 && other.Sub < subIndex) ?? obj.Subs.Values.FirstOrDefault(other => other.Sub > 0) ?? throw new Fault(ErrorCode.SubObjectDoesNotExist, $"Sub-object 0x{obj.Index:X4}/0x{subIndex:X2} does not exist");
        for (var next = template.Sub < subIndex ? template.Sub + 1 : subIndex; next <= subIndex; next++)
        {
            if (!obj.Subs.ContainsKey((byte)next))
            {
                obj.Subs.Add((byte)next, new OdObject { Index = obj.Index, Sub = (byte)next, Type = template.Type, Name = $"{obj.Name}_{next:X2}h", DataType = template.DataType, Access = template.Access, Pdo = template.Pdo, Default = template.Default, Module = template.Module });
            }
        }

        return obj.Subs[subIndex];
    }

    private Dictionary<string, string> Configuration(string networkId, string configurationId) =>
        this.Net(networkId).Configurations.TryGetValue(configurationId, out var settings) ? settings : throw new Fault(ErrorCode.ConfigurationDoesNotExist, "Configuration " + configurationId + " does not exist");

    private Result SetFeature(string networkId, byte nodeId, string feature, string value) => Run(() => this.Node(networkId, nodeId).Features[feature] = value);

    private static decimal Feature(Node node, GeneralFeatureEnum feature) =>
        Values.Number(node.Features.TryGetValue(feature.ToString(), out var value) ? value : null) ?? (feature == GeneralFeatureEnum.NMTCycleTimeMax ? uint.MaxValue : 0);

    private static bool IsTrue(Node node, string feature) => node.Features.TryGetValue(feature, out var value) && string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);

    private static void SetLimits(OdObject obj, string lowLimit, string highLimit)
    {
        obj.Low = lowLimit;
        obj.High = highLimit;
    }

    // Numeric values must lie within the object's limits, and every value must be one the build can encode.
    private static void SetActual(OdObject obj, string value)
    {
        var number = Values.Number(value);
        if (number != null && (number < Values.Number(obj.Low) || number > Values.Number(obj.High)))
        {
            throw new Fault(ErrorCode.ValueNotWithinRange, $"Value {value} of 0x{obj.Index:X4}/0x{obj.Sub:X2} is outside {obj.Low}..{obj.High}");
        }

        if (!string.IsNullOrEmpty(value))
        {
            Encode(null, obj, value);
        }

        obj.Actual = value;
    }

    private static void SetNumber(OdObject obj, ulong value) => SetActual(obj, Values.Hex(value, obj.DataType));
}
