// Stand-in for the openCONFIGURATOR core: PDO mapping channels, the MN's process image (as XML and as
// offsets) and the MN mapping generated for the nodes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

public partial class OpenConfiguratorCore
{
    private const string GenerateMnMapping = "GENERATE_MN_MAPPING_FOR_NODES";

    public Result ClearMappingChannel(string networkId, byte nodeId, Direction direction, ushort channel) => Run(() =>
    {
        var map = MappingObject(this.Node(networkId, nodeId), direction, channel);
        foreach (var entry in map.Subs.Values.Where(sub => sub.Sub > 0))
        {
            entry.Actual = Values.Hex(0, entry.DataType);
        }

        Renumber(map);
    });

    // Only the entry is cleared; the plug-in closes the gap itself by moving the entries behind it.
    public Result ClearMappingObject(string networkId, byte nodeId, Direction direction, ushort channel, ushort position) => Run(() =>
    {
        var map = MappingObject(this.Node(networkId, nodeId), direction, channel);
        var entry = Sub(map, Position(position));
        entry.Actual = Values.Hex(0, entry.DataType);
        Renumber(map);
    });

    public Result MoveMappingObject(string networkId, byte nodeId, Direction direction, ushort channel, ushort oldPosition, ushort newPosition) => Run(() =>
    {
        var map = MappingObject(this.Node(networkId, nodeId), direction, channel);
        var from = EnsureSub(map, Position(oldPosition));
        var to = EnsureSub(map, Position(newPosition));
        var moved = from.Effective;
        from.Actual = to.Effective;
        to.Actual = moved;
        Renumber(map);
    });

    /// <summary>
    /// Both mapping calls ignore updateNrEntries in this stub and always reset the channel's entry
    /// count in sub-index 0, unlike openCONFIGURATOR, which updates that count only when
    /// updateNrEntries is true.
    /// </summary>
    public Result MapObjectToChannel(string networkId, byte nodeId, Direction direction, ushort channel, ushort position, uint index, ushort fromNode, bool updateNrEntries) =>
        Run(() => this.Map(this.Node(networkId, nodeId), direction, channel, position, index, null, fromNode));

    public Result MapSubObjectToChannel(string networkId, byte nodeId, Direction direction, ushort channel, ushort position, uint index, ushort subIndex, ushort fromNode, bool updateNrEntries) =>
        Run(() => this.Map(this.Node(networkId, nodeId), direction, channel, position, index, (byte)subIndex, fromNode));

    // One value per sub-index of the channel's mapping object, in sub-index order, as 0x-prefixed hex.
    public Result GetChannelActualValues(string networkId, byte nodeId, Direction direction, ushort channel, ObjectCollection values) => Run(() =>
    {
        var map = MappingObject(this.Node(networkId, nodeId), direction, channel);
        foreach (var sub in map.Subs.Values)
        {
            values.Add(map.Index, sub.Sub, Values.Hex(Values.Entry(sub), sub.DataType));
        }
    });

    // Offsets are in bits from the start of the MN's image; Tx is its output image, Rx its input image.
    public Result GetMappingObjectProcessImageOffset(string networkId, byte nodeId, Direction direction, uint index, byte subIndex, out uint offset)
    {
        uint bits = 0;
        var result = Run(() =>
        {
            var node = this.Node(networkId, nodeId);
            var channel = this.Image(this.Net(networkId)).FirstOrDefault(ch => ch.Output == (direction == Direction.Tx) && ch.Node == node && ch.MappingIndex == index && ch.Position == subIndex)
                ?? throw new Fault(ErrorCode.ObjectDoesNotExist, $"Entry 0x{index:X4}/0x{subIndex:X2} of node {nodeId} is not in the process image");
            bits = channel.ByteOffset * 8;
        });
        offset = bits;
        return result;
    }

