/*
 * Runs one upload over the system device tree, guarded by the UploadDownloadRunning flag so that a
 * run already in progress is not started again. OnRun sets the flag, calls LaunchUpload and clears
 * the flag in a finally block. It then stamps the setting-panel status with the current time.
 * LaunchUpload first checks protocol compatibility against the first sub-device, then runs the
 * UploadDevice service on the device and recurses into its sub-devices. AfterRun returns the
 * success flag.
 */
using System;

using ArchitectureLayer.Services;

using DD.SysDev.Architecture;

using ParametersManager.Valorizations.Attributes;

namespace CommonSystemServices
{
    public class UploadProduct : AsynchronousServiceSingle
    {
        #region Constants
        /// <summary>
        /// Service Identifier of this service.
        /// </summary>
        private const string SERVICE_ID = "UploadSystem";
        private const string UPLOAD_DOWNLOAD_RUNNING_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#UploadDownloadRunning|ATB#value";
        /// <summary>
        /// This is compared for equality with the working physical protocol id reported by the
        /// protocols manager.
        /// </summary>
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        private const string PATH_ARE = "MDL#DeviceParameters|CFG#RAM|PRM#ARE|ATB#Value";
        private const string SETTING_PNL_STATUS_PARAM_PATH = "MDL#Environment|CFG#Operate|PRM#SettingPanelStatus|ATB#value";
        #endregion // Constants

        #region Fields
        private readonly IDeviceBrick systemDevice;
        /// <summary>
        /// This is set to true at the start of OnRun, so a run skipped because another upload is in
        /// progress still reports success.
        /// </summary>
        private bool uploadSucceeded = false;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Creates a new instance of UploadProduct service.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public UploadProduct(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }
        #endregion Constructor

        #region Methods overridden from AsynchronousService
        /// <summary>
        /// Executed before the service execution.
        /// </summary>
        /// <param name="arguments">No parameters.</param>
        /// <returns>True.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            return true;
        }

        /// <summary>
        /// Executed at the end of the service execution.
        /// </summary>
        /// <param name="interupted">No parameters.</param>
        /// <param name="arguments">No parameters.</param>
        /// <returns>The upload result.</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { uploadSucceeded };
        }

        /// <summary>
        /// Execution of the service.
        /// </summary>
        /// <param name="arguments">No parameters.</param>
        protected override void OnRun(params object[] arguments)
        {
            uploadSucceeded = true;
            bool executeBackup = true;

            IAttribute uploadDownloadRunningAttribute = systemDevice.ExtraDataParametersManager.GetAttribute(UPLOAD_DOWNLOAD_RUNNING_ATTRIBUTE_PATH);
            IAttribute settingPanelStatusAttribute = systemDevice.ExtraDataParametersManager.GetAttribute(SETTING_PNL_STATUS_PARAM_PATH);

            if (uploadDownloadRunningAttribute != null)
            {
                // An upload already in progress skips this one entirely, including the time stamp.
                if (uploadDownloadRunningAttribute.AsBoolean())
                {
                    executeBackup = false;
                }
                else
                {
                    // The flag is set before uploading, so a concurrent run sees it and skips.
                    uploadDownloadRunningAttribute.ChangeFrom(this, true);
                }
            }

            if (executeBackup == true)
            {
                try
                {
                    uploadSucceeded = LaunchUpload(systemDevice);
                }
                finally
                {
                    if (uploadDownloadRunningAttribute != null)
                    {
                        // The flag is cleared whether or not the upload succeeded or threw.
                        uploadDownloadRunningAttribute.ChangeFrom(this, false);
                    }
                }
                if (settingPanelStatusAttribute != null)
                {
                    // Hour and minute are not zero-padded, so 9:05 is stored as "9:5".
                    settingPanelStatusAttribute.ChangeFrom(this, DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString());
                }
            }
        }

        private delegate object[] ExecSyncService(string serviceId, params object[] arguments);

        #endregion

        #region Private methods
        /// <summary>
        /// The drive is always taken from systemDevice's first sub-device, not from the device
        /// argument. The compatibility checks therefore repeat at every level of recursion.
        /// </summary>
        private bool LaunchUpload(IDeviceBrick device)
        {
            bool ret = true;

            IDeviceBrick drive = null;
            // The first value in the sub-device collection's enumeration order is taken.
            foreach (IDeviceBrick iDeviceBrick in systemDevice.SubDevices.Values)
            {
                drive = iDeviceBrick; //We take the first item
                break;
            }

            if (drive != null)
            {
                IAttribute areAttr = drive.ParametersManager.GetAttribute(PATH_ARE);
                String currentPhysicalProtocolId = systemDevice.ProtocolsManager.GetWorkingPhysicalProtocol();

                // On CANopen, a 312 drive is rejected unless its ARE value is "NO", and any other
                // drive is rejected outright.
                if (currentPhysicalProtocolId == CANOPEN_ID && drive.DeviceId.EndsWith("312") && areAttr.AsString() != "NO")    //Error,Are not compatible
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Blocking, CommonServices.Properties.Resources.ERROR_ATV312_CANOPEN_COMPATIBILITY);
                    return false;
                }
                else if (currentPhysicalProtocolId == CANOPEN_ID && drive.DeviceId.EndsWith("312") == false)    //Error,Are not CANopen
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Blocking, CommonServices.Properties.Resources.ERROR_ATV31_CANOPEN_COMPATIBILITY);
                    return false;
                }

                if (device.SynchronousServiceExists("UploadDevice"))
                {

                    // Execute runs only after Init succeeds, but End is called in both cases.
                    ret = device.InitSynchronousDeviceService("UploadDevice");
                    if (ret)
                    {
                        object[] result = device.ExecuteSynchronousDeviceService("UploadDevice");
                        // Success requires a first element that is a bool true. A null, empty or
                        // non-bool result counts as failure.
                        ret = result != null && result.Length > 0 && result[0] is bool && ((bool)result[0]);
                    }

                    device.EndSynchronousDeviceService("UploadDevice");
                }

                if (ret)
                {
                    foreach (IDeviceBrick subDevice in device.SubDevices.Values)
                    {
                        // Once ret is false, the && short-circuits, so the remaining sub-devices
                        // are not uploaded.
                        ret = ret && LaunchUpload(subDevice);
                    }
                }
            }
            else
            {
                // A system device with no sub-devices reports an information message and fails the
                // upload.
                kernel.ServicesManager.NotifyError(ErrorLevel.Information, CommonServices.Properties.Resources.DEFAULT_CONNEXION);
                ret = false;
            }
            return ret;
        }
        #endregion Private methods

    }
}
