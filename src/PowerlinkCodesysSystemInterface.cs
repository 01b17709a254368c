/*
 * Keeps an external configurator model, held in openConfigurator, in step with the project's
 * device tree. Once all system instances exist, it subscribes to object manager, language model
 * and device manager events. On add, update and remove it creates or removes master networks,
 * slave nodes and modular child nodes. Modular children carry position and address parameters
 * under a head device; pastes and deletes are refused when following siblings cannot shift, and
 * after a removal or positioned insert the siblings are renumbered and their moves sent as one
 * batch. Handlers share state: insertionPosition passes from the Updating/Adding handlers to the
 * Updated/Added ones, deletingNetwork suppresses one project-load rebuild, and the configurator is
 * created lazily and released when the primary project closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys;
using _3S.CoDeSys.Core.Components;
using _3S.CoDeSys.Core.LanguageModel;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.DeviceObject;

namespace MelnoRio.Powerlink
{
    [SystemInterface("PowerlinkSystemInterface")]
    [TypeGuid("{96C2A3AB-5BA5-4824-995E-94DB16BE0560}")]
    public partial class PowerlinkCodesysSystemInterface
    {
        #region constants

        /// <summary>
        /// Module type of the parent connector that CheckForAnotherPowerlinkMaster searches for;
        /// existing children under it are checked for a master connector.
        /// </summary>
        public const int PciBusModuleParent = 256;
        /// <summary>
        /// Child connector module type at which MainDeviceObject stops its upward walk when
        /// isPowerlinkDevice is false.
        /// </summary>
        public const int PciBusModuleType = 257;

        #endregion constants

        #region events

        /// <summary>
        /// Both events pass the device object as sender. The added event fires after a slave has
        /// received a node id and been added to the configurator. The removed event fires in
        /// ObjectManagerObjectRemoved for every removed device object, not just slaves.
        /// </summary>
        public static event EventHandler<EventArgs> NewSlaveObjectAdded;
        public static event EventHandler<EventArgs> NewSlaveObjectRemoved;

        #endregion events

        #region private fields

        /// <summary>
        /// Null until CreateOpenConfiguratorNetwork takes the shared instance, and reset to null
        /// when the primary project closes. Most calls use ?. so they do nothing while it is null,
        /// but the Updated path and RecreateNetworks dereference it directly.
        /// </summary>
        private MelnoRio.Powerlink.OpenConfigurator.OpenConfiguratorInterface openConfigurator;
        /// <summary>
        /// Set after a master and its network are removed. The next ProjectLoaded event clears it
        /// and returns without rebuilding networks; project closing also clears it.
        /// </summary>
        private bool deletingNetwork;
        /// <summary>
        /// Position for a modular child, computed before an update or paste and consumed by the
        /// following Updated/Added handler. Zero means no stored position, so the device is placed
        /// after its siblings. Handlers reset it to 0 after use.
        /// </summary>
        private int insertionPosition;
        /// <summary>
        /// Reused buffer: RepositionAllModularChildNodes clears it, ReAssignPositionAndAddress
        /// appends one entry per changed position, and the whole list goes to ChangeModulePosition.
        /// </summary>
        private List<MelnoRio.Powerlink.OpenConfigurator.OpenConfiguratorInterface.DeviceMove> DevicesMoveList = new List<MelnoRio.Powerlink.OpenConfigurator.OpenConfiguratorInterface.DeviceMove>();

        #endregion private fields

        #region constructor

        /// <summary>
        /// Only the deferred subscription happens here; every subscription to object, language
        /// model and device manager events is made in SingletonAllSystemInstancesCreated.
        /// </summary>
        public PowerlinkCodesysSystemInterface()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += new EventHandler(SingletonAllSystemInstancesCreated);
            deletingNetwork = false;
        }

        #endregion constructor

        #region private properties

        /// <summary>
        /// -1 when no primary project is open. ObjectManagerProjectLoaded tests for &gt;= 0; other
        /// callers pass the value straight to the object manager.
        /// </summary>
        private int PrimaryProjectHandle
        {
            get
            {
                return APEEnvironment.Engine.Projects.PrimaryProject != null ? APEEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            }
        }

        #endregion private properties

        #region public methods

        /// <summary>
        /// Takes the first connector in the list whose module type matches and returns the device
        /// the device manager reports as that connector's parent, or null when no connector
        /// matches. RemovePowerlinkSlaveNode, for example, passes the slave module type to find the
        /// device that owns the slave's network.
        /// </summary>
        public static IDeviceObject ParentDeviceObject(IEnumerable connectorList, int connectorType)
        {
            IDeviceManager devManager = APEEnvironment.DeviceManager;
            IConnector connector = connectorList.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == connectorType);
            return connector != null ? devManager.GetParent(connector).Object as IDeviceObject : null;
        }

        /// <summary>
        /// Walks up the tree through child connectors only; parent connectors are skipped. A child
        /// connector of module type 55555 (or PciBusModuleType when isPowerlinkDevice is false)
        /// ends the walk and yields its parent device. Any other child connector recurses into its
        /// parent's connectors, and the first non-null result wins. For a device two levels below
        /// the target, the first call finds no match, recurses once, and the nested call returns
        /// the matching parent. Null means no chain of child connectors led to a matching type.
        /// </summary>
        public static IDeviceObject MainDeviceObject(IEnumerable connectorList, bool isPowerlinkDevice = true)
        {
            IDeviceManager devManager = APEEnvironment.DeviceManager;
            IDeviceObject rtnDevObj;
            foreach (IConnector connector in connectorList)
            {
                if ((connector.ConnectorRole == ConnectorRole.Child) && isPowerlinkDevice && (connector.ModuleType == 55555))
                {
                    return devManager.GetParent(connector).Object as IDeviceObject;
                }
                else if ((connector.ConnectorRole == ConnectorRole.Child) && !isPowerlinkDevice && (connector.ModuleType == PciBusModuleType))
                {
                    return devManager.GetParent(connector).Object as IDeviceObject;
                }
                else if (connector.ConnectorRole == ConnectorRole.Child)
                {
                    // A connector with no parent info is skipped and the loop moves on to the next
                    // connector.
                    IDeviceManagerInfo devManagerInfo = devManager.GetParent(connector);
                    if (devManagerInfo != null)
                    {
                        rtnDevObj = MainDeviceObject(((IDeviceObject)devManagerInfo.Object).Connectors, isPowerlinkDevice);
                        if (rtnDevObj != null)
                            return rtnDevObj;
                    }
                }
            }

            return null;
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Runs once all system instances exist. ProjectLoaded and BeforeCompile are removed before
        /// being added, so they stay single subscriptions if this runs again; the other handlers
        /// are added without that guard.
        /// </summary>
        void SingletonAllSystemInstancesCreated(object sender, EventArgs e)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            objectManager.ObjectAdding += ObjectManagerObjectAdding;
            objectManager.ObjectAdded += ObjectManagerObjectAdded;
            objectManager.ObjectRemoved += ObjectManagerObjectRemoved;
            objectManager.ObjectRemoving2 += ObjectManagerObjectRemoving2;
            objectManager.ProjectLoaded -= ObjectManagerProjectLoaded;
            objectManager.ProjectLoaded += ObjectManagerProjectLoaded;

            ILanguageModelManager lmManager = APEEnvironment.LanguageModelManager;
            lmManager.BeforeCompile -= LanguageModelManagerBeforeCompile;
            lmManager.BeforeCompile += LanguageModelManagerBeforeCompile;

            IDeviceManager devManager = APEEnvironment.DeviceManager;
            devManager.DeviceUpdated += DeviceManagerDeviceUpdated;
            devManager.DeviceUpdating += DeviceManagerDeviceUpdating;
        }

        /// <summary>
        /// Before every compile, the network data for the application being compiled is rebuilt
        /// from its guid.
        /// </summary>
        private void LanguageModelManagerBeforeCompile(object sender, CompileEventArgs e)
        {
            ObjectDictionary.BuildAllNetwork(e.ApplicationGuid);
        }

        /// <summary>
        /// Runs before a device is updated. It saves the device's current modular position for
        /// DeviceManagerDeviceUpdated, then removes its node so the Updated handler can re-create
        /// it from the new device description. The modular test comes first, so a device with both
        /// connector types only gets RemoveChildNode.
        /// </summary>
        private void DeviceManagerDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;

            IMetaObject metaObject = objectManager.GetObjectToRead(PrimaryProjectHandle, e.ObjectGuid);
            IDeviceObject deviceObject = metaObject?.Object as IDeviceObject;
            if (deviceObject == null)
                return;

            // GetPositionOfModularChild returns -1 when no position parameter exists. Clamping to
            // 0 makes CreateAddressAndPositionParameters treat it as having no stored position.
            insertionPosition = GetPositionOfModularChild(deviceObject);
            if (insertionPosition <= 0)
                insertionPosition = 0;

            //Check if changing from/to not a device
            if (deviceObject.Connectors.Cast<IConnector>().Any(conn => (conn.ModuleType) == (int)GenericProperties.ModuleTypes.TypeModular))
            {
                //was a slave device - remove node
                string networkId = OpenConfigurator.OpenConfiguratorInterface.NetworkId(deviceObject);
                openConfigurator?.RemoveChildNode(networkId, deviceObject);
            }
            else if (deviceObject.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypePowerlinkSlave))
            {
                //was a slave device - remove node
                string networkId = OpenConfigurator.OpenConfiguratorInterface.NetworkId(deviceObject);
                // The node id must be read before the node is removed, because RemoveNode is keyed
                // by network id and node id.
                byte nodeId = ObjectDictionary.GetNodeId(deviceObject);
                openConfigurator?.RemoveNode(networkId, nodeId, e.ObjectGuid);
            }
        }

        /// <summary>
        /// Mirrors DeviceManagerDeviceUpdating after the update has finished. A modular child
        /// regains its saved position and address and is re-added as a child node. A slave gets a
        /// fresh node id, is re-added and raises NewSlaveObjectAdded.
        /// </summary>
        private void DeviceManagerDeviceUpdated(object sender, DeviceEventArgs e)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;

            IMetaObject metaObject = objectManager.GetObjectToRead(PrimaryProjectHandle, e.ObjectGuid);
            IDeviceObject deviceObject = metaObject?.Object as IDeviceObject;
            if (deviceObject == null)
                return;

            //Check if changing from/to not a device
            if (deviceObject.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular))
            {
                // Uses the insertionPosition saved by the Updating handler, so the updated module
                // keeps its place among its siblings.
                CreateAddressAndPositionParameters(deviceObject);
                // Reread after the parameters were written through a modify copy, so the node is
                // created from the stored object.
                deviceObject = objectManager.GetObjectToRead(PrimaryProjectHandle, e.ObjectGuid)?.Object as IDeviceObject;
                AddOpenConfiguratorSlaveNode(deviceObject);
                openConfigurator.EvaluateParametersCondition(e.ObjectGuid, true);
                // Reset so a later add or update does not reuse this position.
                insertionPosition = 0;
            }
            else if (deviceObject.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypePowerlinkSlave))
            {
                // The previous node id is not reused; the next free id is assigned.
                int nodeId = ObjectDictionary.GetNextAvailableNodeId(deviceObject);
                SetNodeId(deviceObject, nodeId);
                // Reread so AddOpenConfiguratorSlaveNode and the event see the new node id.
                deviceObject = objectManager.GetObjectToRead(PrimaryProjectHandle, e.ObjectGuid)?.Object as IDeviceObject;
                AddOpenConfiguratorSlaveNode(deviceObject);
                NewSlaveObjectAdded?.Invoke(deviceObject, new EventArgs());
                if (deviceObject.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeMultiplexedSlave))
                {
                    //is multiplexing node, so need to add all child nodes to Openconfigurator
                    foreach (IDeviceObject slaveObject in openConfigurator.GetAllChildNodes(e.ObjectGuid))
                    {
                        AddOpenConfiguratorSlaveNode(slaveObject);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on the root of a removal, so deleting a subtree runs these checks once, for
        /// the top device only. The branches are tested in order master, modular, slave, and the
        /// first match wins.
        /// </summary>
        private void ObjectManagerObjectRemoving2(object sender, ObjectRemovingEventArgs e)
        {
            if (e.ObjectGuid != e.RootObjectGuid)
                return;

            IDeviceObject deviceObject = GetDeviceObject(e.ProjectHandle, e.ObjectGuid);
            if (deviceObject == null)
                return;

            if (deviceObject.Connectors.Cast<IConnector>().Select(conn => conn.ModuleType).Contains((int)GenericProperties.ModuleTypes.TypePowerlinkMaster))
            {
                RemoveMasterPowerlinkNode(deviceObject);
            }
            else if (deviceObject.Connectors.Cast<IConnector>().Select(conn => conn.ModuleType).Contains((int)GenericProperties.ModuleTypes.TypeModular))
            {
                RemoveModularChildDevice(e, deviceObject);
            }
            else if (deviceObject.Connectors.Cast<IConnector>().Select(conn => conn.ModuleType).Contains((int)GenericProperties.ModuleTypes.TypePowerlinkSlave))
            {
                RemovePowerlinkSlaveNode(deviceObject);
            }
        }

        /// <summary>
        /// The network id comes from the device that owns the slave connector, not from the slave
        /// itself.
        /// </summary>
        private void RemovePowerlinkSlaveNode(IDeviceObject deviceObject)
        {
            //can only remove if parent is powerlink master
            string networkId = OpenConfigurator.OpenConfiguratorInterface.NetworkId(ParentDeviceObject(deviceObject.Connectors, (int)GenericProperties.ModuleTypes.TypePowerlinkSlave));
            byte nodeId = ObjectDictionary.GetNodeId(deviceObject);
            openConfigurator?.RemoveNode(networkId, nodeId, deviceObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Cancels the whole removal when any following sibling cannot move down one position;
        /// CanRepositionModularChildNodes has already shown the error. The configurator node is
        /// removed only when the device resolves to a non-empty network id.
        /// </summary>
        private void RemoveModularChildDevice(ObjectRemovingEventArgs e, IDeviceObject deviceObject)
        {
            if (!CanRepositionModularChildNodes(deviceObject, deviceObject.MetaObject.ParentObjectGuid, true, 0, e.ObjectGuid))
            {
                e.Cancel(new InvalidOperationException($"Cannot delete {deviceObject.DeviceInfo.Name}"));
                return;
            }

            string networkId = OpenConfigurator.OpenConfiguratorInterface.NetworkId(deviceObject);
            if (!string.IsNullOrEmpty(networkId))
            {
                openConfigurator?.RemoveChildNode(networkId, deviceObject);
            }
        }

        /// <summary>
        /// Removes the master's node (with Guid.Empty as object guid) and then the whole network.
        /// It then sets deletingNetwork so the next ProjectLoaded event does not rebuild networks.
        /// </summary>
        private void RemoveMasterPowerlinkNode(IDeviceObject deviceObject)
        {
            string networkId = OpenConfigurator.OpenConfiguratorInterface.NetworkId(deviceObject);
            openConfigurator?.RemoveNode(networkId, ObjectDictionary.MasterNodeId, Guid.Empty);
            openConfigurator?.RemoveNetwork(networkId);
            deletingNetwork = true;
        }

        /// <summary>
        /// Runs after removal has finished, so renumbering sees the remaining siblings only. The
        /// parent guid is read from the removed object's meta object.
        /// </summary>
        private void ObjectManagerObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            IDeviceObject deviceObject = e.MetaObject.Object as IDeviceObject;
            if (deviceObject == null)
                return;

            if (deviceObject.Connectors.Cast<IConnector>().Select(conn => conn.ModuleType).Contains((int)GenericProperties.ModuleTypes.TypeModular))
            {
                // Closes the gap left by the removed module by renumbering its siblings
                // consecutively.
                RepositionAllModularChildNodes(deviceObject);
            }

            NewSlaveObjectRemoved?.Invoke(deviceObject, new EventArgs());
        }

        /// <summary>
        /// Vetoes additions before they happen. Modular children are checked only when the addition
        /// is a paste (ObjectAddingEventArgs2 with a pasted object), so plain inserts are not
        /// checked here. A second master under the same parent is refused.
        /// </summary>
        private void ObjectManagerObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            IDeviceObject deviceObject = e.Object as IDeviceObject;
            if (deviceObject == null)
                return;

            if (deviceObject.Connectors.Cast<IConnector>().Select(conn => conn.ModuleType).Contains((int)GenericProperties.ModuleTypes.TypeModular))
            {
                if (!(e is ObjectAddingEventArgs2) || (e as ObjectAddingEventArgs2).PastedObject == null)
                    return;
                // The bool result is not used; any rejection is carried by e.Cancel.
                OkayToPasteModularChild(e, deviceObject);
            }
            else if (deviceObject.Connectors.Cast<IConnector>().Select(conn => conn.ModuleType).Contains((int)GenericProperties.ModuleTypes.TypePowerlinkMaster))
            {
                CheckForAnotherPowerlinkMaster(e);
            }
        }

        /// <summary>
        /// Looks at the new object's parent for a connector of module type PciBusModuleParent.
        /// Without one there is nothing to compare and the add proceeds.
        /// </summary>
        private void CheckForAnotherPowerlinkMaster(ObjectAddingEventArgs e)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            IDeviceManager deviceManager = APEEnvironment.DeviceManager;

            //Look for PCI connector of parent
            IConnector parentConnector = ((IDeviceObject)objectManager.GetObjectToRead(PrimaryProjectHandle, e.ParentObjectGuid).Object).
                                         Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == PciBusModuleParent);

            if (parentConnector == null)
                return;

            // Any existing child device under that connector that has a master connector means the
            // parent already has a master, so the add is cancelled.
            if (deviceManager.GetChildDevices(parentConnector).
                Select(idev => idev.Object as IDeviceObject).
                Where(dev => dev != null && dev.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypePowerlinkMaster)).Count() > 0)
            {
                e.Cancel(new Exception(Properties.Resources.AlreadyMaster));
            }
        }

        /// <summary>
        /// Checks run in order: how many modules with the same device id already exist under the
        /// parent, whether the parent allows more than one, the per-type maximum, and finally
        /// positioning. Example: with a maximum of 2 and two already present, 2 &gt;= 2 rejects the
        /// paste; a missing or zero maximum means no limit. Each rejection shows an error, cancels
        /// the event and returns false.
        /// </summary>
        private bool OkayToPasteModularChild(ObjectAddingEventArgs e, IDeviceObject device)
        {
            //check for multiple devices and their types
            int currentNumberOfThisDeviceModule = DeviceCatalogueFactory.DeviceIdsInUseUnderParent(e.ParentObjectGuid).Count(id => id == device.DeviceIdentification.Id);
            // With no existing module of this id, the multiplicity checks are skipped and only
            // positioning is checked.
            if (currentNumberOfThisDeviceModule > 0)
            {
                if (MultipleObjectsAreAllowed(e.ParentObjectGuid) == false)
                {
                    string errTxt = $"Already a device type {device.DeviceIdentification.Id}. No multiple devices allowed under head";
                    APEEnvironment.MessageServiceWithKeys.Error(errTxt, "Cannot paste device");
                    e.Cancel(new Exception(errTxt));
                    return false;
                }

                int maximumToBeAllowed = MaximumNumberOfThisTypeOfModulePermitted(device);
                if (maximumToBeAllowed > 0 && currentNumberOfThisDeviceModule >= maximumToBeAllowed)
                {
                    string errTxt = $"Too many of device: {device.DeviceIdentification.Id}. Only {maximumToBeAllowed} permitted";
                    APEEnvironment.MessageServiceWithKeys.Error(errTxt, "Cannot paste device");
                    e.Cancel(new Exception(errTxt));
                    return false;
                }
            }

            if (!ModulePositioningIsOkay(e, device))
            {
                string errTxt = $"Device {e.Name} cannot be added to position {insertionPosition}";
                APEEnvironment.MessageServiceWithKeys.Error(errTxt, "Cannot paste device");
                e.Cancel(new Exception(errTxt));
                // ModulePositioningIsOkay set insertionPosition before failing; resetting it stops
                // ObjectManagerObjectAdded from acting on a rejected position.
                insertionPosition = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Computes the paste position and stores it in insertionPosition as a side effect: slot
        /// index plus parent position plus one. Example: parent at position 3 and e.Index 2 gives
        /// 6. A negative index uses the current count of modular children instead. The following
        /// siblings must be able to move up one, and the device must fit both the position range
        /// and the address range.
        /// </summary>
        private bool ModulePositioningIsOkay(ObjectAddingEventArgs e, IDeviceObject device)
        {
            int parentPosition = GetParentPosition(e.ParentObjectGuid);
            int numberOfChildDevices = e.Index >= 0 ? e.Index : ObjectDictionary.GetAllModularChildDevicesUnderParent(e.ParentObjectGuid).Count();
            insertionPosition = numberOfChildDevices + parentPosition + 1;

            // A device without an address parameter is checked as though its address equalled the
            // insertion position.
            int address = GetAddressFromDevice(device);
            if (address < 0)
                address = insertionPosition;
            // The pasted object itself is excluded from the sibling check. Guid.Empty is used when
            // it has no meta object yet.
            Guid identifier = e.Object.MetaObject?.ObjectGuid ?? Guid.Empty;
            if (!CanRepositionModularChildNodes(device, e.ParentObjectGuid, false, insertionPosition, identifier))
                return false;

            if (!DeviceCanTakePosition(device, insertionPosition, address, e.ParentObjectGuid))
                return false;

            return true;
        }

        /// <summary>
        /// Reads the maximum-instances parameter from the modular connector's host parameters.
        /// Returns -1 when the connector or parameter is missing; the caller treats values &lt;= 0
        /// as unlimited.
        /// </summary>
        private int MaximumNumberOfThisTypeOfModulePermitted(IDeviceObject deviceObject)
        {
            IParameter param = deviceObject.Connectors.Cast<IConnector>().
                               FirstOrDefault(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular)?.
                               HostParameterSet.Cast<IParameter>().
                               FirstOrDefault(p => p.Id == DeviceCatalogueFactory.ParameterMaximumInstances);
            return param != null ? (int)Utilities.ConvertToUInt(param.Value) : -1;
        }

        /// <summary>
        /// Reads the multiple-modules flag from the head device of the parent. A missing connector
        /// or parameter allows multiples; otherwise only the value "true", in any letter case,
        /// allows them.
        /// </summary>
        private bool MultipleObjectsAreAllowed(Guid parentGuid)
        {
            IDeviceObject parentDevObj = DeviceCatalogueFactory.GetModularDeviceHead(parentGuid).Object as IDeviceObject;
            IParameter param = parentDevObj?.Connectors.Cast<IConnector>().
                               FirstOrDefault(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeMultipleDevicesAllowedByParent)?.
                               HostParameterSet.Cast<IParameter>().
                               FirstOrDefault(p => p.Id == DeviceCatalogueFactory.ParameterMultipleModules);
            if (param == null)
                return true;

            return param.Value.ToLowerInvariant() == "true";
        }

        /// <summary>
        /// Returns -1 when the device has no modular connector or no address parameter.
        /// </summary>
        private int GetAddressFromDevice(IDeviceObject deviceObject)
        {
            IParameter param = deviceObject.Connectors.Cast<IConnector>().
                               FirstOrDefault(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular)?.
                               HostParameterSet.Cast<IParameter>().
                               FirstOrDefault(p => p.Id == ObjectDictionary.ChildModularDeviceAddressParameterId);
            return param != null ? (int)Utilities.ConvertToUInt(param.Value) : -1;
        }

        /// <summary>
        /// For a removal it uses the removed device's own position; for a paste it uses the given
        /// position. A negative position means there is nothing to check. Every selected sibling
        /// other than objectIdentifier must be able to move down one (removal) or up one (paste).
        /// Example: removing the module at 4 requires the siblings at 5 and 6 to accept 4 and 5.
        /// The first failure shows an error and returns false.
        /// </summary>
        private bool CanRepositionModularChildNodes(IDeviceObject deviceRemovedOrPasted, Guid parentGuid, bool removed, int position, Guid objectIdentifier)
        {
            int devicePosition = removed ? GetPositionOfModularChild(deviceRemovedOrPasted) : position;
            if (devicePosition < 0)
                return true;

            // Null only when the parent connector cannot be found; that case is treated as nothing
            // to reposition.
            var otherDevs = GetModularChildDeviceObjectsWithLowerPosition(parentGuid, devicePosition);
            if (otherDevs == null)
                return true;

            //check other devices - must be able to change their position according to device removed or pasted
            foreach (IDeviceObject otherDev in otherDevs.Where(dev => dev.MetaObject != null && dev.MetaObject.ObjectGuid != objectIdentifier))
            {
                int otherDevPosition = GetPositionOfModularChild(otherDev);
                int otherDevNewPosition;
                if (removed)
                    otherDevNewPosition = otherDevPosition - 1;
                else
                    otherDevNewPosition = otherDevPosition + 1;

                if (!DeviceCanTakePosition(otherDev, otherDevNewPosition))
                {
                    string errorTxt = string.Format(Properties.Resources.ErrorCannotDeleteDevice, deviceRemovedOrPasted.DeviceInfo.Name, otherDev.DeviceInfo.Name);
                    APEEnvironment.MessageServiceWithKeys.Error(errorTxt, "Error");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Selects children by meta object index, not position parameter: Index + 2 &gt; position
        /// keeps indices from position - 1 upward. Example: position 3 keeps indices 2, 3, and so
        /// on. The result is ordered by index, and null is returned when the parent connector is
        /// not found.
        /// </summary>
        private IOrderedEnumerable<IDeviceObject> GetModularChildDeviceObjectsWithLowerPosition(Guid parentGuid, int position)
        {
            IConnector parentConnector = DeviceCatalogueFactory.GetParentConnector(parentGuid);
            if (parentConnector == null)
                return null;

            IDeviceManager deviceManager = APEEnvironment.DeviceManager;
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;

            return deviceManager.GetChildDevices(parentConnector).
                   Select(devinfo => objectManager.GetObjectToRead(PrimaryProjectHandle, devinfo.ObjectGuid)).
                   Where(meta => meta.Index + 2 > position).
                   Select(meta => meta.Object as IDeviceObject).
                   Where(devObj => devObj != null).
                   OrderBy(devObj => devObj.MetaObject.Index);
        }

        /// <summary>
        /// Renumbers every modular child under the given device's parent consecutively, in
        /// enumeration order, starting one past the parent's position. Example: parent position 2
        /// and three children gives 3, 4, 5. Only changed positions are collected, and they are
        /// sent to the configurator as one batch.
        /// </summary>
        private void RepositionAllModularChildNodes(IDeviceObject deviceObjectRemoved)
        {
            IEnumerable<IDeviceObject> nodes = ObjectDictionary.GetAllModularChildDevicesUnderParent(deviceObjectRemoved.MetaObject.ParentObjectGuid);
            if (nodes == null) return;

            // GetParentPosition returns 0 when the parent is not a connector and -1 when its
            // device has no position parameter, so numbering then starts at 1 or at 0.
            int position = GetParentPosition(deviceObjectRemoved.MetaObject.ParentObjectGuid) + 1;

            DevicesMoveList.Clear();
            foreach (IDeviceObject deviceObject in nodes)
            {
                int newPosition = position++;
                ReAssignPositionAndAddress(deviceObject, newPosition);
            }

            openConfigurator?.ChangeModulePosition(DevicesMoveList);
        }

        /// <summary>
        /// Used when shifting siblings. The addressing-mode test comes first, then the connector's
        /// inclusive position range.
        /// </summary>
        private bool DeviceCanTakePosition(IDeviceObject deviceObject, int position)
        {
            IConnector connector = deviceObject.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular);
            Tuple<int, int> minMax = DeviceCatalogueFactory.GetMinimumAndMaximumPositionValues(connector);
            int minPos = minMax.Item1;
            int maxPos = minMax.Item2;

            //check address mode
            if (!AddressingModeOkay(deviceObject, position))
                return false;

            //check if connector range allows for it
            if (position > maxPos)
                return false;
            if (position < minPos)
                return false;

            return true;
        }

        /// <summary>
        /// Used for the pasted device itself. It tests the inclusive position range, then the
        /// inclusive address range if the connector defines one; a null address range accepts any
        /// address. The addressing mode is not consulted here.
        /// </summary>
        private bool DeviceCanTakePosition(IDeviceObject deviceObject, int position, int address, Guid parentIdentifier)
        {
            IConnector connector = deviceObject.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular);
            Tuple<int, int> positionMinMax = DeviceCatalogueFactory.GetMinimumAndMaximumPositionValues(connector);
            int minPos = positionMinMax.Item1;
            int maxPos = positionMinMax.Item2;

            //check if connector range allows for it
            if ((position > maxPos) || (position < minPos))
                return false;

            Tuple<int, int> addressMinMax = DeviceCatalogueFactory.GetMinimumAndMaximumAddressValues(connector);
            if (addressMinMax == null)
                return true;

            int minAdd = addressMinMax.Item1;
            int maxAdd = addressMinMax.Item2;

            if ((address < minAdd) || (address > maxAdd))
                return false;

            return true;
        }

        /// <summary>
        /// Returns -1 when the device has no modular connector or no position parameter.
        /// </summary>
        private int GetPositionOfModularChild(IDeviceObject deviceObject)
        {
            IParameter param = deviceObject.Connectors.Cast<IConnector>().
                               FirstOrDefault(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular)?.
                               HostParameterSet.Cast<IParameter>().
                               FirstOrDefault(p => p.Id == ObjectDictionary.ChildModularDevicePositionParameterId);
            return param != null ? (int)Utilities.ConvertToUInt(param.Value) : -1;
        }

        /// <summary>
        /// Manual addressing accepts any position. In other modes the position itself is tested
        /// against the connector's inclusive address range, and a connector without an address
        /// range accepts any position.
        /// </summary>
        private bool AddressingModeOkay(IDeviceObject deviceObject, int position)
        {
            if (ObjectDictionary.GetAddressingModeFromParentObject(deviceObject.MetaObject.ParentObjectGuid) == DeviceCatalogueFactory.Addressing.manual)
                return true;

            IConnector connector = deviceObject.Connectors.Cast<IConnector>().FirstOrDefault(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular);

            Tuple<int, int> addressTuple = DeviceCatalogueFactory.GetMinimumAndMaximumAddressValues(connector);
            if (addressTuple == null)
                return true;

            int minAdd = addressTuple.Item1;
            int maxAdd = addressTuple.Item2;

            return (position >= minAdd) && (position <= maxAdd);
        }

        /// <summary>
        /// The first branch skips exactly one load event after a network deletion. Otherwise, when
        /// a primary project is open and no configurator exists, all networks are rebuilt. The
        /// handler then unsubscribes itself and subscribes ProjectClosing, which re-subscribes it,
        /// so only one load is handled per open project.
        /// </summary>
        private void ObjectManagerProjectLoaded(object sender, ProjectLoadedEventArgs e)
        {
            if (deletingNetwork)
            {
                deletingNetwork = false;
                return;
            }

            IObjectManager4 objectManager = APEEnvironment.ObjectManager;

            if ((PrimaryProjectHandle >= 0) && (openConfigurator == null))
            {
                RecreateNetworks();
                objectManager.ProjectLoaded -= ObjectManagerProjectLoaded;
                objectManager.ProjectClosing -= ObjectManagerProjectClosing;
                objectManager.ProjectClosing += ObjectManagerProjectClosing;
            }
        }

        /// <summary>
        /// Only closing the primary project releases the configurator. Setting it to null lets the
        /// next load rebuild networks through ObjectManagerProjectLoaded.
        /// </summary>
        private void ObjectManagerProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (PrimaryProjectHandle != e.ProjectHandle)
                return;

            deletingNetwork = false;
            if (openConfigurator != null)
            {
                openConfigurator.ReleaseOpenConfigurator();
                openConfigurator = null;
            }
            APEEnvironment.ObjectManager.ProjectLoaded += ObjectManagerProjectLoaded;
        }

        /// <summary>
        /// Runs after a device object is stored. A master creates its network and stops. A modular
        /// child gets its position and address, its siblings are renumbered when a paste position
        /// was stored, and it is added as a child node. Execution then falls through to the slave
        /// test, which every non-master device reaches.
        /// </summary>
        private void ObjectManagerObjectAdded(object sender, ObjectEventArgs e)
        {
            IDeviceObject deviceObject = GetDeviceObject(e.ProjectHandle, e.ObjectGuid);
            if (deviceObject == null || deviceObject.Connectors == null || deviceObject.Connectors.Count == 0)
                return;

            if (deviceObject.Connectors.Cast<IConnector>().Select(conn => conn.ModuleType).Contains((int)GenericProperties.ModuleTypes.TypePowerlinkMaster))
            {
                CreateOpenConfiguratorNetwork(deviceObject);
                return;
            }
            else if (deviceObject.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular))
            {
                CreateAddressAndPositionParameters(deviceObject);
                // A positive insertionPosition means the paste check placed the device among
                // existing siblings, so they must be renumbered around it.
                if (insertionPosition > 0)
                    RepositionAllModularChildNodes(deviceObject);
                insertionPosition = 0;
                // Reread so the child node is created with the parameters just written.
                deviceObject = GetDeviceObject(e.ProjectHandle, e.ObjectGuid);
                AddOpenConfiguratorSlaveNode(deviceObject);
            }

            //slave object
            if (deviceObject.Connectors[0].ModuleType != (int)GenericProperties.ModuleTypes.TypePowerlinkSlave)
                return;

            int nodeId = ObjectDictionary.GetNextAvailableNodeId(deviceObject);
            SetNodeId(deviceObject, nodeId);
            // Reread so the configurator and event subscribers see the assigned node id.
            deviceObject = GetDeviceObject(e.ProjectHandle, e.ObjectGuid);

            AddOpenConfiguratorSlaveNode(deviceObject);
            NewSlaveObjectAdded?.Invoke(deviceObject, new EventArgs());
        }

        /// <summary>
        /// The position is insertionPosition when one is stored; otherwise it is the parent's
        /// position plus the parent's child-device count. Example: parent position 2 with 3
        /// children gives 5. Position addressing uses the position as the address; other modes take
        /// the first free address from ObjectDictionary.
        /// </summary>
        private void CreateAddressAndPositionParameters(IDeviceObject deviceObject)
        {
            DeviceCatalogueFactory.Addressing addressing = ObjectDictionary.GetAddressingModeFromParentObject(deviceObject.MetaObject.ParentObjectGuid);
            int position = GetParentPosition(deviceObject.MetaObject.ParentObjectGuid);
            int numberOfChildDevices = DeviceCatalogueFactory.NumberOfChildDevices(deviceObject.MetaObject.ParentObjectGuid);
            int newPosition = insertionPosition > 0 ? insertionPosition : numberOfChildDevices + position;
            int newAddress = addressing == DeviceCatalogueFactory.Addressing.position
                            ? newPosition
                            : ObjectDictionary.GetFirstAvailableModularChildAddress(deviceObject);
            SetPositionAndAddress(deviceObject, newPosition, newAddress);
        }

        /// <summary>
        /// Returns 0 when the guid does not resolve to a connector and -1 when the owning device
        /// has no modular position parameter. Otherwise it returns the parameter's numeric value.
        /// </summary>
        private int GetParentPosition(Guid parentGuid)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            int projectHandle = APEEnvironment.Engine.Projects.PrimaryProject.Handle;

            IConnector parentConn = objectManager.GetObjectToRead(projectHandle, parentGuid).Object as IConnector;
            if (parentConn == null)
                return 0;
            IDeviceObject parent = parentConn.GetDeviceObject();

            IParameter param = parent?.Connectors.Cast<IConnector>().
                               FirstOrDefault(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular)?.
                               HostParameterSet.Cast<IParameter>().
                               FirstOrDefault(p => p.Id == ObjectDictionary.ChildModularDevicePositionParameterId);

            if (param == null)
                return -1;
            return (int)Utilities.ConvertToUInt(param.Value);
        }

        /// <summary>
        /// Opens the device for modification, and each exit path hands it back through SetObject. A
        /// move is recorded only when the stored position differs from newPosition. Under position
        /// addressing the address is forced to match the position. The flag passed to SetObject is
        /// true only when the position or address actually changed.
        /// </summary>
        private void ReAssignPositionAndAddress(IDeviceObject deviceObject, int newPosition)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            bool modify = false;
            IMetaObject metaObject = objectManager.GetObjectToModify(PrimaryProjectHandle, deviceObject.MetaObject.ObjectGuid);
            IDeviceObject dev = metaObject.Object as IDeviceObject;
            IConnector conn = dev?.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular);
            IParameter paramPosition = conn?.HostParameterSet.Cast<IParameter>().FirstOrDefault(p => p.Id == ObjectDictionary.ChildModularDevicePositionParameterId);
            if (paramPosition == null)
            {
                objectManager.SetObject(metaObject, false);
                return;
            }
            if (Utilities.ConvertToUInt(paramPosition.Value) != newPosition)
            {
                MelnoRio.Powerlink.OpenConfigurator.OpenConfiguratorInterface.DeviceMove move = new OpenConfigurator.OpenConfiguratorInterface.DeviceMove();
                // The move keeps the caller's read object, not the modify copy.
                move.Device = deviceObject;
                move.oldPosition = Utilities.ConvertToUInt(paramPosition.Value);
                move.newPosition = (uint)newPosition;
                DevicesMoveList.Add(move);
                modify = true;
            }
            paramPosition.Value = newPosition.ToString();

            if (ObjectDictionary.GetAddressingModeFromParentObject(deviceObject.MetaObject.ParentObjectGuid) == DeviceCatalogueFactory.Addressing.position)
            {
                IParameter paramAddress = conn.HostParameterSet.Cast<IParameter>().FirstOrDefault(p => p.Id == ObjectDictionary.ChildModularDeviceAddressParameterId);
                if (paramAddress == null)
                {
                    objectManager.SetObject(metaObject, modify);
                    return;
                }
                if (paramAddress.Value != newPosition.ToString())
                {
                    paramAddress.Value = newPosition.ToString();
                    modify = true;
                }
            }

            objectManager.SetObject(metaObject, modify);
        }

        /// <summary>
        /// Both parameters must exist; otherwise the object is returned unmodified. The address is
        /// written before the position, both as decimal strings.
        /// </summary>
        private void SetPositionAndAddress(IDeviceObject deviceObject, int position, int address)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            IMetaObject metaObject = objectManager.GetObjectToModify(PrimaryProjectHandle, deviceObject.MetaObject.ObjectGuid);
            IDeviceObject dev = metaObject.Object as IDeviceObject;
            IConnector conn = dev?.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ModuleType == (int)GenericProperties.ModuleTypes.TypeModular);
            IParameter paramPosition = conn?.HostParameterSet.Cast<IParameter>().FirstOrDefault(p => p.Id == ObjectDictionary.ChildModularDevicePositionParameterId);
            IParameter paramAddress = conn?.HostParameterSet.Cast<IParameter>().FirstOrDefault(p => p.Id == ObjectDictionary.ChildModularDeviceAddressParameterId);

            if (paramPosition == null || paramAddress == null)
            {
                objectManager.SetObject(metaObject, false);
                return;
            }
            paramAddress.Value = address.ToString();
            paramPosition.Value = position.ToString();
            objectManager.SetObject(metaObject, true);
        }

        /// <summary>
        /// The node id parameter is looked up on the device's first connector only.
        /// </summary>
        private void SetNodeId(IDeviceObject deviceObject, int nodeId)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            IMetaObject metaObject = objectManager.GetObjectToModify(PrimaryProjectHandle, deviceObject.MetaObject.ObjectGuid);
            ((IDeviceObject)metaObject.Object).Connectors[0].HostParameterSet.GetParameter(ObjectDictionary.NodeIdParameter).Value = nodeId.ToString();
            objectManager.SetObject(metaObject, true);
        }

        /// <summary>
        /// Checks the stub's type before loading the full object, so non-device objects are never
        /// loaded here. Returns null for them.
        /// </summary>
        static IDeviceObject GetDeviceObject(int projectHandle, Guid objectGuid)
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;

            IMetaObjectStub stub = objectManager.GetMetaObjectStub(projectHandle, objectGuid);
            if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                return null;

            return objectManager.GetObjectToRead(projectHandle, objectGuid).Object as IDeviceObject;
        }

        /// <summary>
        /// The first call takes the shared configurator instance. The network id is the master
        /// device's object name.
        /// </summary>
        private void CreateOpenConfiguratorNetwork(IDeviceObject deviceObject)
        {
            if (openConfigurator == null)
            {
                openConfigurator = OpenConfigurator.OpenConfiguratorInterface.Instance;
            }

            string networkId = deviceObject.MetaObject.Name;
            openConfigurator.CreateMasterNode(networkId, deviceObject);
        }

        /// <summary>
        /// The network is found through the device's main device. If no configurator exists yet,
        /// one is created together with a master node for that main device, and an exception is
        /// thrown if that still yields nothing. A device whose first connector is a slave becomes a
        /// slave node; any other becomes a child node.
        /// </summary>
        void AddOpenConfiguratorSlaveNode(IDeviceObject deviceObject)
        {
            IDeviceObject mainDeviceObject = MainDeviceObject(deviceObject.Connectors);
            string networkId = OpenConfigurator.OpenConfiguratorInterface.NetworkId(mainDeviceObject);

            if (openConfigurator == null)
                CreateOpenConfiguratorNetwork(mainDeviceObject);

            if (openConfigurator == null)
                throw new CannotCreateSystemInstanceException(deviceObject.MetaObject.ObjectGuid);

            if (deviceObject.Connectors[0].ModuleType == (int)GenericProperties.ModuleTypes.TypePowerlinkSlave)
                openConfigurator.CreateSlaveNode(networkId, deviceObject);
            else
                openConfigurator.CreateChildNode(networkId, deviceObject);
        }

        /// <summary>
        /// Rebuilds the configurator from the loaded project. For each device with a master
        /// connector it creates the network, then adds each device child of that connector as a
        /// slave, followed by the child nodes the configurator reports for that slave.
        /// </summary>
        private void RecreateNetworks()
        {
            IObjectManager4 objectManager = APEEnvironment.ObjectManager;
            foreach (IDeviceObject deviceObject in objectManager.GetAllObjects(PrimaryProjectHandle).
                                                 Where(guid => typeof(IDeviceObject).IsAssignableFrom(objectManager.GetMetaObjectStub(PrimaryProjectHandle, guid).ObjectType)).
                                                 Select(guid => objectManager.GetObjectToRead(PrimaryProjectHandle, guid).Object as IDeviceObject).
                                                 Where(devObj => devObj.Connectors.Cast<IConnector>().Any(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypePowerlinkMaster)))
            {
                CreateOpenConfiguratorNetwork(deviceObject);
                IDeviceManager deviceManager = APEEnvironment.DeviceManager;
                // First cannot fail here, because the query above kept only devices that have a
                // master connector.
                IConnector connector = deviceObject.Connectors.Cast<IConnector>().First(conn => conn.ModuleType == (int)GenericProperties.ModuleTypes.TypePowerlinkMaster);
                foreach (IDeviceObject slaveObject in deviceManager.GetChildDevices(connector).Where(info => info.IsDevice).Select(info => info.Object as IDeviceObject))
                {
                    AddOpenConfiguratorSlaveNode(slaveObject);
                    // Child nodes are added only after their slave, so each one is created after
                    // its slave is already in the configurator.
                    foreach (IDeviceObject child in openConfigurator.GetAllChildNodes(slaveObject.MetaObject.ObjectGuid))
                    {
                        AddOpenConfiguratorSlaveNode(child);
                    }
                }
            }
        }

        #endregion private methods
    }
}
