/*
 * Decides whether a modular device from the catalogue is hidden from the Add Device dialog. The
 * main Match overload ensures head settings are cached, then combines four checks: the file list
 * matches the head's, the position is within the module's limits, the head's module limit is not
 * reached, and the per-type instance limit is not reached. Head settings are read from the nearest
 * ancestor device that has an out-type connector. They are stored in instance fields, so they
 * carry over between Match calls on the same factory. The static helpers resolve connectors, count
 * children and read position and address ranges from connector parameters.
 */
using System;
using System.Linq;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;

namespace MelnoRio.Powerlink
{
	/// <summary>
	/// The return value of each Match overload is also written to bDoNotShowDevice, so true means
	/// the device is hidden.
	/// </summary>
	[TypeGuid("{831B7C56-7D54-487E-9A85-F911B02784EA}")]
	public class DeviceCatalogueFactory : IDeviceCatalogueFactory2
	{
		public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
		{
			bDoNotShowDevice = false;
			// This overload never hides a device. The filtering happens only in the overload that
			// takes an AddDeviceContext.
			return false;
		}

		public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
		{
			bDoNotShowDevice = false;

			// If the device isn't modular, return false
			if (mos == null) return false;
			// A description is treated as a module only if it has a connector of the in module
			// type. Devices without one are left visible.
			if (devdesc.Connectors.Cast<IConnector>().All(conn => conn.ModuleType != InConnectorModuleType)) return false;
			// If the conditionals aren't set, read them from the head (if selected item is child/grandchild of head)
			var headValuesMissing = AnyOfTheConditionalValuesFromTheHeadAreNotSet();
			// The head values are re-read only while one of the cached fields is still at its
			// default. The first call therefore always walks to the head.
			if (headValuesMissing) GetConditionalValuesFromHead(mos.ObjectGuid);
			// If the Add Device is behind a device we need to look into that devices node
			var checkDevice = context == AddDeviceContext.Child ? mos.ParentObjectGuid : mos.ObjectGuid;
			// Modular conditions
			var hideDevice = FileListIsDifferent(devdesc);
			// The checks are OR-ed, so the device is hidden if any one of them fails. Each check
			// returns false when it cannot find the data it needs.
			hideDevice |= PositionIsOutsideLimits(devdesc, mos.ObjectGuid, context);
			hideDevice |= MaximumNumberOfModulesExceeded(checkDevice);
			hideDevice |= TooManyOfThisDeviceType(devdesc, checkDevice);
			bDoNotShowDevice = hideDevice;

			return hideDevice;
		}

		#region Modular Conditions
		// Used to determine if we need to go looking for the head conditionals
		private bool AnyOfTheConditionalValuesFromTheHeadAreNotSet()
		{
			// All three fields start at their defaults (0, None, null), so this returns true until
			// a head has supplied non-default values. It also stays true if the head itself lacks
			// any of them.
			return maxModules == 0 || moduleAddressing == Addressing.None || string.IsNullOrEmpty(fileList);
		}
		private bool FileListIsDifferent(IDeviceDescription deviceDescription)
		{
			var headConnector = deviceDescription.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == InConnectorModuleType);
			var fileListParameter = headConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterModuleFileList);
			if (fileListParameter == null) return false;

