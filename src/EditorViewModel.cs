/*
 * Static helpers for a connector editor that look up, rename and query project devices. Most of
 * them resolve the editor's connector through GetConnectorFromEditor or GetOnlineDeviceAndConnect
 * and return null, an empty string or false when any link in that chain is missing.
 * GetNetworkAdapters connects to the host device, sends the same service repeatedly with the last
 * index received, decodes each adapter record through GetDeviceDetails and
 * GetWStringFromByteArray, and disconnects when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.Core.SystemInstances;
using _3S.CoDeSys.DeviceEditor;
using _3S.CoDeSys.DeviceObject;

namespace MelnoRio.Powerlink {
	public class EditorViewModel {
		// ---------------- Static members ---------------

		public static IEnumerable<string> GetMelnoRioDevices() {
			// Vendor matching is a case-insensitive substring test; each match becomes a line such
			// as "Device: <name> ID - <id> From - <vendor>", and ToList runs the query at once.
			var devices = APEEnvironment.DeviceRepository.GetAllDevices();
			var vendor = "MelnoRio".ToLowerInvariant();
			return (devices
					.Cast<IDeviceDescription>()
					.Where(dev => dev.DeviceInfo.Vendor.ToLowerInvariant().Contains(vendor))
					.Select(device => new {device, deviceId = device.DeviceIdentification.Id})
					.Select(a => new {a, deviceName = a.device.DeviceInfo.Name})
					.Select(a => new {a, deviceVendor = a.a.device.DeviceInfo.Vendor})
					.Select(a => "Device: " + a.a.deviceName + " ID - " + a.a.a.deviceId + " From - " + a.deviceVendor))
					.ToList();
		}

		/// <summary>
		/// Read again on every use, so it follows whichever project is primary at the time.
		/// </summary>
		private static int primaryProjectHandle => Engine.Projects.PrimaryProject.Handle;

		public static string GetConnectorName(IConnectorEditor connectorEditor) {
			var connector = GetConnectorFromEditor(connectorEditor);
			return connector == null ? string.Empty : connector.GetDeviceObject().MetaObject.Name;
		}

		public static IConnector GetConnectorFromEditor(IConnectorEditor editor) {
			if (editor == null || editor.ConnectorEditorFrame == null) {
				return null;
			}
			var frame = editor.ConnectorEditorFrame;
			var id = editor.ConnectorId;
			return frame.GetConnector(id, false);
		}

		/// <summary>
		/// Returns true without renaming when the name is already current, and false when the
		/// device refuses renaming or rejects the name.
		/// </summary>
		public static bool ChangeConnectorName(IConnectorEditor connectorEditor, string newName) {
			var connector = GetConnectorFromEditor(connectorEditor);
			if (connector == null)
				return false;

			var device = connector.GetDeviceObject();
			if (device.MetaObject.Name == newName)
				return true;

			if (!device.CanRename) {
				return false;
			}
			if (!device.CheckName(newName)) {
				return false;
			}

			APEEnvironment.ObjectManager.RenameObject(primaryProjectHandle, device.MetaObject.ObjectGuid, newName);
			return true;
		}


		/// <summary>
		/// Only the first property of each object is checked; objects with no properties or a
		/// non-device first property are skipped.
		/// </summary>
		public static IEnumerable<string> GetListOfPowerlinkMasters() {
			var om = APEEnvironment.ObjectManager;
			return(from guid in om.GetAllObjects(primaryProjectHandle) 
				   let mos = om.GetMetaObjectStub(primaryProjectHandle, guid)
				   where mos.Properties.Length > 0
				   where mos.Properties[0] is IDeviceProperty
				   where ((IDeviceProperty)mos.Properties[0]).DeviceIdentification.Type == 40000
				   select mos.Name);
		}

		/// <summary>
		/// Throws if the editor yields no connector, since the result of GetConnectorFromEditor is
		/// used without a null check.
		/// </summary>
		public static void GetAllParametersAndCheck(IConnectorEditor connectorEditor) {
			var parameterSet = GetConnectorFromEditor(connectorEditor).HostParameterSet;
			foreach (IParameter parameter in parameterSet.Cast<IParameter>().Where(parameter => parameter.HasSubElements))
				foreach (var unused in parameter.SubElements.Cast<IDataElement>()) { }
		}

		public static IEnumerable<NetworkAdaptorDetails> GetNetworkAdapters(IConnectorEditor connectorEditor) {
			var onlineDevice = GetOnlineDeviceAndConnect(connectorEditor);
			if (onlineDevice == null)
				return null;

			var adapters = new List<NetworkAdaptorDetails>();
			// Starts at 0, and each reply's tag 18 replaces it so the next request continues from
			// there.
			uint lastIndex = 0;
			var allIndexesRead = false;

			// The device stays connected until every batch is read; status 27 asks for the next one.
			try {
				while (!allIndexesRead) {
					var serviceWriter = onlineDevice.CreateService(0x166B0150, 1);
					serviceWriter.AddDataTag(18, ContentAlignment.Align40).Write(lastIndex);
					var serviceReader = onlineDevice.ExecuteService(serviceWriter);

					foreach (var currentTagReader in serviceReader) {
						if (!currentTagReader.IsDataTag)
							continue;

						switch (currentTagReader.TagId) {
							case 1:
								var tagValue = currentTagReader.ReadUShort();
								switch (tagValue) {
									case 0:
										allIndexesRead = true;
										break;
									case 27:
										allIndexesRead = false;
										break;
									default:
										// Returning from inside the try still runs the finally
										// block, so the device is disconnected on this path too.
										return null;
								}
								break;
							case 17:
								var details = GetDeviceDetails(currentTagReader, serviceReader);
								adapters.Add(details);
								break;
							case 18:
								lastIndex = currentTagReader.ReadUInt();
								break;
							case 65407:
								currentTagReader.ReadUShort();
								allIndexesRead = true;
								break;
							default:
								// An unexpected tag aborts the whole read; the finally block still
								// disconnects.
								throw new Exception($"Unkown Reply Tag: {currentTagReader.TagId:X}");
						}
					}
				}
			} finally {
				if (onlineDevice.IsConnected)
					onlineDevice.Disconnect();
			}

			return adapters;
		}

		private static NetworkAdaptorDetails GetDeviceDetails(IServiceTagReader currentTagReader, IServiceReader serviceReader) {
			// A record is a fixed 1078-byte layout: 16 skipped, 512 name, 512 description, 6 MAC,
			// 32 reserved; reading them in this order is required.
			currentTagReader.ReadBytes(16); // Skip Guid
			var name = GetWStringFromByteArray(currentTagReader.ReadBytes(512), serviceReader.ByteOrder);
			var description = GetWStringFromByteArray(currentTagReader.ReadBytes(512), serviceReader.ByteOrder);
			// Each byte becomes two hex digits joined by dashes, so bytes 0A FF 01 ... give
			// "0A-FF-01-...".
			var macAddress = currentTagReader.ReadBytes(6).Select(b => b.ToString("X2")).Aggregate((a, b) => $"{a}-{b}");
			currentTagReader.ReadBytes(32); // Skip reserve region
			return new NetworkAdaptorDetails { Name = name, MacAddress = macAddress, Description = description };
		}


		private static IOnlineDevice GetOnlineDeviceAndConnect(IConnectorEditor connectorEditor) {
			if (connectorEditor == null)
				return null;

			var frame = connectorEditor.ConnectorEditorFrame;
			var id = connectorEditor.ConnectorId;
			// Connectors that are not IConnector3 cannot reach their host, so they yield no online
			// device.
			var connector = frame.GetConnector(id, false) as IConnector3;
			if (connector == null)
				return null;

			var guid = connector.GetHost().MetaObject.ObjectGuid;
			if (guid == Guid.Empty)
				return null;

			var onlineDevice = APEEnvironment.OnlineManager.CreateOnlineDevice(guid);
			if (onlineDevice == null)
				return null;

			try {
				onlineDevice.Connect();
			} catch (Exception e) when (e is DeviceNotConnectedException || e is InvalidOnlineConfigException || e is TargetMismatchException2) {
				Engine.MessageService.Error(e.Message);
				return null;
			}
			return onlineDevice.IsConnected ? onlineDevice : null;
		}

		private static string GetWStringFromByteArray(byte[] bytes, TargetByteOrder byteOrder) {
			if (bytes == null || bytes.Length < 2)
				return string.Empty;

			// Scans two-byte units for the first 0x0000 terminator; for little-endian bytes 41 00
			// 00 00, i is 1 and the text is decoded from the first two bytes, giving "A".
			for (var i = 0; i < bytes.Length / 2; i++) {
				if (bytes[i * 2] != 0x0 || bytes[i * 2 + 1] != 0x0) continue;

				switch (byteOrder) {
					case TargetByteOrder.LittleEndian:
						return Encoding.Unicode.GetString(bytes, 0, i * 2);
					case TargetByteOrder.BigEndian:
						return Encoding.BigEndianUnicode.GetString(bytes, 0, i * 2);
					default:
						return string.Empty;

				}
			}
			// Text with no terminator inside the buffer, an unknown byte order or fewer than two
			// bytes all give an empty string.
			return string.Empty;
		}
	}
}
