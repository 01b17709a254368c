// Stand-in for the openCONFIGURATOR core (class OpenConfiguratorCore of its C# binding): networks, nodes,
// object dictionaries, features and node assignments, kept in memory.
using System.Collections.Generic;

public partial class OpenConfiguratorCore
{
    private static OpenConfiguratorCore instance;

    public static OpenConfiguratorCore GetInstance() => instance ?? (instance = new OpenConfiguratorCore());

    public void Dispose() { instance = null; }

    private static Result Todo() => new Result(ErrorCode.NullReference);

    public Result InitEclipseLoggingPath(string path) => Todo();
    public Result GetNetwork(string networkId, Network network) => Todo();
    public Result CreateNetwork(string networkId) => Todo();
    public Result GetNetworkIds(StringCollection networkIds) => Todo();
    public Result RemoveNetwork(string networkId) => Todo();
    public Result CreateNode(string networkId, byte nodeId, string name) => Todo();
    public Result CreateModularHeadNode(string networkId, byte nodeId, string name) => Todo();
    public Result RemoveNode(string networkId, byte nodeId) => Todo();
    public Result SetNodeId(string networkId, byte oldNodeId, byte newNodeId) => Todo();
    public Result EnableNode(string networkId, byte nodeId, bool enable) => Todo();
    public Result CreateConfiguration(string networkId, string configurationId) => Todo();
    public Result CreateConfigurationSetting(string networkId, string configurationId, string name, string value) => Todo();
    public Result SetActiveConfiguration(string networkId, string configurationId) => Todo();
    public Result SetFeatureValue(string networkId, byte nodeId, GeneralFeatureEnum feature, string value) => Todo();
    public Result SetFeatureValue(string networkId, byte nodeId, MNFeatureEnum feature, string value) => Todo();
    public Result SetFeatureValue(string networkId, byte nodeId, CNFeatureEnum feature, string value) => Todo();
    public Result SetCycleTime(string networkId, uint cycleTime) => Todo();
    public Result SetAsyncSlotTimeout(string networkId, byte nodeId, uint value) => Todo();
    public Result SetAsyncMtu(string networkId, ushort value) => Todo();
    public Result SetPrescaler(string networkId, ushort value) => Todo();
    public Result SetLossOfSocTolerance(string networkId, byte nodeId, uint value) => Todo();
    public Result SetPResTimeOut(string networkId, byte nodeId, uint value) => Todo();
    public Result GetPResTimeOut(string networkId, byte nodeId, out uint value) { value = 0; return Todo(); }
    public Result AddNodeAssignment(string networkId, byte nodeId, NodeAssignment assignment) => Todo();
    public Result RemoveNodeAssignment(string networkId, byte nodeId, NodeAssignment assignment) => Todo();
    public Result GetNodeAssignment(string networkId, byte nodeId, AssignmentCollection assignments) => Todo();
    public Result CreateObject(string networkId, byte nodeId, uint index, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string defaultValue, string actualValue) => Todo();
    public Result CreateSubObject(string networkId, byte nodeId, uint index, byte subIndex, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string defaultValue, string actualValue) => Todo();
    public Result SetObjectLimits(string networkId, byte nodeId, uint index, string lowLimit, string highLimit) => Todo();
    public Result SetSubObjectLimits(string networkId, byte nodeId, uint index, byte subIndex, string lowLimit, string highLimit) => Todo();
    public Result SetObjectActualValue(string networkId, byte nodeId, uint index, string value) => Todo();
    public Result SetSubObjectActualValue(string networkId, byte nodeId, uint index, byte subIndex, string value) => Todo();
    public Result GetObjectActualValue(string networkId, byte nodeId, uint index, out string value) { value = null; return Todo(); }
    public Result GetSubObjectActualValue(string networkId, byte nodeId, uint index, byte subIndex, out string value) { value = null; return Todo(); }
    public Result GetSubObjectSize(string networkId, byte nodeId, uint index, byte subIndex, ref uint size) => Todo();
    public Result CreateDynamicChannel(string networkId, byte nodeId, PlkDataType dataType, DynamicChannelAccessType access, uint startIndex, uint endIndex, uint maxNumber, uint addressOffset) => Todo();
    public Result ClearMappingChannel(string networkId, byte nodeId, Direction direction, ushort channel) => Todo();
    public Result ClearMappingObject(string networkId, byte nodeId, Direction direction, ushort channel, ushort position) => Todo();
    public Result MoveMappingObject(string networkId, byte nodeId, Direction direction, ushort channel, ushort oldPosition, ushort newPosition) => Todo();
    public Result MapObjectToChannel(string networkId, byte nodeId, Direction direction, ushort channel, ushort position, uint index, ushort fromNode, bool updateNrEntries) => Todo();
    public Result MapSubObjectToChannel(string networkId, byte nodeId, Direction direction, ushort channel, ushort position, uint index, ushort subIndex, ushort fromNode, bool updateNrEntries) => Todo();
    public Result GetChannelActualValues(string networkId, byte nodeId, Direction direction, ushort channel, ObjectCollection values) => Todo();
    public Result GetMappingObjectProcessImageOffset(string networkId, byte nodeId, Direction direction, uint index, byte subIndex, out uint offset) { offset = 0; return Todo(); }
    public Result GetMappingParameterProcessImageOffset(string networkId, byte nodeId, Direction direction, string parameterName, out uint offset) { offset = 0; return Todo(); }
    public Result BuildConfiguration(string networkId, out string configuration, ByteCollection binary) { configuration = null; return Todo(); }
    public Result BuildXMLProcessImage(string networkId, byte nodeId, out string xml) { xml = null; return Todo(); }
    public Result CreateInterface(string networkId, byte nodeId, string interfaceId, string type, ModuleAddressing addressing, ushort maxModules, bool unusedSlots, bool multipleModules) => Todo();
    public Result CreateRange(string networkId, byte nodeId, string interfaceId, string name, ushort baseIndex, ushort maxIndex, byte maxSubIndex, byte sortStep, SortMode sortMode, SortNumber sortNumber, PDOMapping pdoMapping) => Todo();
    public Result CreateModule(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint address, string moduleType, string name, ModuleAddressing addressing, uint minPosition, uint maxPosition, uint minAddress, uint maxAddress, uint maxCount) => Todo();
    public Result RemoveModule(string networkId, byte nodeId, string interfaceId, string moduleId, uint position) => Todo();
    public Result EnableModule(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, bool enable) => Todo();
    public Result MoveModule(string networkId, byte nodeId, string interfaceId, string moduleId, uint oldPosition, uint newPosition) => Todo();
    public Result SetModuleAddress(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint address) => Todo();
    public Result CreateModuleObject(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint index, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string defaultValue, string actualValue, string rangeSelector) => Todo();
    public Result CreateModuleSubObject(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint index, byte subIndex, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string defaultValue, string actualValue) => Todo();
    public Result CreateModuleParameterSubObject(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint index, byte subIndex, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string uniqueIdRef, string defaultValue, string actualValue) => Todo();
    public Result GetModuleObjectCurrentIndex(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint originalIndex, int originalSubIndex, ref uint index, ref int subIndex) => Todo();
    public Result CreateParameter(string networkId, byte nodeId, string uniqueId, ParameterAccess access, IEC_Datatype dataType, bool isTemplate, string interfaceId, string moduleId, uint position) => Todo();
    public Result CreateParameter(string networkId, byte nodeId, string uniqueId, ParameterAccess access, string templateIdRef, string interfaceId, string moduleId, uint position) => Todo();
    public Result GetModuleParameterCurrentName(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, string originalName, out string currentName) { currentName = null; return Todo(); }
    public Result SetParameterDefaultValue(string networkId, byte nodeId, string parameterName, string value) => Todo();
    public Result SetParameterActualValue(string networkId, byte nodeId, string parameterName, string value) => Todo();
    public Result CreateParameterGroup(string networkId, byte nodeId, string groupId, string interfaceId, string moduleId, uint position) => Todo();
    public Result CreateParameterGroup(string networkId, byte nodeId, string groupId, string parentGroupId, ushort bitOffset, string interfaceId, string moduleId, uint position) => Todo();
    public Result CreateParameterGroup(string networkId, byte nodeId, string groupId, string parentGroupId, string conditionalUniqueIdRef, string conditionalValue, ushort bitOffset, string interfaceId, string moduleId, uint position) => Todo();
    public Result CreateParameterReference(string networkId, byte nodeId, string groupId, string uniqueIdRef, string actualValue, ushort bitOffset, string interfaceId, string moduleId, uint position) => Todo();
}
