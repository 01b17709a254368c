using System;
using _3S.CoDeSys.Core.Objects;
using _3S.CoDeSys.Core.Online;
using _3S.CoDeSys.DeviceObject;
using _3S.CoDeSys.Core.Engine;
using System.Linq;
using _3S.CoDeSys.Core;

namespace MelnoRio.Powerlink
{
    /// <summary>
    /// Monitors the state of the online connection for the Device Editor, so it knows if it's online or offline
    /// </summary>
    public class OnlineMonitor
    {
        public event EventHandler SystemOnline;
        public event EventHandler SystemOffline;
        public event EventHandler<OnlineParameterChangedEventArgs> ParameterChanged;

        private IOnlineDevice6 onlineDevice;
        private int onlineCounter;
        private IOnlineVarRef onlineVariableReference;

        public OnlineMonitor()
        {
            InitialiseOnlineDevice();

            if (OnlineDeviceStub != null)
            {
                OnlineManagerAfterDeviceLogin(null, null);
            }
        }

        public bool Online
        {
            get { return onlineCounter > 0; }
        }

        private static int ProjectHandle
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject.Handle; }
        }

        private static IMetaObjectStub OnlineDeviceStub
        {
            get
            {
                var objectManager = APEEnvironment.ObjectManager;
                return objectManager.GetAllObjects(ProjectHandle)
                                    .Select(guid => objectManager.GetMetaObjectStub(ProjectHandle, guid))
                                    .Where(
                                        meta =>
                                        objectManager.GetObjectToRead(ProjectHandle, meta.ObjectGuid).Object is
                                        IDeviceObject)
                                    .FirstOrDefault(
                                        metaObjectStub =>
                                        APEEnvironment.OnlineManager.GetOnlineDevice(metaObjectStub.ObjectGuid).
                                            IsConnected);
            }
        }

        /// <summary>
        /// Configures the parameter being monitored
        /// </summary>
        /// <param name="connector">The device connector it is connected to</param>
        /// <param name="objectId"></param>
        public void SetupOnlineParameter(IConnector connector, Guid objectId)
        {
            if (onlineVariableReference != null)
                return;

            try
            {
                var parameter = connector.HostParameterSet.GetParameter(NmtStateParameterId) as IDataElement2;

                if (parameter != null && parameter.CanWatch)
                {
                    var varRet = parameter.CreateWatch();
                    varRet.Changed += OnlineVariableReferenceChanged;
                    onlineVariableReference = varRet;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidObjectGuidException)
            {
            }
        }

        /// <summary>
        /// Deregister from online callbacks so resources may be freed
        /// </summary>
        public void DeregisterOnlineMonitoring()
        {
            ClearVariableMonitoring();

            var om = APEEnvironment.OnlineManager;
            om.AfterDeviceLogin -= OnlineManagerAfterDeviceLogin;
            om.AfterDeviceLogout -= OnlineManagerAfterDeviceLogout;
        }

        /// <summary>
        /// Access the current cached value of the onlineVariableReference variable
        /// </summary>
        /// <returns></returns>
        public string GetOnlineVariableValue()
        {
            string ret;
            try
            {
                ret = onlineVariableReference?.Value.ToString();
            }
            catch (NoMonitoringValueException)
            {
                ret = string.Empty;
            }
            return ret;
        }

        /// <summary>
        /// Deregisters online monitoring of the variable specified by onlineVariableReference
        /// </summary>
        private void ClearVariableMonitoring()
        {
            if (onlineVariableReference != null)
            {
                onlineVariableReference.Changed -= OnlineVariableReferenceChanged;
            }
            onlineVariableReference = null;
        }

        /// <summary>
        /// Fires an update of the current value of the variable being monitored
        /// </summary>
        /// <param name="varRef"></param>
        private void OnlineVariableReferenceChanged(IOnlineVarRef varRef)
        {
            if (varRef.State != VarRefState.Ok) return;

            var currentVal = varRef.Value.ToString();
            ParameterChanged?.Invoke(this, new OnlineParameterChangedEventArgs(currentVal));
        }

        /// <summary>
        /// Prepares online monitoring by finding the correct online device
        /// </summary>
        private void InitialiseOnlineDevice()
        {
            if (onlineDevice != null)
                return;

            APEEnvironment.OnlineManager.AfterDeviceLogin -= OnlineManagerAfterDeviceLogin;
            APEEnvironment.OnlineManager.AfterDeviceLogin += OnlineManagerAfterDeviceLogin;

            APEEnvironment.OnlineManager.AfterDeviceLogout -= OnlineManagerAfterDeviceLogout;
            APEEnvironment.OnlineManager.AfterDeviceLogout += OnlineManagerAfterDeviceLogout;
        }

        /// <summary>
        /// Decrements the online counter variable when logging out and signals the change in status if counter is zero
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineManagerAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (onlineCounter-- > 1) return;
            SystemOffline?.Invoke(this, new EventArgs());
            onlineCounter = 0;
        }

        /// <summary>
        /// Increments the online counter variable when logging in and signals the change in status if counter is zero
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineManagerAfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            if (onlineDevice == null && OnlineDeviceStub != null)
            {
                var om = APEEnvironment.OnlineManager;
                onlineDevice = om.GetOnlineDevice(OnlineDeviceStub.ObjectGuid) as IOnlineDevice6;
            }

            if (onlineCounter++ != 0) return;
            SystemOnline?.Invoke(this, new EventArgs());
        }

        public const long NmtStateParameterId = 0x08000006;
    }

    /// <summary>
    /// Encapsulates the new value of a changed parameter
    /// </summary>
    public class OnlineParameterChangedEventArgs : EventArgs
    {
        public OnlineParameterChangedEventArgs(string moduleStatus)
        {
            ModuleStatus = moduleStatus;
        }

        public string ModuleStatus { get; private set; }
    }
}