			// The comparison ignores case. For example, "A.xml" and "a.XML" count as the same
			// list.
			return string.Compare(((IDataElement)fileListParameter).Value, fileList, StringComparison.InvariantCultureIgnoreCase) != 0;
		}
		private bool MaximumNumberOfModulesExceeded(Guid parentIdentifier)
		{
			var moduleCount = NumberOfChildDevices(parentIdentifier);
			// -1 means no parent connector was found, which is not treated as exceeding the limit.
			// Example: with maxModules 4 and 4 existing children, 4 >= 4 hides the device.
			if (moduleCount < 0) return false;
			return moduleCount >= maxModules;
		}
		private bool PositionIsOutsideLimits(IDeviceDescription deviceDescription, Guid selectedIdentifier, AddDeviceContext context)
		{
			var headConn = deviceDescription.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == InConnectorModuleType);
			if (headConn == null) return false;
			var positionRange = GetMinimumAndMaximumPositionValues(headConn);
			if (positionRange == null) return false;

			var minPosition = positionRange.Item1;
			var maxPosition = positionRange.Item2;

			// Check the selected device (is to be parent)
			var nextPosition = context == AddDeviceContext.Child ? GetPositionFromSelectedElement(selectedIdentifier) : GetNextPosition(selectedIdentifier);
			// Both bounds are inclusive. With min 1 and max 8, positions 1 through 8 pass and 9
			// fails.
			return (nextPosition > maxPosition || nextPosition < minPosition);
		}
		private int GetPositionFromSelectedElement(Guid selectedGuid)
		{

			var obj = APEEnvironment.ObjectManager.GetObjectToRead(APEEnvironment.Engine.Projects.PrimaryProject.Handle, selectedGuid);
			var devObj = obj.Object as IDeviceObject;
			var connector = devObj?.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == InConnectorModuleType);
			var positionParam = connector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterPosition);
			// A -1 result falls below any minimum of 0 or more, so PositionIsOutsideLimits then
			// reports the position as out of range.
			if (positionParam == null) return -1;

			return (int)Utilities.ConvertToUInt(((IDataElement)positionParam).Value);
		}
		private int GetNextPosition(Guid parentGuid)
		{
			var numChildren = NumberOfChildDevices(parentGuid);
			// A negative count is passed on unchanged. It is then compared against the limits like
			// any other position.
			if (numChildren < 0) return numChildren;
			var newNum = numChildren + 1;
			// If the parent isn't the head we need to count up again to ignore the head
			if (ParentIsConnector(parentGuid)) newNum += 1;
			return newNum;		
		}
		private bool ParentIsConnector(Guid parentGuid)
		{
			var parentObject = APEEnvironment.ObjectManager.GetObjectToRead(APEEnvironment.Engine.Projects.PrimaryProject.Handle, parentGuid);
			return parentObject.Object is IConnector;
		}

		private bool TooManyOfThisDeviceType(IDeviceDescription deviceDescription, Guid parentGuid)
		{
			// Without the head's multiple-modules flag, each device id may appear only once under
			// the parent. With the flag, the limit comes from the module's own maximum-instances
			// parameter.
			var count = multipleModules ? MaximumNumberOfModules(deviceDescription) : 1;
			// -1 means that parameter is missing, in which case no per-type limit is applied.
			if (count < 0) return false;

			var childrenIds = DeviceIdsInUseUnderParent(parentGuid);
			if (childrenIds == null) return false;
			var id = deviceDescription.DeviceIdentification.Id;
			// Children are matched by device identification id. With a limit of 2 and two children
			// already carrying this id, the count is 2 >= 2, so the device is hidden.
			return childrenIds.Count(dev => dev == id) >= count;
		}

		private int MaximumNumberOfModules(IDeviceDescription deviceDescription)
		{
			var headConn = deviceDescription.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == InConnectorModuleType);
			var maxModulesParam = headConn?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterMaximumInstances);
			if (maxModulesParam == null) return -1;

			var count = Utilities.ConvertToUInt(((IDataElement)maxModulesParam).Value);
			// The parameter value is unsigned. 0 is mapped to 65535, so a maximum of 0 allows up
			// to 65535 instances.
			return count == 0 ? 65535 : (int)count; // Tollerance of 0 means max value
		}
		#endregion

		#region Conditional values and there methods
		/// <summary>
		/// A device with a connector of the out type is treated as a head, as shown in
		/// GetModularDeviceHead. A description with a connector of the in type is treated as a
		/// module.
		/// </summary>
		private const uint InConnectorModuleType = 0xD904;
		private const uint OutConnectorModuleType = 0xD905;

		/// <summary>
		/// These ids are looked up in a connector's HostParameterSet. The head-side ids (MaxModules
		/// through HeadFileList) are read from the head's out connector. Position, address,
		/// instance and module file list ids are read from a module's in connector.
		/// </summary>
		private const long ParameterPosition = 0x8001002;
		private const long ParameterMaxModules = 0x8002001;
		private const long ParameterUnusedSlots = 0x8002002;
		internal const long ParameterMultipleModules = 0x8002003;
		private const long ParameterModuleAddressing = 0x8002004;
		private const long ParameterHeadFileList = 0x8002005;
		private const long ParameterMinimumAddress = 0x8003002;
		private const long ParameterMaximumAddress = 0x8003003;
		private const long ParameterMinimumPosition = 0x8003004;
		private const long ParameterMaximumPosition = 0x8003005;
		internal const long ParameterMaximumInstances = 0x8003006;
		private const long ParameterModuleFileList = 0x8003007;

		/// <summary>
		/// These are cached from the head by GetConditionalValuesFromHead. They keep their previous
		/// value whenever the matching parameter is absent.
		/// </summary>
		private uint maxModules;
		private bool unusedSlots;
		private bool multipleModules;

		private Addressing moduleAddressing;
		/// <summary>
		/// Values are parsed case-insensitively from the parameter's enumeration visible name, so
		/// the member names must match those names.
		/// </summary>
		public enum Addressing
		{
			None     = 0,
			position = 1,
			manual   = 2,
		}

		private string fileList;
		private void GetConditionalValuesFromHead(Guid parentIdentifier)
		{
			var headObject = GetModularDeviceHead(parentIdentifier);
			// If no head is found, all cached fields stay as they were. A missing out connector
			// gives null, and each getter then returns without changing anything.
			if (headObject == null) return;
			var deviceObj = headObject.Object as IDeviceObject;
			var connector = deviceObj?.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == OutConnectorModuleType);
			GetMaxModules(         connector);
			GetUnusedSlots(        connector);
			GetMultipleModules(    connector);
			GetModuleAddressing(   connector);
			GetFileList(           connector);
		}
		/// <summary> Gets the first head of a module given a guid of selected item. </summary>
		public static IMetaObject GetModularDeviceHead(Guid objectIdentifier) {
			if (objectIdentifier == Guid.Empty) return null;
			var objectManager = APEEnvironment.ObjectManager;
			var handle        = APEEnvironment.Engine.Projects.PrimaryProject.Handle;

			var headIdentifier = objectIdentifier;
			var parent = objectManager.GetObjectToRead(handle, objectIdentifier);
			var parentIsHead = false;

			while (!parentIsHead)
			{
				if (headIdentifier == Guid.Empty) break ;
				parent = objectManager.GetObjectToRead(handle, headIdentifier);
				headIdentifier = parent.ParentObjectGuid;

				var devObj     = parent.Object as IDeviceObject;
				if (devObj != null) parentIsHead = devObj.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == OutConnectorModuleType);
			}
			return parentIsHead ? parent : null;
		}
		public static Addressing GetModuleAddressingMode(IConnector headConnector)
		{
			var moduleAddressingParam = headConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterModuleAddressing);
			if (moduleAddressingParam == null) return Addressing.None;
			// Returns None when there is no parameter or the visible name does not parse.
			return !Enum.TryParse(((IDataElement)moduleAddressingParam).EnumerationValue.VisibleName, true, out Addressing addressingMode) ? Addressing.None : addressingMode;
		}
		private void GetMaxModules(IConnector headConnector)
		{
			var maxModulesParam = headConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterMaxModules);
			if (maxModulesParam == null) return;
			maxModules = Utilities.ConvertToUInt(((IDataElement)maxModulesParam).Value);
		}
		private void GetUnusedSlots(IConnector headConnector)
		{
			var unusedSlotsParam = headConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterUnusedSlots);
			if (unusedSlotsParam == null) return;
			// Only the text "true", in any case, counts as set. Any other value clears the flag.
			unusedSlots = ((IDataElement)unusedSlotsParam).Value.ToLowerInvariant() == "true";
		}
		private void GetMultipleModules(IConnector headConnector)
		{
			var multipleModulesParam = headConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterMultipleModules);
			if (multipleModulesParam == null) return;
			multipleModules = ((IDataElement)multipleModulesParam).Value.ToLowerInvariant() == "true";
		}
		private void GetModuleAddressing(IConnector headConnector)
		{
			moduleAddressing = GetModuleAddressingMode(headConnector);
		}
		private void GetFileList(IConnector headConnector)
		{
			var fileListParam = headConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterHeadFileList);
			if (fileListParam == null) return;
			fileList = ((IDataElement)fileListParam).Value;
		}
		#endregion
	
		#region Find Children And Connectors
		public static int NumberOfChildDevices(Guid parentGuid)
		{
			var parentConnector = GetParentConnector(parentGuid);
			if (parentConnector == null) return -1;
			// -1 distinguishes "no connector found" from a connector that has zero children.
			return APEEnvironment.DeviceManager.GetChildDevices(parentConnector).Count();
		}
		/// <summary>
		/// Accepts either a connector object, which is returned directly, or a device, whose
		/// out-type connector is returned. Anything else, or Guid.Empty, gives null.
		/// </summary>
		public static IConnector GetParentConnector(Guid parentGuid)
		{
			var objectManager = APEEnvironment.ObjectManager;
			var handle        = APEEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (parentGuid == Guid.Empty) return null;
			var metaObject    = objectManager.GetObjectToRead(handle, parentGuid);

			var connector = metaObject.Object as IConnector;
			if (connector != null) return connector;

			var parent = metaObject.Object as IDeviceObject;
			if (parent == null) return null;

			return parent.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == OutConnectorModuleType);
		}
		#endregion
		
		#region Overview
		public static Tuple<int, int> GetMinimumAndMaximumPositionValues(IConnector modularChildConnector)
		{
			var minPosParam = modularChildConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterMinimumPosition);
			var maxPosParam = modularChildConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterMaximumPosition);
			if (minPosParam == null || maxPosParam == null) return null;

			var min = Utilities.ConvertToUInt(((IDataElement)minPosParam).Value);
			var max = Utilities.ConvertToUInt(((IDataElement)maxPosParam).Value);
			// The conversion is unsigned, and a maximum of 0 becomes 65535. For example, min 2 and
			// max 0 give the range (2, 65535).
			if (max == 0) max = 65535; // Tollerance of 0 means max value
			return new Tuple<int, int>((int)min, (int)max);
		}
		public static Tuple<int, int> GetMinimumAndMaximumAddressValues(IConnector modularChildConnector)
		{
			var minAddressParam = modularChildConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterMinimumAddress);
			var maxAddressParam = modularChildConnector?.HostParameterSet.Cast<IParameter>().FirstOrDefault(param => param.Id == ParameterMaximumAddress);
			// Both bounds must exist. If either is missing, no range is returned.
			if (minAddressParam == null || maxAddressParam == null) return null;

			var min = Utilities.ConvertToUInt(((IDataElement)minAddressParam).Value);
			var max = Utilities.ConvertToUInt(((IDataElement)maxAddressParam).Value);
			if (max == 0) max = 65535; // Tollerance of 0 means max value
			return new Tuple<int, int>((int)min, (int)max);
		}

		public static System.Collections.Generic.IEnumerable<string> DeviceIdsInUseUnderParent(Guid parentGuid)
		{
			var parentConnector = GetParentConnector(parentGuid);
			if (parentConnector == null) return null;
			var deviceManager   = APEEnvironment.DeviceManager;
			var objectManager   = APEEnvironment.ObjectManager;
			var handle          = APEEnvironment.Engine.Projects.PrimaryProject.Handle;
			// Evaluation is deferred, so each enumeration queries the object manager again.
			// Children that are not device objects are skipped.
			return deviceManager.GetChildDevices(parentConnector)
							  .Select(devInfo => objectManager.GetObjectToRead(handle, devInfo.ObjectGuid))
							  .Select(obj => obj.Object as IDeviceObject)
							  .Where(devObj => devObj != null)
							  .Select(devObj => devObj.DeviceIdentification.Id);
		}
		#endregion
	}
}