    public Result GetMappingParameterProcessImageOffset(string networkId, byte nodeId, Direction direction, string parameterName, out uint offset)
    {
        uint bits = 0;
        var result = Run(() =>
        {
            var node = this.Node(networkId, nodeId);
            var module = ParameterModule(node, parameterName, out var parameter);
            var image = this.Image(this.Net(networkId));
            foreach (var sub in module.Objects.SelectMany(obj => obj.Subs.Values).Where(sub => sub.ParameterRef != null))
            {
                var bitOffset = sub.ParameterRef == parameter.UniqueId ? 0u : module.Groups.TryGetValue(sub.ParameterRef, out var group) ? GroupBitOffset(module, group, parameter.UniqueId) : null;
                var channel = bitOffset == null ? null : image.FirstOrDefault(ch => ch.Output == (direction == Direction.Tx) && ch.Node == node && ch.ObjectIndex == sub.Index && ch.ObjectSub == sub.Sub);
                if (channel != null)
                {
                    bits = channel.ByteOffset * 8 + bitOffset.Value;
                    return;
                }
            }

            throw new Fault(ErrorCode.ObjectDoesNotExist, "Parameter " + parameterName + " is not in the process image");
        });
        offset = bits;
        return result;
    }

    // The MN's process image: one ProcessImage element per direction with its size in bytes, and a Channel per entry.
    public Result BuildXMLProcessImage(string networkId, byte nodeId, out string xml)
    {
        string text = null;
        var result = Run(() =>
        {
            this.Node(networkId, nodeId);
            var image = this.Image(this.Net(networkId));
            var builder = new StringBuilder();
            using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("ApplicationProcess");
                foreach (var output in new[] { true, false })
                {
                    var channels = image.Where(ch => ch.Output == output).ToList();
                    writer.WriteStartElement("ProcessImage");
                    writer.WriteAttributeString("type", output ? "output" : "input");
                    writer.WriteAttributeString("size", channels.Select(ch => ch.ByteOffset + (ch.Bits + 7) / 8).DefaultIfEmpty(0u).Max().ToString());
                    foreach (var ch in channels)
                    {
                        writer.WriteStartElement("Channel");
                        writer.WriteAttributeString("Name", $"CN{ch.Node.Id}.0x{ch.ObjectIndex:X4}.0x{ch.ObjectSub:X2}");
                        writer.WriteAttributeString("dataType", ch.DataType.ToString());
                        writer.WriteAttributeString("dataSize", ch.Bits.ToString());
                        writer.WriteAttributeString("PIOffset", $"0x{ch.ByteOffset:X4}");
                        writer.WriteAttributeString("BitOffset", "0x00");
                        writer.WriteAttributeString("MNObject", $"0x{ch.MnIndex:X4}/0x{ch.MnSub:X2}");
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            text = builder.ToString();
        });
        xml = text;
        return result;
    }

    private void Map(Node node, Direction direction, ushort channel, ushort position, uint index, byte? subIndex, ushort fromNode)
    {
        var obj = Object(node, index);
        var source = subIndex == null ? obj : Sub(obj, subIndex.Value);
        var bits = Values.Bits(source.DataType);
        if (bits == 0 || !(source.Pdo == PDOMapping.Default || source.Pdo == PDOMapping.Optional || source.Pdo == (direction == Direction.Rx ? PDOMapping.Rpdo : PDOMapping.Tpdo)))
        {
            throw new Fault(ErrorCode.ObjectCannotBeMapped, $"0x{index:X4}/0x{subIndex ?? 0:X2} of node {node.Id} cannot be mapped to this channel");
        }

        var map = MappingObject(node, direction, channel);
        var entry = EnsureSub(map, Position(position));
        entry.Actual = Values.Hex((ulong)bits << 48 | (ulong)(subIndex ?? 0) << 16 | index, entry.DataType);
        Renumber(map);
        var communication = node.Find(map.Index - 0x200);
        if (communication != null && communication.Subs.TryGetValue(1, out var source1))
        {
            source1.Actual = fromNode.ToString();
        }
    }

    private static OdObject MappingObject(Node node, Direction direction, ushort channel) =>
        node.Find((direction == Direction.Rx ? 0x1600u : 0x1A00u) + channel) ?? throw new Fault(ErrorCode.ChannelDoesNotExist, $"Channel {channel} ({direction}) does not exist on node {node.Id}");

    // Mapping objects 0x16xx/0x1Axx, or with communication: also 0x14xx/0x18xx.
    private static bool IsChannelObject(uint index, bool mappingOnly)
    {
        var kind = index & 0xFF00;
        return kind == 0x1600 || kind == 0x1A00 || (!mappingOnly && (kind == 0x1400 || kind == 0x1800));
    }

    private static byte Position(ushort position) => position >= 1 && position <= 254 ? (byte)position : throw new Fault(ErrorCode.MappingPositionInvalid, "Mapping position " + position + " is invalid");

    // Entries are packed: each one's frame offset follows the one before; the entry count is the last used position.
    private static void Renumber(OdObject map)
    {
        ulong offset = 0;
        var last = 0;
        foreach (var entry in map.Subs.Values.Where(sub => sub.Sub > 0))
        {
            var value = Values.Entry(entry);
            if (value != 0)
            {
                entry.Actual = Values.Hex(value & ~(0xFFFFUL << 32) | (offset & 0xFFFF) << 32, entry.DataType);
                offset += value >> 48;
                last = entry.Sub;
            }
        }

        SetCount(map, last);
    }

    private static void SetCount(OdObject map, int count) => Sub(map, 0).Actual = Values.Hex((ulong)count, Sub(map, 0).DataType);

    // The entries of every enabled node's channels that the MN sends (receive channels fed by PReq, or by the MN's
    // PRes when chained) or receives (transmit channels), laid out in node order with each entry aligned to its size.
    // With the generate setting active, the MN's own channels are rebuilt from it, on objects of its dynamic channels.
    private List<ImageChannel> Image(NetworkData net)
    {
        var image = new List<ImageChannel>();
        foreach (var node in net.Nodes.Values.Where(node => node.Id != MnId && node.Enabled))
        {
            foreach (var map in node.Objects.Values.Where(obj => IsChannelObject(obj.Index, true)))
            {
                var output = map.Index < 0x1A00;
                var target = node.Id;
                if (output)
                {
                    var source = node.Find(map.Index - 0x200)?.Subs.TryGetValue(1, out var sub) == true ? Values.Number(sub.Effective) ?? 0 : 0;
                    if (source != 0 && source != MnId)
                    {
                        continue;
                    }

                    target = source == MnId ? (byte)0 : node.Id;
                }

                var count = Values.Number(Sub(map, 0).Effective) ?? 0;
                foreach (var entry in map.Subs.Values.Where(sub => sub.Sub > 0 && sub.Sub <= count))
                {
                    var value = Values.Entry(entry);
                    if (value != 0)
                    {
                        var obj = Object(node, (uint)(value & 0xFFFF));
                        var objectSub = (byte)(value >> 16);
                        image.Add(new ImageChannel
                        {
                            Output = output, Node = node, MappingIndex = map.Index, Position = entry.Sub, ObjectIndex = obj.Index, ObjectSub = objectSub,
                            DataType = (objectSub == 0 && obj.Subs.Count == 0 ? obj : Sub(obj, objectSub)).DataType, Bits = (uint)(value >> 48), FrameOffset = (uint)(value >> 32) & 0xFFFF, Target = target
                        });
                    }
                }
            }
        }

        foreach (var output in new[] { true, false })
        {
            uint offset = 0;
            foreach (var ch in image.Where(ch => ch.Output == output))
            {
                var shared = ch.Target == 0 ? image.FirstOrDefault(other => other.Output && other.Target == 0 && other.FrameOffset == ch.FrameOffset && other.Bits == ch.Bits) : ch;
                if (shared != ch)
                {
                    ch.ByteOffset = shared.ByteOffset;
                    continue;
                }

                var size = (ch.Bits + 7) / 8;
                var align = size == 1 || size == 2 || size == 4 || size == 8 ? size : 1;
                ch.ByteOffset = (offset + align - 1) / align * align;
                offset = ch.ByteOffset + size;
            }
        }

        if (net.ActiveConfiguration != null && net.Configurations[net.ActiveConfiguration].ContainsKey(GenerateMnMapping) && net.Nodes.TryGetValue(MnId, out var mn))
        {
            GenerateMnChannels(mn, image);
        }

        return image;
    }

    private static void GenerateMnChannels(Node mn, List<ImageChannel> image)
    {
        foreach (var obj in mn.Objects.Values.Where(obj => IsChannelObject(obj.Index, false) && obj.Subs.ContainsKey(0)))
        {
            var isMapping = IsChannelObject(obj.Index, true);
            foreach (var sub in obj.Subs.Values.Where(sub => isMapping || sub.Sub == 1))
            {
                sub.Actual = Values.Hex(0, sub.DataType);
            }
        }

        var used = new Dictionary<DynamicChannel, uint>();
        var channels = new Dictionary<Tuple<bool, byte>, OdObject>();
        foreach (var ch in image)
        {
            var shared = image.First(other => other.Output == ch.Output && other.ByteOffset == ch.ByteOffset && other.Target == ch.Target && (ch.Target == 0 || other == ch));
            if (shared != ch)
            {
                ch.MnIndex = shared.MnIndex;
                ch.MnSub = shared.MnSub;
                continue;
            }

            var dynamic = mn.DynamicChannels.FirstOrDefault(dc => dc.DataType == ch.DataType && Allocated(dc, used) < Capacity(dc)
                && (ch.Output ? dc.Access == DynamicChannelAccessType.WriteOnly || dc.Access == DynamicChannelAccessType.ReadWriteOutput : dc.Access == DynamicChannelAccessType.ReadOnly || dc.Access == DynamicChannelAccessType.ReadWriteInput))
                ?? throw new Fault(ErrorCode.NoDynamicChannel, $"The MN has no free {(ch.Output ? "output" : "input")} channel of type {ch.DataType} for node {ch.Node.Id}");
            var number = Allocated(dynamic, used);
            used[dynamic] = number + 1;
            ch.MnIndex = dynamic.StartIndex + number / 254;
            ch.MnSub = (byte)(number % 254 + 1);

            var key = Tuple.Create(ch.Output, ch.Target);
            if (!channels.TryGetValue(key, out var map))
            {
                map = MnChannel(mn, ch.Output, channels.Keys.Count(other => other.Item1 == ch.Output), ch.Target);
                channels.Add(key, map);
            }

            var count = (int)Values.Entry(Sub(map, 0)) + 1;
            var entry = EnsureSub(map, Position((ushort)count));
            entry.Actual = Values.Hex((ulong)ch.Bits << 48 | (ulong)ch.FrameOffset << 32 | (ulong)ch.MnSub << 16 | ch.MnIndex, entry.DataType);
            SetCount(map, count);
        }
    }

    private static uint Allocated(DynamicChannel channel, Dictionary<DynamicChannel, uint> used) => used.TryGetValue(channel, out var number) ? number : 0;

    private static uint Capacity(DynamicChannel channel) => Math.Min(channel.MaxNumber == 0 ? uint.MaxValue : channel.MaxNumber, (channel.EndIndex - channel.StartIndex + 1) * 254);

    // The MN's channel number k (receive 0x1400/0x1600, transmit 0x1800/0x1A00), made when the MN lacks it.
    private static OdObject MnChannel(Node mn, bool output, int k, byte target)
    {
        var communicationIndex = (output ? 0x1800u : 0x1400u) + (uint)k;
        if (k > 0xFF)
        {
            throw new Fault(ErrorCode.ChannelDoesNotExist, "The MN has no channel left");
        }

        if (!mn.Objects.TryGetValue(communicationIndex, out var communication))
        {
            communication = NewObject(communicationIndex, ObjectType.Record, $"PDO_{(output ? "Tx" : "Rx")}CommParam_{k:X2}h_REC");
            AddSub(communication, 0, "NumberOfEntries", PlkDataType.UNSIGNED8, AccessType.Const, "2");
            AddSub(communication, 1, "NodeID_U8", PlkDataType.UNSIGNED8, AccessType.Rw, "0");
            AddSub(communication, 2, "MappingVersion_U8", PlkDataType.UNSIGNED8, AccessType.Rw, "0");
            mn.Objects.Add(communicationIndex, communication);
        }

        if (!mn.Objects.TryGetValue(communicationIndex + 0x200, out var map))
        {
            map = NewObject(communicationIndex + 0x200, ObjectType.Array, $"PDO_{(output ? "Tx" : "Rx")}MappParam_{k:X2}h_AU64");
            AddSub(map, 0, "NumberOfEntries", PlkDataType.UNSIGNED8, AccessType.Rw, "0");
            AddSub(map, 1, "ObjectMapping", PlkDataType.UNSIGNED64, AccessType.Rw, "0x0000000000000000");
            mn.Objects.Add(map.Index, map);
        }

        EnsureSub(communication, 1).Actual = target.ToString();
        return map;
    }

    private static OdObject NewObject(uint index, ObjectType type, string name) => new OdObject { Index = index, Type = type, Name = name, Pdo = PDOMapping.No };

    private static void AddSub(OdObject obj, byte subIndex, string name, PlkDataType dataType, AccessType access, string defaultValue) =>
        obj.Subs.Add(subIndex, new OdObject { Index = obj.Index, Sub = subIndex, Type = ObjectType.Variable, Name = name, DataType = dataType, Access = access, Pdo = PDOMapping.No, Default = defaultValue });
}
