// Stand-in for the openCONFIGURATOR core: the build of the concise device configuration (CDC), as text and as
// the bytes of a POWERLINK CDC.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

public partial class OpenConfiguratorCore
{
    // Binary layout, little endian: UNSIGNED32 entry count, then per entry UNSIGNED16 index, UNSIGNED8 sub-index,
    // UNSIGNED32 data size and the data. The MN's configuration carries each enabled node's own configuration,
    // laid out the same way, as entry 0x1F22/node id. The text lists the same entries, one node after the other.
    public Result BuildConfiguration(string networkId, out string configuration, ByteCollection binary)
    {
        string text = null;
        var result = Run(() =>
        {
            var net = this.Net(networkId);
            var mn = this.Node(networkId, MnId);
            this.Image(net);
            Prepare(net, mn);
            var builder = new StringBuilder();
            var nodeConfigurations = new List<CdcEntry>();
            foreach (var node in net.Nodes.Values.Where(node => node.Id != MnId && node.Enabled))
            {
                nodeConfigurations.Add(new CdcEntry(0x1F22, node.Id, Concise(node, Entries(node), builder), "configuration of node " + node.Id));
            }

            binary.AddRange(Concise(mn, Entries(mn).Concat(nodeConfigurations), builder));
            text = builder.ToString();
        });
        configuration = text;
        return result;
    }

    // Network-wide values of the MN go to the nodes; the MN gets every node's assignment and PRes timeout.
    private static void Prepare(NetworkData net, Node mn)
    {
        foreach (var node in net.Nodes.Values.Where(node => node.Id != MnId && node.Enabled))
        {
            Propagate(mn.Find(0x1006), node.Find(0x1006));
            foreach (byte subIndex in new[] { 8, 9 })
            {
                OdObject from = null, to = null;
                mn.Find(0x1F98)?.Subs.TryGetValue(subIndex, out from);
                node.Find(0x1F98)?.Subs.TryGetValue(subIndex, out to);
                Propagate(from, to);
            }
        }

        var assignments = mn.Find(0x1F81);
        var timeouts = mn.Find(0x1F92);
        foreach (var node in net.Nodes.Values)
        {
            if (assignments != null)
            {
                var entry = EnsureSub(assignments, node.Id);
                entry.Actual = Values.Hex(node.Enabled ? node.Assignments : 0, entry.DataType);
            }

            if (timeouts != null && node.Id != MnId && node.Enabled && node.PResTimeout > 0)
            {
                var entry = EnsureSub(timeouts, node.Id);
                entry.Actual = Values.Hex(node.PResTimeout, entry.DataType);
            }
        }
    }

    private static void Propagate(OdObject from, OdObject to)
    {
        if (to != null && !string.IsNullOrEmpty(from?.Actual))
        {
            to.Actual = from.Actual;
        }
    }

    // The node's writable values that are set, in index order; a changed mapping channel is written as: entry count
    // 0, its entries, then its entry count. Objects of disabled modules are left out.
    private static IEnumerable<CdcEntry> Entries(Node node)
    {
        foreach (var obj in node.AllObjects())
        {
            if (IsChannelObject(obj.Index, true))
            {
                if (obj.Subs.Values.All(sub => string.IsNullOrEmpty(sub.Actual)))
                {
                    continue;
                }

                var count = Values.Entry(Sub(obj, 0));
                yield return Encode(node, Sub(obj, 0), "0");
                foreach (var entry in obj.Subs.Values.Where(sub => sub.Sub > 0 && sub.Sub <= count))
                {
                    yield return Encode(node, entry, entry.Effective);
                }

                if (count > 0)
                {
                    yield return Encode(node, Sub(obj, 0), count.ToString());
                }

                continue;
            }

            foreach (var item in obj.Subs.Count == 0 ? new[] { obj } : obj.Subs.Values.ToArray())
            {
                if ((item.Module != null && !item.Module.Enabled) || item.Access == AccessType.Ro || item.Access == AccessType.Const)
                {
                    continue;
                }

                var value = item.ParameterRef != null ? ParameterValue(item) ?? item.Actual : item.Actual;
                if (!string.IsNullOrEmpty(value))
                {
                    yield return Encode(node, item, value);
                }
            }
        }
    }

    private static CdcEntry Encode(Node node, OdObject obj, string value)
    {
        var dataType = obj.DataType;
        if (Values.IsText(dataType))
        {
            var text = value.Trim('\'');
            return new CdcEntry(obj.Index, obj.Sub, dataType == PlkDataType.UNICODE_STRING ? Encoding.Unicode.GetBytes(text) : Encoding.ASCII.GetBytes(text), text);
        }

        var number = dataType == PlkDataType.IP_ADDRESS && value.Contains('.') && IPAddress.TryParse(value, out var address)
            ? address.GetAddressBytes().Aggregate(0UL, (sum, part) => sum << 8 | part)
            : Values.Number(value);
        var bytes = Values.Bits(dataType) / 8;
        if (number == null || bytes == 0)
        {
            throw new Fault(ErrorCode.InvalidValue, $"Value '{value}' of 0x{obj.Index:X4}/0x{obj.Sub:X2} ({dataType}) on node {node?.Id} cannot be encoded");
        }

        var raw = dataType == PlkDataType.REAL32 ? System.BitConverter.ToUInt32(System.BitConverter.GetBytes((float)number.Value), 0)
            : dataType == PlkDataType.REAL64 ? System.BitConverter.ToUInt64(System.BitConverter.GetBytes((double)number.Value), 0)
            : Values.Raw(number.Value);
        var data = new byte[bytes];
        for (var i = 0; i < bytes; i++)
        {
            data[i] = (byte)(raw >> (8 * i));
        }

        return new CdcEntry(obj.Index, obj.Sub, data, dataType == PlkDataType.REAL32 || dataType == PlkDataType.REAL64 ? number.Value.ToString(CultureInfo.InvariantCulture) : Values.Hex(raw, dataType));
    }

    private static byte[] Concise(Node node, IEnumerable<CdcEntry> entries, StringBuilder text)
    {
        var list = entries.ToList();
        var bytes = new List<byte>();
        AddLittleEndian(bytes, (ulong)list.Count, 4);
        text.AppendLine($"// Node {node.Id} ({node.Name}): {list.Count} entries");
        foreach (var entry in list)
        {
            AddLittleEndian(bytes, entry.Index, 2);
            bytes.Add(entry.Sub);
            AddLittleEndian(bytes, (ulong)entry.Data.Length, 4);
            bytes.AddRange(entry.Data);
            text.AppendLine($"{entry.Index:X4}\t{entry.Sub:X2}\t{entry.Data.Length:X8}\t{entry.Shown}");
        }

        text.AppendLine();
        return bytes.ToArray();
    }

    private static void AddLittleEndian(List<byte> bytes, ulong value, int size)
    {
        for (var i = 0; i < size; i++)
        {
            bytes.Add((byte)(value >> (8 * i)));
        }
    }

    private class CdcEntry
    {
        public CdcEntry(uint index, byte sub, byte[] data, string shown)
        {
            this.Index = index;
            this.Sub = sub;
            this.Data = data;
            this.Shown = shown;
        }

        public uint Index { get; }

        public byte Sub { get; }

        public byte[] Data { get; }

        public string Shown { get; }
    }
}
