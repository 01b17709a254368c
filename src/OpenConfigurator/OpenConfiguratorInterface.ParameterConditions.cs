using System;
using System.Collections.Generic;
using System.Linq;
using _3S.CoDeSys.DeviceObject;

namespace MelnoRio.Powerlink.OpenConfigurator
{
    public partial class OpenConfiguratorInterface
    {
        /// <summary>
        /// Applies the conditions of a module's parameter groups to its parameters. A parameter whose
        /// group names a condition parameter is set to Read unless that parameter's current value
        /// equals the group's conditionalValue (ignoring case); otherwise, and in unconditional groups,
        /// it gets the access right its custom item records. With writeValues set, the device object's
        /// parameter values are first handed to the core, which after creating the module holds only
        /// the XDD's values.
        /// </summary>
        public void EvaluateParametersCondition(Guid deviceGuid, bool writeValues)
        {
            var projectHandle = APEEnvironment.Engine.Projects.PrimaryProject?.Handle ?? -1;
            if (projectHandle == -1 || !(this.GetFileImporter(deviceGuid)?.wrapper is ISO15745ProfileContainerModularChildWrapper wrapper))
            {
                return;
            }

            var objectManager = APEEnvironment.ObjectManager;
            var metaObject = objectManager.GetObjectToModify(projectHandle, deviceGuid);
            var parameters = ((IDeviceObject)metaObject.Object).Connectors.Cast<IConnector>()
                .SelectMany(conn => conn.HostParameterSet.Cast<IParameter>())
                .Where(param => param.CustomItems.Count > 0)
                .Select(param => new { Parameter = param, Item = param.CustomItems.Cast<ICustomItem>().First() })
                .Select(entry => new
                {
                    entry.Parameter,
                    UniqueId = this.GetParameterUniqueIdFromCustomItem(entry.Item),
                    GroupId = this.GetParameterGroupUniqueIdFromCustomItem(entry.Item),
                    ConditionId = this.GetConditionalUniqueIdRefFromCustomItem(entry.Item),
                    AccessRights = this.GetAccessRightsFromCustomItem(entry.Item)
                })
                .ToList();

            if (writeValues)
            {
                foreach (var entry in parameters.Where(entry => !string.IsNullOrEmpty(entry.Parameter.Value)))
                {
                    this.SetParameterValue(entry.UniqueId, entry.Parameter.Value, deviceGuid);
                }
            }

            var groups = new List<Powerlink_MainImport.t_parameterGroup>();
            void AddGroups(IEnumerable<object> items)
            {
                foreach (var group in items?.OfType<Powerlink_MainImport.t_parameterGroup>() ?? Enumerable.Empty<Powerlink_MainImport.t_parameterGroup>())
                {
                    groups.Add(group);
                    AddGroups(group.Items1);
                }
            }

            AddGroups(wrapper.ApplicationProcessModularChild[0]?.parameterGroupList);

            foreach (var entry in parameters)
            {
                var holds = string.IsNullOrEmpty(entry.ConditionId)
                    || string.Equals(parameters.FirstOrDefault(condition => condition.UniqueId == entry.ConditionId)?.Parameter.Value, groups.FirstOrDefault(group => group.uniqueID == entry.GroupId)?.conditionalValue, StringComparison.OrdinalIgnoreCase);
                ((IParameter13)entry.Parameter).SetAccessRight(false, holds ? this.GetEnumValue<AccessRight>(entry.AccessRights) : AccessRight.Read);
            }

            objectManager.SetObject(metaObject, true);
        }
    }
}
