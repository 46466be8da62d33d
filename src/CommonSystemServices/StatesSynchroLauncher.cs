/*
 * Runs a loop service that, on each step, calls the "StatesSynchro" device service on every
 * sub-device of the system device, as long as the communication-lost flag is not set. If a
 * sub-device reports a failure and its LifeCommunication service returns true, the step sets the
 * flag, runs the Disconnect user function and stops. AfterRun ends the synchro service on all
 * sub-devices.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using DD.SysDev.Architecture;
using System;
using DD.FM.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace CommonSystemServices
{
    [DefaultService(true)]
    public class StatesSynchroLauncher : ArchitectureLayer.Services.AsynchronousServiceLoop, IAsynchronousServiceLauncher
    {
        #region Attributes

        IDeviceBrick systemDevice;
        IDeviceBrick currentDevice;

        const string SERVICE_ID = "StatesSynchro";

        const string LIFE_COMM_ID = "LifeCommunication";
        const string COMM_LOST_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#DeviceConnexionId|PRM#CommunicationLost|ATB#value";
        const string FUNCTION_MANAGER_BRICK_PATH = "ATV31#FunctionModule#FunctionModule.DD.UserFunctions";
        const string DISCONNECT_FUNCTION = "Disconnect";

        #endregion

        #region Constructor

        public StatesSynchroLauncher(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #endregion

        #region Overrides

        public override bool BeforeRun(params object[] arguments)
        {
            // The wait time is fixed at 1000, and any arguments passed in are ignored.
            base.ChangeWaitTime(1000);
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Ends the service on every sub-device, whether or not a step has visited it.
            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                device.EndSynchronousDeviceService(SERVICE_ID);
            }
            return new object[] { true };
        }

        protected override void DoOneStep()
        {
            IAttribute communicationLostAttribute = systemDevice.ExtraDataParametersManager.GetAttribute(COMM_LOST_ATTRIBUTE_PATH);

            // On n'execute SynchroService que si il n'y a pas de coupure de communication
            // communicationLostAttribute peut être null si la pile de communication est en train d'être libérée
            if (communicationLostAttribute == null || communicationLostAttribute.AsBoolean() == false)
            {
                foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    // Holds the sub-device currently being processed, so it can be checked for
                    // LifeCommunication.
                    currentDevice = device;

                    if (!LaunchStatesSynchroServices(device))
                    {
                        if (currentDevice.SynchronousServiceExists(LIFE_COMM_ID))
                        {
                            object[] result = currentDevice.ExecuteSynchronousDeviceService(LIFE_COMM_ID);
                            if (result != null && result.Length > 0 && ((bool)result[0]))
                            {
                                FunctionsManagerBrick functionManagerBrick = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(FUNCTION_MANAGER_BRICK_PATH);
                                // When the function manager is missing or the flag is null or
                                // already set, the remaining sub-devices are skipped for this
                                // step.
                                if (functionManagerBrick == null || communicationLostAttribute == null || communicationLostAttribute.AsBoolean())
                                {
                                    break;
                                }

                                // The flag is set before Disconnect, so the next steps skip the
                                // whole loop until it is cleared.
                                communicationLostAttribute.ChangeFrom(this, true);
                                functionManagerBrick.ExecuteFunctionId(DISCONNECT_FUNCTION, this);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the service exists and returns a bool true at index 1. For
        /// example, {x, true} gives false, and a missing service or a short or null result gives
        /// true.
        /// </summary>
        bool LaunchStatesSynchroServices(IDeviceBrick device)
        {
            bool ret = true;

            if (device.SynchronousServiceExists(SERVICE_ID))
            {
                object[] result = device.ExecuteSynchronousDeviceService(SERVICE_ID, null);
                if (result != null)
                {
                    if (result.Length > 1 && result[1] is bool)
                    {
                        ret = !((bool)result[1]);
                    }
                }
            }

            return ret;
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }

        #endregion
    }
}
