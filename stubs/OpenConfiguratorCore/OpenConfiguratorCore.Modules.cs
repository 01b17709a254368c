// Stand-in for the openCONFIGURATOR core: interfaces, ranges and modules of modular heads, module objects placed
// in the head's ranges, module parameters and parameter groups.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class OpenConfiguratorCore
{
    public Result CreateInterface(string networkId, byte nodeId, string interfaceId, string type, ModuleAddressing addressing, ushort maxModules, bool unusedSlots, bool multipleModules) => Run(() =>
    {
        var node = this.Node(networkId, nodeId);
        if (node.Interfaces.Any(ifc => ifc.Id == interfaceId))
        {
            throw new Fault(ErrorCode.InterfaceExists, "Interface " + interfaceId + " exists");
        }

        node.Interfaces.Add(new Interface { Id = interfaceId, MaxModules = maxModules, MultipleModules = multipleModules });
    });

    public Result CreateRange(string networkId, byte nodeId, string interfaceId, string name, ushort baseIndex, ushort maxIndex, byte maxSubIndex, byte sortStep, SortMode sortMode, SortNumber sortNumber, PDOMapping pdoMapping) => Run(() =>
        this.Interface(networkId, nodeId, interfaceId).Ranges.Add(new Range { Name = name, BaseIndex = baseIndex, MaxIndex = maxIndex, MaxSubIndex = maxSubIndex, SortStep = Math.Max(sortStep, (byte)1), SortMode = sortMode, SortNumber = sortNumber }));

    public Result CreateModule(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint address, string moduleType, string name, ModuleAddressing addressing, uint minPosition, uint maxPosition, uint minAddress, uint maxAddress, uint maxCount) => Run(() =>
    {
        var ifc = this.Interface(networkId, nodeId, interfaceId);
        if (ifc.Modules.ContainsKey(position))
        {
            throw new Fault(ErrorCode.ModulePositionOccupied, "Position " + position + " is occupied");
        }

        var sameModules = ifc.Modules.Values.Count(module => module.Id == moduleId);
        if ((ifc.MaxModules > 0 && ifc.Modules.Count >= ifc.MaxModules) || (maxCount > 0 && sameModules >= maxCount) || (!ifc.MultipleModules && sameModules > 0))
        {
            throw new Fault(ErrorCode.ModuleLimitExceeded, "No more modules " + moduleId + " fit on interface " + interfaceId);
        }

        ifc.Modules.Add(position, new Module { Id = moduleId, Interface = ifc, Position = position, Address = address, Addressing = addressing });
    });

    public Result RemoveModule(string networkId, byte nodeId, string interfaceId, string moduleId, uint position) => Run(() =>
    {
        var module = this.Module(networkId, nodeId, interfaceId, moduleId, position);
        module.Interface.Modules.Remove(position);
        Relayout(this.Node(networkId, nodeId));
    });

    public Result EnableModule(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, bool enable) => Run(() => this.Module(networkId, nodeId, interfaceId, moduleId, position).Enabled = enable);

    public Result MoveModule(string networkId, byte nodeId, string interfaceId, string moduleId, uint oldPosition, uint newPosition) => Run(() =>
    {
        var module = this.Module(networkId, nodeId, interfaceId, moduleId, oldPosition);
        if (module.Interface.Modules.ContainsKey(newPosition))
        {
            throw new Fault(ErrorCode.ModulePositionOccupied, "Position " + newPosition + " is occupied");
        }

        module.Interface.Modules.Remove(oldPosition);
        module.Position = newPosition;
        module.Interface.Modules.Add(newPosition, module);
        Relayout(this.Node(networkId, nodeId));
    });

    public Result SetModuleAddress(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint address) => Run(() =>
    {
        var module = this.Module(networkId, nodeId, interfaceId, moduleId, position);
        if (module.Addressing != ModuleAddressing.Manual)
        {
            throw new Fault(ErrorCode.MANUAL_ADDRESSING_NOT_SUPPORTED, "Module " + moduleId + " is not addressed manually");
        }

        module.Address = address;
        Relayout(this.Node(networkId, nodeId));
    });

    public Result CreateModuleObject(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint index, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string defaultValue, string actualValue, string rangeSelector) => Run(() =>
    {
        var module = this.Module(networkId, nodeId, interfaceId, moduleId, position);
        if (rangeSelector != string.Empty && module.Interface.Ranges.All(range => range.Name != rangeSelector))
        {
            throw new Fault(ErrorCode.RangeDoesNotExist, "Range " + rangeSelector + " does not exist");
        }

        module.Objects.Add(new OdObject { Index = index, LocalIndex = index, Range = rangeSelector, Module = module, Type = type, Name = name, DataType = dataType, Access = access, Pdo = pdoMapping, Default = defaultValue, Actual = actualValue });
        Relayout(this.Node(networkId, nodeId));
    });

    public Result CreateModuleSubObject(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint index, byte subIndex, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string defaultValue, string actualValue) =>
        this.CreateModuleParameterSubObject(networkId, nodeId, interfaceId, moduleId, position, index, subIndex, type, name, dataType, access, pdoMapping, null, defaultValue, actualValue);

    // A sub-object whose value comes from a module parameter, or from the parameters of a parameter group.
    public Result CreateModuleParameterSubObject(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint index, byte subIndex, ObjectType type, string name, PlkDataType dataType, AccessType access, PDOMapping pdoMapping, string uniqueIdRef, string defaultValue, string actualValue) => Run(() =>
    {
        var module = this.Module(networkId, nodeId, interfaceId, moduleId, position);
        var obj = ModuleObject(module, index);
        if (obj.Subs.ContainsKey(subIndex))
        {
            throw new Fault(ErrorCode.SubObjectExists, $"Sub-object 0x{subIndex:X2} of module object 0x{index:X4} exists");
        }

        if (uniqueIdRef != null && !module.Parameters.ContainsKey(uniqueIdRef) && !module.Groups.ContainsKey(uniqueIdRef))
        {
            throw new Fault(ErrorCode.ParameterDoesNotExist, "Parameter " + uniqueIdRef + " does not exist");
        }

        obj.Subs.Add(subIndex, new OdObject { Sub = subIndex, Module = module, ParameterRef = uniqueIdRef, Type = type, Name = name, DataType = dataType, Access = access, Pdo = pdoMapping, Default = defaultValue, Actual = actualValue });
        Relayout(this.Node(networkId, nodeId));
    });

    // A sub-index of -1 asks for the object itself; the sub-index is then left as it is.
    public Result GetModuleObjectCurrentIndex(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, uint originalIndex, int originalSubIndex, ref uint index, ref int subIndex)
    {
        OdObject placed = null;
        var result = Run(() =>
        {
            var obj = ModuleObject(this.Module(networkId, nodeId, interfaceId, moduleId, position), originalIndex);
            placed = originalSubIndex < 0 ? obj : Sub(obj, (byte)originalSubIndex);
        });
        if (placed != null)
        {
            index = placed.Index;
            subIndex = originalSubIndex < 0 ? originalSubIndex : placed.Sub;
        }

        return result;
    }

    public Result CreateParameter(string networkId, byte nodeId, string uniqueId, ParameterAccess access, IEC_Datatype dataType, bool isTemplate, string interfaceId, string moduleId, uint position) =>
        Run(() => AddParameter(this.Module(networkId, nodeId, interfaceId, moduleId, position), new Parameter { UniqueId = uniqueId, DataType = dataType, IsTemplate = isTemplate }));

    public Result CreateParameter(string networkId, byte nodeId, string uniqueId, ParameterAccess access, string templateIdRef, string interfaceId, string moduleId, uint position) => Run(() =>
    {
        var module = this.Module(networkId, nodeId, interfaceId, moduleId, position);
        if (!module.Parameters.TryGetValue(templateIdRef, out var template) || !template.IsTemplate)
        {
            throw new Fault(ErrorCode.ParameterDoesNotExist, "Parameter template " + templateIdRef + " does not exist");
        }

        AddParameter(module, new Parameter { UniqueId = uniqueId, DataType = template.DataType, Default = template.Default });
    });

    // A parameter is named after its interface, its module's position and its own id, so it is unique in the head.
    public Result GetModuleParameterCurrentName(string networkId, byte nodeId, string interfaceId, string moduleId, uint position, string originalName, out string currentName)
    {
        string name = null;
        var result = Run(() =>
        {
            var module = this.Module(networkId, nodeId, interfaceId, moduleId, position);
            if (!module.Parameters.TryGetValue(originalName ?? string.Empty, out var parameter) || parameter.IsTemplate)
            {
                throw new Fault(ErrorCode.ParameterDoesNotExist, "Parameter " + originalName + " does not exist");
            }

            name = module.CurrentName(originalName);
        });
        currentName = name;
        return result;
    }

    public Result SetParameterDefaultValue(string networkId, byte nodeId, string parameterName, string value) => Run(() =>
    {
        ParameterModule(this.Node(networkId, nodeId), parameterName, out var parameter);
        parameter.Default = value;
    });

    public Result SetParameterActualValue(string networkId, byte nodeId, string parameterName, string value) => Run(() =>
    {
        ParameterModule(this.Node(networkId, nodeId), parameterName, out var parameter);
        parameter.Actual = value;
    });

    public Result CreateParameterGroup(string networkId, byte nodeId, string groupId, string interfaceId, string moduleId, uint position) =>
        this.CreateParameterGroup(networkId, nodeId, groupId, string.Empty, string.Empty, string.Empty, 0, interfaceId, moduleId, position);

    public Result CreateParameterGroup(string networkId, byte nodeId, string groupId, string parentGroupId, ushort bitOffset, string interfaceId, string moduleId, uint position) =>
        this.CreateParameterGroup(networkId, nodeId, groupId, parentGroupId, string.Empty, string.Empty, bitOffset, interfaceId, moduleId, position);

    public Result CreateParameterGroup(string networkId, byte nodeId, string groupId, string parentGroupId, string conditionalUniqueIdRef, string conditionalValue, ushort bitOffset, string interfaceId, string moduleId, uint position) => Run(() =>
    {
        var module = this.Module(networkId, nodeId, interfaceId, moduleId, position);
        if (parentGroupId != string.Empty && !module.Groups.ContainsKey(parentGroupId))
        {
            throw new Fault(ErrorCode.ParameterGroupDoesNotExist, "Parameter group " + parentGroupId + " does not exist");
        }

        if (module.Groups.ContainsKey(groupId))
        {
            throw new Fault(ErrorCode.ParameterExists, "Parameter group " + groupId + " exists");
        }

        module.Groups.Add(groupId, new ParameterGroup { Id = groupId, Parent = parentGroupId, ConditionRef = conditionalUniqueIdRef, ConditionValue = conditionalValue, BitOffset = bitOffset });
    });

    // The reference's actual value becomes the parameter's actual value.
    public Result CreateParameterReference(string networkId, byte nodeId, string groupId, string uniqueIdRef, string actualValue, ushort bitOffset, string interfaceId, string moduleId, uint position) => Run(() =>
    {
        var module = this.Module(networkId, nodeId, interfaceId, moduleId, position);
        if (!module.Groups.TryGetValue(groupId, out var group))
        {
            throw new Fault(ErrorCode.ParameterGroupDoesNotExist, "Parameter group " + groupId + " does not exist");
        }

        if (!module.Parameters.TryGetValue(uniqueIdRef, out var parameter))
        {
            throw new Fault(ErrorCode.ParameterDoesNotExist, "Parameter " + uniqueIdRef + " does not exist");
        }

        group.References.Add(new KeyValuePair<string, ushort>(uniqueIdRef, bitOffset));
        if (actualValue != string.Empty)
        {
            parameter.Actual = actualValue;
        }
    });

    private Interface Interface(string networkId, byte nodeId, string interfaceId) =>
        this.Node(networkId, nodeId).Interfaces.FirstOrDefault(ifc => ifc.Id == interfaceId) ?? throw new Fault(ErrorCode.InterfaceDoesNotExist, "Interface " + interfaceId + " does not exist");

    private Module Module(string networkId, byte nodeId, string interfaceId, string moduleId, uint position) =>
        this.Interface(networkId, nodeId, interfaceId).Modules.TryGetValue(position, out var module) && module.Id == moduleId ? module : throw new Fault(ErrorCode.ModuleDoesNotExist, "Module " + moduleId + " at position " + position + " does not exist");

    // Module objects are told apart by their own index; of several with one index the latest counts.
    private static OdObject ModuleObject(Module module, uint index) =>
        module.Objects.LastOrDefault(obj => obj.LocalIndex == index) ?? throw new Fault(ErrorCode.ObjectDoesNotExist, $"Module object 0x{index:X4} does not exist in module {module.Id}");

    private static void AddParameter(Module module, Parameter parameter)
    {
        if (module.Parameters.ContainsKey(parameter.UniqueId))
        {
            throw new Fault(ErrorCode.ParameterExists, "Parameter " + parameter.UniqueId + " exists");
        }

        module.Parameters.Add(parameter.UniqueId, parameter);
    }

    private static Module ParameterModule(Node node, string currentName, out Parameter parameter)
    {
        foreach (var module in node.Interfaces.SelectMany(ifc => ifc.Modules.Values))
        {
            parameter = module.Parameters.Values.FirstOrDefault(candidate => !candidate.IsTemplate && module.CurrentName(candidate.UniqueId) == currentName);
            if (parameter != null)
            {
                return module;
            }
        }

        throw new Fault(ErrorCode.ParameterDoesNotExist, "Parameter " + currentName + " does not exist");
    }

    // Bit offset of a parameter inside a group: its reference's offset plus those of the nested groups on the way.
    private static uint? GroupBitOffset(Module module, ParameterGroup group, string uniqueId)
    {
        foreach (var reference in group.References.Where(reference => reference.Key == uniqueId))
        {
            return reference.Value;
        }

        foreach (var child in module.Groups.Values.Where(child => child.Parent == group.Id))
        {
            var offset = GroupBitOffset(module, child, uniqueId);
            if (offset != null)
            {
                return child.BitOffset + offset;
            }
        }

        return null;
    }

    // Value of a parameter-backed sub-object: the parameter's value, or for a group the values of the parameters
    // of its active groups (condition met) shifted to their bit offsets.
    private static string ParameterValue(OdObject sub)
    {
        var module = sub.Module;
        if (module.Parameters.TryGetValue(sub.ParameterRef, out var parameter))
        {
            return parameter.Value;
        }

        var value = GroupValue(module, module.Groups[sub.ParameterRef], 0);
        return value?.ToString();
    }

    private static decimal? GroupValue(Module module, ParameterGroup group, int bitOffset)
    {
        if (group.ConditionRef != string.Empty && !(module.Parameters.TryGetValue(group.ConditionRef, out var condition) && SameValue(condition.Value, group.ConditionValue)))
        {
            return null;
        }

        decimal? sum = null;
        foreach (var reference in group.References)
        {
            var parameter = module.Parameters[reference.Key];
            var number = Values.Number(parameter.Value);
            if (number != null)
            {
                var bits = Values.Bits(parameter.DataType);
                sum = (sum ?? 0) + ((Values.Raw(number.Value) & (bits == 64 ? ulong.MaxValue : (1UL << (int)bits) - 1)) << (bitOffset + reference.Value));
            }
        }

        foreach (var child in module.Groups.Values.Where(child => child.Parent == group.Id))
        {
            var childValue = GroupValue(module, child, bitOffset + child.BitOffset);
            if (childValue != null)
            {
                sum = (sum ?? 0) + childValue;
            }
        }

        return sum;
    }

    private static bool SameValue(string value, string expected) => Values.Number(value) is decimal number && Values.Number(expected) is decimal other ? number == other : value == expected;

    // Places the module objects in the head's ranges: by module position (or address, for address-sorted ranges),
    // one index per object with sort mode index, or one sub-index per sub-object with sort mode subindex; sortStep
    // is the spacing. Objects without a range keep their own index.
    private static void Relayout(Node node)
    {
        node.ModuleObjects.Clear();
        foreach (var ifc in node.Interfaces)
        {
            foreach (var obj in ifc.Modules.Values.SelectMany(module => module.Objects).Where(obj => obj.Range == string.Empty))
            {
                Place(node, obj, obj.LocalIndex);
            }

            foreach (var range in ifc.Ranges)
            {
                uint counter = 0;
                var modules = ifc.Modules.Values.OrderBy(module => range.SortNumber == SortNumber.Address ? module.Address : module.Position);
                foreach (var obj in modules.SelectMany(module => module.Objects).Where(obj => obj.Range == range.Name))
                {
                    if (range.SortMode == SortMode.Index)
                    {
                        Place(node, obj, CheckIndex(range, range.BaseIndex + counter++ * range.SortStep));
                        continue;
                    }

                    uint maxSubIndex = range.MaxSubIndex == 0 ? 0xFFu : range.MaxSubIndex;
                    obj.Index = Container(node, obj, CheckIndex(range, range.BaseIndex + counter * range.SortStep / maxSubIndex), range.Name).Index;
                    foreach (var sub in obj.Subs.Values.Where(sub => sub.Sub > 0))
                    {
                        var slot = counter++ * range.SortStep;
                        var container = Container(node, obj, CheckIndex(range, range.BaseIndex + slot / maxSubIndex), range.Name);
                        sub.Index = container.Index;
                        sub.Sub = (byte)(slot % maxSubIndex + 1);
                        container.Subs[sub.Sub] = sub;
                        Sub(container, 0).Default = container.Subs.Keys.Max().ToString();
                    }

                    if (obj.Subs.TryGetValue(0, out var numberOfEntries))
                    {
                        numberOfEntries.Index = obj.Index;
                    }
                }
            }
        }
    }

    private static uint CheckIndex(Range range, uint index) => index <= range.MaxIndex ? index : throw new Fault(ErrorCode.RangeFull, "Range " + range.Name + " is full");

    private static void Place(Node node, OdObject obj, uint index)
    {
        obj.Index = index;
        foreach (var sub in obj.Subs.Values)
        {
            sub.Index = index;
        }

        node.ModuleObjects[index] = obj;
    }

    // The head object at a sub-index sorted range's index, collecting the sub-objects of all its modules.
    private static OdObject Container(Node node, OdObject obj, uint index, string name)
    {
        if (!node.ModuleObjects.TryGetValue(index, out var container))
        {
            container = NewObject(index, obj.Type, name);
            AddSub(container, 0, "NumberOfEntries", PlkDataType.UNSIGNED8, AccessType.Const, "0");
            node.ModuleObjects.Add(index, container);
        }

        return container;
    }
}
