// Start program: does the host's part for the plug-in on the host stand-in. It installs the devices, opens a
// project and then reads commands, one a line, printing what the host would show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using _3S.CoDeSys.Controls.Controls;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Host;

namespace MelnoRio.Powerlink.Example
{
    internal static class Program
    {
        private const string Commands = "tree | catalog <parent> | add <device> <name> [<parent>] | paste <name> <parent> | remove <name> | update <name> <device> | " +
                                        "edit <name> | login | logout | build | reload | show <name> | quit";
        private static readonly StandInHost Host = new StandInHost();
        /// <summary>
        /// The one editor window open at a time, or null when none is open; its FormClosed handler
        /// clears it.
        /// </summary>
        private static Form window;

        /// <summary>
        /// Windows Forms controls and the editor pages need a single-threaded apartment on the main
        /// thread.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Without a project folder there is nothing to open, so only the usage line is
            // printed.
            if (args.Length == 0)
            {
                Console.WriteLine("arguments: <project folder> [XDD/XDC files to install...]");
                return;
            }
            // The host is started with the assembly that holds PowerlinkCodesysSystemInterface
            // before any device description is installed or the project is opened.
            Host.Start(typeof(PowerlinkCodesysSystemInterface).Assembly);
            // The two device descriptions are read from a "devices" folder next to the executable
            // and installed before the files given as arguments.
            var devices = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices");
            Host.InstallDeviceDescription(Path.Combine(devices, "plc.devdesc.xml"));
            Host.InstallDeviceDescription(Path.Combine(devices, "master.devdesc.xml"));
            foreach (var file in args.Skip(1))
                Host.InstallDeviceFile(file);
            foreach (var device in Host.InstalledDevices)
                Console.WriteLine($"installed \"{device.DeviceIdentification.Id}\" ({device.DeviceInfo.Name})");
            // The project file is always Project.project inside the given folder.
            Host.OpenProject(Path.Combine(args[0], "Project.project"));
            Console.WriteLine($"project {Path.Combine(Path.GetFullPath(args[0]), "Project.project")}; commands: {Commands}");
            // NextLine returns null at end of input, which ends the loop; the quit command ends it
            // too.
            for (var line = NextLine(); line != null; line = NextLine())
            {
                // Closing the window before each command runs its FormClosed handler, which closes
                // the editor, so the command works on what the editor saved.
                window?.Close();
                // A quoted run becomes one word without its quotes; anything else splits on
                // whitespace. Example: add "My Device" Node1 gives add, My Device, Node1.
                var words = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Cast<Match>().Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
                try
                {
                    // A blank line gives no words and is skipped; Run returns false only for quit.
                    if (words.Length > 0 && !Run(words)) break;
                }
                catch (KeyNotFoundException e)
                {
                    // A KeyNotFoundException prints only its message, while any other exception
                    // prints in full with its stack trace, for example the
                    // IndexOutOfRangeException from a missing argument.
                    Console.WriteLine(e.Message);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            window?.Close();
        }

        // Shows the messages of the last step, then waits for the next command while the open editor window stays live.
        private static string NextLine()
        {
            // The step's messages are printed and then both message lists are cleared, so the next
            // step shows only its own messages.
            foreach (var message in Host.Messages)
                Console.WriteLine("  " + message);
            Host.MessageService.Shown.Clear();
            Host.MessageStorage.Messages.Clear();
            Console.Write("> ");
            // The line is read on a worker task so this thread can pump window events every 20 ms,
            // which keeps an open editor window responsive while the prompt waits.
            var read = Task.Run(() => Console.ReadLine());
            while (!read.Wait(20))
                Application.DoEvents();
            // Redirected input is not echoed by the console, so the line is written out to keep
            // the transcript readable.
            if (Console.IsInputRedirected) Console.WriteLine(read.Result);
            return read.Result;
        }

        private static bool Run(string[] a)
        {
            switch (a[0])
            {
                case "tree":
                    // Depth is keyed by object guid, with Guid.Empty at 0. Each parent must come
                    // before its children in ProjectObjects, or the lookup throws. Example: a root
                    // gets depth 1 and two spaces, its child depth 2 and four spaces.
                    var depth = new Dictionary<Guid, int> { [Guid.Empty] = 0 };
                    foreach (var meta in Host.ProjectObjects)
                    {
                        depth[meta.ObjectGuid] = depth[meta.ParentObjectGuid] + 1;
                        Console.WriteLine(new string(' ', 2 * depth[meta.ObjectGuid]) + meta.Name + (meta.Object is IDeviceObject d ? $" ({d.DeviceInfo.Name})" : ""));
                    }
                    break;
                case "catalog":
                    foreach (var device in Host.ListCatalogue(a[1]))
                        Console.WriteLine($"  \"{device.DeviceIdentification.Id}\" ({device.DeviceInfo.Name})");
                    break;
                case "add":
                    // The optional parent is the fourth word and becomes null when absent: add X
                    // Node1 calls AddDevice("X", null, "Node1"). A null result is reported as
                    // cancelled.
                    Console.WriteLine(Host.AddDevice(a[1], a.ElementAtOrDefault(3), a[2]) == null ? "cancelled" : "added " + a[2]);
                    break;
                case "paste":
                    var pasted = Host.Paste(a[1], a[2]);
                    // The printed name is the one the pasted object carries.
                    Console.WriteLine(pasted == null ? "cancelled" : "pasted " + pasted.MetaObject.Name);
                    break;
                case "remove":
                    Console.WriteLine(Host.Remove(a[1]) ? "removed " + a[1] : "cancelled");
                    break;
                case "update":
                    Host.UpdateDevice(a[1], a[2]);
                    Console.WriteLine($"updated {a[1]}");
                    break;
                case "edit":
                    Edit(a[1]);
                    break;
                case "login":
                case "logout":
                    // Only top-level device objects are logged in or out. Their names are copied
                    // into a list first, so ProjectObjects is not enumerated while Login or Logout
                    // runs.
                    foreach (var root in Host.ProjectObjects.Where(m => m.ParentObjectGuid == Guid.Empty && m.Object is IDeviceObject).Select(m => m.Name).ToList())
                    {
                        if (a[0] == "login") Host.Login(root);
                        else Host.Logout(root);
                        // The connection state is read back after each call.
                        Console.WriteLine($"{root}: {(Host.IsConnected(root) ? "online" : "offline")}");
                    }
                    break;
                case "build":
                    Host.Build();
                    Console.WriteLine("build done");
                    break;
                case "reload":
                    Host.ReloadProject();
                    Console.WriteLine("project reloaded");
                    break;
                case "show":
                    // A named object that is not a device throws InvalidCastException, which Main
                    // prints in full.
                    foreach (var connector in ((IDeviceObject)Host.Find(a[1]).Object).Connectors)
                    {
                        Console.WriteLine($"  connector {connector.ModuleType} ({connector.ConnectorRole})");
                        foreach (IParameter parameter in connector.HostParameterSet)
                            Console.WriteLine($"    0x{parameter.Id:X8} {parameter.VisibleName} = {Shorten(Value(parameter), 100)}");
                    }
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("commands: " + Commands);
                    break;
            }
            return true;
        }

        // Opens the device editor in a window, one tab per page, as the host arranges them; closing the window saves.
        private static void Edit(string name)
        {
            var editor = Host.OpenEditor(name);
            var tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (var page in editor.Pages)
            {
                page.Control.Dock = DockStyle.Fill;
                tabs.TabPages.Add(new TabPage(page.PageName) { Controls = { page.Control } });
            }
            // The window is kept in the field so the next command can close it.
            window = new Form { Text = name, Width = 900, Height = 600, Controls = { tabs } };
            window.FormClosed += (s, e) =>
            {
                // Closing the editor here saves the pages, and clearing the field tells Main there
                // is no window left to close.
                Host.CloseEditor(editor);
                window = null;
                Console.WriteLine($"{name}: editor closed and saved");
            };
            // Show is not modal, so control returns to the prompt while the window stays open.
            window.Show();
            // Each tab is selected in turn and events are pumped, so its page is shown before its
            // controls are read. The summary is cut to 240 characters.
            foreach (TabPage tab in tabs.TabPages)
            {
                tabs.SelectedTab = tab;
                Application.DoEvents();
                Console.WriteLine($"  [{tab.Text}] " + Shorten(string.Join(", ", Shown(tab)), 240));
            }
        }

        // The values a page shows in its input controls.
        private static IEnumerable<string> Shown(Control control) => control.Controls.Cast<Control>().SelectMany(c =>
        {
            // A control with an empty name is treated as a container, and its children are
            // searched.
            if (c.Name == "") return Shown(c);
            // The control type suffix is stripped to form the label, so AddressNumericUpDown
            // becomes Address.
            var label = Regex.Replace(c.Name, "(NumericUpDown|CheckBox|TextBox|ComboBox|ListView|IpAddress|DataGridView|MultiColumnCheckedList)$", "");
            switch (c)
            {
                // The first matching case wins; a named control of any other type is searched for
                // children.
                case IPAddressControl ip: return new[] { $"{label}={ip.Text}" };
                case NumericUpDown n: return new[] { $"{label}={n.Value}" };
                case CheckBox b: return new[] { $"{label}={b.Checked}" };
                case TextBoxBase t: return new[] { $"{label}='{t.Text}'" };
                case ComboBox box: return new[] { $"{label}='{box.Text}'" };
                case DataGridView grid: return new[] { $"{label}: " + string.Join(" | ", grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(" ", r.Cells.Cast<DataGridViewCell>().Select(cell => cell.FormattedValue)))) };
                case ListView list: return new[] { $"{label}: {list.Items.Count} rows" + string.Concat(list.Items.Cast<ListViewItem>().Select(i => " | " + i.Text)) };
                default: return Shown(c);
            }
        });

        /// <summary>
        /// Nested elements are rendered recursively. Example: a parameter with sub-elements A=1 and
        /// B=2 gives {A=1, B=2}.
        /// </summary>
        private static string Value(IDataElement element) => element.HasSubElements
            ? "{" + string.Join(", ", element.SubElements.Cast<IDataElement>().Select(e => $"{e.VisibleName}={Value(e)}")) + "}"
            : element.Value;

        /// <summary>
        /// Null or short text is returned unchanged. Longer text is cut so the result is exactly
        /// length characters: 150 characters with length 100 gives 97 characters plus "...".
        /// </summary>
        private static string Shorten(string text, int length) => text == null || text.Length <= length ? text : text.Substring(0, length - 3) + "...";
    }
}
