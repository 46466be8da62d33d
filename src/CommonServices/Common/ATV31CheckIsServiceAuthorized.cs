/*
 * Decides whether device services may run on this drive. The constructor registers a check for
 * each service id, and each check reads state flags from the base class and extra-data attributes,
 * then returns IsAuthorized or IsntAuthorized, showing a warning dialog when it refuses. Most
 * checks can refuse only while systemDevice.IsInSynchroMode; CheckForCommandInactive instead
 * branches on protocol timeout and forced local. State is shared through the extra-data flags
 * isInactiveMsgShown and FirmCmdInactive: ChecksGatingOnStates clears both, while
 * CheckForCommandInactive reads them and sets isInactiveMsgShown, so the inactive warning returns
 * after a gating check has run.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using DD.SysDev.System;
using ParametersManager.Valorizations.Attributes;
using DD.FM;
using DD.SysDev.Architecture;

namespace CommonServices.Common
{
    /// <summary>
    /// The flags used below (motorRunning, currentInjection, forcedLocal and others) and
    /// systemDevice are not declared here, so they come from CheckIsServiceAuthorized.
    /// </summary>
    public class ATV31CheckIsServiceAuthorized : CheckIsServiceAuthorized
    {
        private bool serviceInitialized = false;
        private bool isDisplay = false;

        /// <summary>
        /// Binds each service id string to one of the private checks, and several ids share a
        /// check. Connect, the three password functions and factory settings use the gating check.
        /// Forward and Reverse refuse only on forced local, Run uses the stop-state check, and
        /// Disconnect uses the inactive-command check.
        /// </summary>
        public ATV31CheckIsServiceAuthorized(IArchitectureElement serviceOwner)
            : base(serviceOwner)
        {
            //Connect
            AddCustomizedServiceAutorization("ConnectCommandService", new DD.SysDev.System.AddCustomizedServiceAutorization(ChecksGatingOnStates));
            AddCustomizedServiceAutorization("ForwardCommandService", new DD.SysDev.System.AddCustomizedServiceAutorization(ChecksForcedLocal));
            AddCustomizedServiceAutorization("ReverseCommandService", new DD.SysDev.System.AddCustomizedServiceAutorization(ChecksForcedLocal));
            AddCustomizedServiceAutorization("RunCommandService", new DD.SysDev.System.AddCustomizedServiceAutorization(CheckLocalStop));
            //Autotune
            AddCustomizedServiceAutorization("ATV31Autotune", new DD.SysDev.System.AddCustomizedServiceAutorization(AutotuneAutorization));
            //Password
            AddCustomizedServiceAutorization("ProtectionUpdatePasswordFunction", new DD.SysDev.System.AddCustomizedServiceAutorization(ChecksGatingOnStates));
            AddCustomizedServiceAutorization("ProtectionCreatePasswordFunction", new DD.SysDev.System.AddCustomizedServiceAutorization(ChecksGatingOnStates));
            AddCustomizedServiceAutorization("ProtectionDeletePasswordFunction", new DD.SysDev.System.AddCustomizedServiceAutorization(ChecksGatingOnStates));
            //Factory Settings 
            AddCustomizedServiceAutorization("ATV31FactorySettingsFunction", new DD.SysDev.System.AddCustomizedServiceAutorization(ChecksGatingOnStates));

            AddCustomizedServiceAutorization("DisconnectCommandService", new DD.SysDev.System.AddCustomizedServiceAutorization(CheckForCommandInactive));
        }

        /// <summary>
        /// Verifie si une opération du menu Control Terminal n'est pas autorisée en raison d'une configuration particulière du variateur.
        /// Interdit l'accés si la communication correspond à la valeur définit dans CommandInactivited.
        /// </summary>
        /// <param name="serviceId">Id du service qui appelle le test</param>
        /// <param name="serviceArgs">Arguments du service</param>
        /// <returns>ServiceResult.IsAuthorized = You are authorized to access this service - ServiceResult.IsntAuthorized = You are not authorized to access this service</returns>
        private ServiceResult ChecksGatingOnStates(string serviceId, object[] serviceArgs)
        {
            // The same extra-data paths are read again in CheckForCommandInactive, so both methods
            // must keep them identical for the reset below to reach it.
            string extraDataIsInactiveMsgShown = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#isInactiveMsgShown|ATB#value";
            string parameterPathActiveControl = "MDL#DeviceParameters|CFG#RAM|PRM#ADC|ATB#Value";
            IDeviceBrick connectedSubDevice = null;

            // Only the first sub-device that SubDevices.Values enumerates is used. With no
            // sub-device, activeControl stays null and the "CT" comparison below is false.
            foreach (IDeviceBrick tmpSubDevice in systemDevice.SubDevices.Values)
            {
                connectedSubDevice = tmpSubDevice;
                break;
            }

            string activeControl = null;
            if (connectedSubDevice != null)
            {
                // Reads the ADC parameter of the RAM configuration as text and compares it with
                // "CT" further down.
                activeControl = connectedSubDevice.ParametersManager.GetAttribute(parameterPathActiveControl).AsString();
            }

            // reset extraData for display alert only one time
            if (systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsInactiveMsgShown).AsBoolean())
            {
                // Clearing isInactiveMsgShown here makes the next Disconnect check show its
                // inactive warning again instead of skipping it.
                systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsInactiveMsgShown).ChangeFrom(this, false);
            }

            string firmCmdRejectedExtraData = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#FirmCmdInactive|ATB#value";
            if (systemDevice.ExtraDataParametersManager.GetAttribute(firmCmdRejectedExtraData).AsBoolean())
            {
                // FirmCmdInactive is cleared as well, so the next Disconnect check takes its
                // non-rejected branch unless the flag is set again elsewhere.
                systemDevice.ExtraDataParametersManager.GetAttribute(firmCmdRejectedExtraData).ChangeFrom(this, false);
            }
            ServiceResult serviceResultValue = ServiceResult.IsAuthorized;

            // Outside synchro mode the result stays IsAuthorized and no dialog is shown.
            if (systemDevice.IsInSynchroMode)
            {
                // Example: in synchro mode with the motor stopped, no injection, no autotune and
                // no forced local, an ADC value of "CT" still refuses the service.
                if ((motorRunning.AsBoolean() || currentInjection.AsBoolean() || autotuneRunning.AsBoolean() || forcedLocal.AsBoolean()) || activeControl == "CT")
                {
                    serviceResultValue = ServiceResult.IsntAuthorized;
                }
                else
                {
                    serviceResultValue = ServiceResult.IsAuthorized;
                }
            }

            if (serviceResultValue != ServiceResult.IsAuthorized)
            {
                // A refusal caused by current injection, "CT" or forced local shows the ADC
                // configuration message and returns at once, so the generic message below is not
                // shown as well. A refusal caused only by a running motor or autotune falls
                // through to it.
                if (currentInjection.AsBoolean() || activeControl == "CT" || forcedLocal.AsBoolean())
                {
                    systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.None, MsgStyle.Warning, MsgBt.Ok, CommonServices.Properties.Resources.ADC_PARAM_CONFIG_HEADER), new List<string>() { CommonServices.Properties.Resources.ADC_PARAM_CT });
                    return serviceResultValue;
                }
            }

            if (serviceResultValue != ServiceResult.IsAuthorized)
            {
                systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.None, MsgStyle.Warning, MsgBt.Ok, CommonServices.Properties.Resources.AUTHORIZED_OPERATION_HEADER), new List<string>() { CommonServices.Properties.Resources.AUTHORIZED_OPERATION_TEXT });

            }

            return serviceResultValue;
        }

        /// <summary>
        /// Vérifie si les pré-requis sont faits avant le tuning, dans le cas contraire affiche un message.
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="serviceArgs"></param>
        /// <returns></returns>
        private ServiceResult AutotuneAutorization(string serviceId, object[] serviceArgs)
        {
            ServiceResult serviceResultValue;
            bool freeWheelStateBoolean = false;
            // A null attribute, or any status other than "FreeWheel", leaves the free-wheel flag
            // false.
            IAttribute currentStateExtradata = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#StateDetection|PRM#DeviceCurrentStatus|ATB#value");
            if(currentStateExtradata != null && currentStateExtradata.AsString() == "FreeWheel")
            {
                freeWheelStateBoolean = true;
            }
            if (systemDevice.IsInSynchroMode)
            {
                // Any one of these seven conditions refuses the autotune. One is negated: it is
                // refused when the control panel flag is false. Outside synchro mode it is always
                // authorized.
                if (inFault.AsBoolean() || !isControlPanelActive.AsBoolean() || motorRunning.AsBoolean() || currentInjection.AsBoolean() || autotuneRunning.AsBoolean() || notReadyForGatingRequest_FastStop.AsBoolean() || freeWheelStateBoolean)
                {
                    serviceResultValue = ServiceResult.IsntAuthorized;
                }
        else
            {
                serviceResultValue = ServiceResult.IsAuthorized;
            }
        }
        else
        {
                serviceResultValue = ServiceResult.IsAuthorized;
            }

            if (serviceResultValue != ServiceResult.IsAuthorized)
            {
                systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.None, MsgStyle.Warning, MsgBt.Ok, CommonServices.Properties.Resources.AUTHORIZED_OPERATION_HEADER), new List<string>() { CommonServices.Properties.Resources.AUTHORIZED_OPERATION_TEXT });
            }
            return serviceResultValue;
        }

        /// <summary>
        /// Verifie si une opération est autorisé quand Force Local est actif
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="serviceArgs"></param>
        /// <returns></returns>
        private ServiceResult ChecksForcedLocal(string serviceId, object[] serviceArgs)
        {
            ServiceResult serviceResultValue;
            // Refuses only when synchro mode and forced local are both true. Otherwise it
            // authorizes without a dialog.
            if (systemDevice.IsInSynchroMode && forcedLocal.AsBoolean())
            {
                serviceResultValue = ServiceResult.IsntAuthorized;
            }
            else
            {
                serviceResultValue = ServiceResult.IsAuthorized;
            }

            if (serviceResultValue != ServiceResult.IsAuthorized)
            {
                systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.None, MsgStyle.Warning, MsgBt.Ok, CommonServices.Properties.Resources.AUTHORIZED_OPERATION_HEADER), new List<string>() { CommonServices.Properties.Resources.AUTHORIZED_OPERATION_TEXT });
        }

            return serviceResultValue;
        }

        /// <summary>
        /// Verifie si une opération du menu Control Terminal n'est pas autorisée en raison d'une configuration particulière du variateur :
        /// Local Forcé
        /// Arrêt local non géré
        /// </summary>
        /// <param name="serviceId">Id du service qui appelle le test</param>
        /// <param name="serviceArgs">Arguments du service</param>
        /// <returns>ServiceResult.IsAuthorized = You are authorized to access this service - ServiceResult.IsntAuthorized = You are not authorized to access this service</returns>
        private ServiceResult CheckLocalStop(string serviceId, object[] serviceArgs)
        {
            ServiceResult serviceResultValue;
            bool freeWheelStateBoolean = false;
            // Same free-wheel detection as in AutotuneAutorization, read from the
            // DeviceCurrentStatus extra data.
            IAttribute currentStateExtradata = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#StateDetection|PRM#DeviceCurrentStatus|ATB#value");
            if(currentStateExtradata != null && currentStateExtradata.AsString() == "FreeWheel")
            {
                freeWheelStateBoolean = true;
            }
            // Run is refused in synchro mode if the fast-stop not-ready flag is set or the drive
            // reports free wheel. Motor or injection state is not checked here.
            if (systemDevice.IsInSynchroMode && (notReadyForGatingRequest_FastStop.AsBoolean() || freeWheelStateBoolean))
            {
                serviceResultValue = ServiceResult.IsntAuthorized;
            }
            else
            {
                serviceResultValue = ServiceResult.IsAuthorized;
            }


            if (serviceResultValue != ServiceResult.IsAuthorized)
            {
                systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.None, MsgStyle.Warning, MsgBt.Ok, CommonServices.Properties.Resources.AUTHORIZED_OPERATION_HEADER), new List<string>() { CommonServices.Properties.Resources.AUTHORIZED_OPERATION_TEXT });
            }

            return serviceResultValue;
        }

        /// <summary>
        /// Verifie si une opération n'est autorisée quand Inactif est actif du coté envoie du drive
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="serviceArgs"></param>
        /// <returns></returns>
        private ServiceResult CheckForCommandInactive(string serviceId, object[] serviceArgs)
        {
            // Unlike the gating check, the active-control value here is read from the TCT
            // parameter, not from ADC.
            string extraDataFirmCmd = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#FirmCmdInactive|ATB#value";
            string extraDataIsInactiveMsgShown = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#isInactiveMsgShown|ATB#value";
            string parameterPathActiveControl = "MDL#DeviceParameters|CFG#RAM|PRM#TCT|ATB#Value";
            string extraDataIsForceLocalApplied = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ForceLocalStates|PRM#isForceLocalApplied|ATB#value";

            // test if inactive cmd detected
            bool isInfirmWarningChecked = systemDevice.ExtraDataParametersManager.GetAttribute(extraDataFirmCmd).AsBoolean();
            //test if already shown
            bool isAlreadyShown = systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsInactiveMsgShown).AsBoolean();
            // isForceLocalApplied lets one request with current injection pass after the ADC
            // confirmation. It is cleared again below once it has been used.
            bool isForceLocalApplied = systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsForceLocalApplied).AsBoolean();

            IDeviceBrick connectedSubDevice = null;

            // Takes the first sub-device, as in ChecksGatingOnStates. activeControl starts empty
            // here rather than null.
            foreach (IDeviceBrick tmpSubDevice in systemDevice.SubDevices.Values)
            {
                connectedSubDevice = tmpSubDevice;
                break;
            }

            string activeControl = string.Empty;
            if (connectedSubDevice != null)
            {
                activeControl = connectedSubDevice.ParametersManager.GetAttribute(parameterPathActiveControl).AsString();
            }

            var autorization = ServiceResult.IsAuthorized;

            // A protocol timeout or forced local sends control to the last branch, which always
            // authorizes.
            if (!systemDevice.ProtocolManager.IsInTimeout() && !forcedLocal.AsBoolean())
            {

                if (isInfirmWarningChecked == false)
                {
                    // TRN (case-insensitive) without current injection authorizes at once and
                    // leaves every extra-data flag unchanged.
                    if (activeControl != null && !currentInjection.AsBoolean() && activeControl.ToUpper() == "TRN")
                    {
                        return autorization;
                    }
                    else if (currentInjection.AsBoolean())
                    {
                        // With current injection, the first request opens the ADC confirmation
                        // dialog and is refused. If isForceLocalApplied is already true, the
                        // request passes and the flag is cleared, so the next injected request
                        // asks again.
                        if (isForceLocalApplied == false)
                        {
                            IList<string> listText = new List<string>();
                            listText.Add(CommonServices.Properties.Resources.ADC_PARAM_CONFIG_HEADER);
                            listText.Add(CommonServices.Properties.Resources.ADC_PARAM_CONFIG);

                            systemDevice.functionManager.DisplayComplexDialogBox("ConfirmDialogBoxADC", listText);
                            autorization = ServiceResult.IsntAuthorized;
                            return autorization;
                        }
                        else
                        {
                            autorization = ServiceResult.IsAuthorized;
                            systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsForceLocalApplied).ChangeFrom(this, false);
                        }
                    }
                    else if (activeControl != null && activeControl.ToUpper() != "TRN")
                    {
                        // For a non-TRN value, the inactive warning is shown only while
                        // isInactiveMsgShown is false. After that, requests pass without a dialog
                        // until ChecksGatingOnStates clears the flag.
                        if (isAlreadyShown == false)
                        {
                            if (isControlPanelActive.AsBoolean()) // if display is connected
                            {
                                // The dialog's returned array decides the result. Only a first
                                // element whose text is "1" authorizes and records the warning as
                                // shown. Any other answer or a null result refuses and leaves the
                                // flag false, so the warning appears again on the next call.
                                object[] paramsIHM = systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("InactiveSafetyWarning");
                                if (paramsIHM != null && paramsIHM[0].ToString() == "1")
                                {
                                    autorization = ServiceResult.IsAuthorized;
                                    systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsInactiveMsgShown).ChangeFrom(this, true);
                                }
                                else
                                {
                                    autorization = ServiceResult.IsntAuthorized;
                                }
                            }
                            else
                            {
                                // Without the control panel, the warning is opened with Yes_No
                                // buttons and its answer is not read. The request is authorized
                                // and the warning is marked as shown.
                                systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("InactiveSafetyWarning", DD.FM.Architecture.SafetyParams.ePopupButtonType.Yes_No);
                                autorization = ServiceResult.IsAuthorized;
                                systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsInactiveMsgShown).ChangeFrom(this, true);
                            }

                            return autorization;
                        }
                        else
                        {
                            // Setting the already-true flag again has no effect on the result,
                            // which falls through to IsAuthorized.
                            systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsInactiveMsgShown).ChangeFrom(this, true);
                        }
                    }
                }
                else // firmware cmd reject true
                {
                    // When firmware command rejection is flagged, a non-TRN value shows the
                    // TCT-specific warning once and authorizes. If the warning was already shown,
                    // or the value is TRN, the request falls through to the final IsAuthorized.
                    if (activeControl != null && activeControl.ToUpper() != "TRN")
                    {
                        if (isAlreadyShown == false)
                        {
                            systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("InactiveSafetyWarningForTCTParam");
                            autorization = ServiceResult.IsAuthorized;
                            systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsInactiveMsgShown).ChangeFrom(this, true);
                            return autorization;
                        }
                    }
                }
            }
            else // Cas Local Forcé
            {
                // Under forced local, the warning is shown on every non-TRN request, without
                // checking isInactiveMsgShown. A timeout without forced local shows nothing.
                if (forcedLocal.AsBoolean())
                {
                    if (activeControl != null && activeControl.ToUpper() != "TRN")
                    {
                        systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("InactiveSafetyWarning", DD.FM.Architecture.SafetyParams.ePopupButtonType.Yes_No);
                        systemDevice.ExtraDataParametersManager.GetAttribute(extraDataIsInactiveMsgShown).ChangeFrom(this, true);
                    }
                }
                autorization = ServiceResult.IsAuthorized;
            }

            // The only refusals in this method are the ADC confirmation and a declined inactive
            // warning on the control panel path.
            return autorization;
        }
    }
}
