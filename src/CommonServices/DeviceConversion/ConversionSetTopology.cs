/*
 * Prepares an ATV31-to-ATV312 device conversion by choosing the target drive reference and
 * firmware. DoExecute first rewrites the standard-mode attributes through
 * SetExpertModeForConversion. For an ATV31 source, it then reads the saved drive reference,
 * derives the matching ATV312 reference and filters the firmware versions the parameter model
 * supports for it. The user confirms both in SetConversionDialog, and the confirmed values are
 * written into the System_Temp topology attributes of the owning device. Any other source only
 * gets an information message, and the result is a one-element array holding a bool.
 */
namespace CommonServices.DeviceConversion
{
    using DD.SysDev.Architecture;
    using DD.SysDev.System;

    using System.Threading;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using ParametersManager.Tools;
    using ParametersManager.Valorizations.Parameters;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Architecture;


    using ArchitectureLayer.Services;
    using ArchitectureLayer.Architecture;
    using DD.FM;
    using Microsoft.Win32;

    public class ConversionSetTopology : SynchronousService
    {
        /// <summary>
        /// Owner of this service, cast from the constructor argument; its parameter manager
        /// receives the chosen reference, firmware and mode values.
        /// </summary>
        private readonly IDeviceBrick systemDevice;

        private const string TOPOLOGY_PROVIDER_PATH = "ATV31#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        private const string ATV31_DEVICE_MODULE_TO_LOAD = "ATV31#SystemDeviceModule#SystemDeviceModule.CD.ParameterModelMDL#Topology|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|";
        private const string REFERENCE_SELECTED_ITEM_PATH = "ATV31#SystemDeviceModule#SystemDeviceModule.CD.ParameterModelMDL#Topology|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|ATB#Drive_Reference";

        private const string EXPERT_MODE = "NO";
        private const string MODE_ATB_ATV31 = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|PRM#DriveAtv31_Identification|ATB#DriveAtv31_IsStandardMode";
        private const string MODE_ATB_ATV312 = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_IsStandardMode";

        /// <summary>
        /// Supported ATV312 references, read again on each ATV31 run and replaced by the V5.2IE55
        /// reference list when the derived reference ends with S6.
        /// </summary>
        private IList reference;
        private IList firmware;
        private Thread askThread;
        /// <summary>
        /// Firmware choices offered in the dialog. Because it is a field, it survives between
        /// calls: each run adds any supported version not already present, then removes the
        /// versions that do not fit the derived reference.
        /// </summary>
        private List<string> actualFirmWareList;

        public ConversionSetTopology(IArchitectureElement serviceOwner)
            : base("DeviceConversion.SetTopology", (IServiceOwner)serviceOwner)
        {
            this.systemDevice = (IDeviceBrick)serviceOwner;
        }

        /// <summary>
        /// Expects the source device model id (string), the system version, the system DD id (Guid)
        /// and the saved parameter-manager structures, the first of which must hold the ATV31
        /// model. Returns { true } for a non-ATV31 source, for an OK with an empty selection and
        /// after a full selection is written. Returns { false } when the dialog is cancelled or the
        /// reference is refused.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool dialogResult = false;
            // Runs before any branch, so the mode attributes are rewritten even when the source is
            // not ATV31 or the conversion is later refused.
            SetExpertModeForConversion();


            string newReference = "ATV312H018M2";
            string newFirmware = "V5.1IE50";
            DD.FM.Architecture.FunctionsManagerBrick functionsManagerBrick = null;

            string sourceToDeviceModelId = (string)arguments[0];
            System.Version systemVersion = (System.Version)arguments[1];
            System.Guid systemDDID = (System.Guid)arguments[2];
            IList<DeviceSavedPMStructure> structures = (IList<DeviceSavedPMStructure>)arguments[3];
            string driveReference = string.Empty;
            string oldFw = string.Empty;
            string atv31NewFirmware = string.Empty;

            // If Source Drive is ATV 31 then we call the UI to get the new Reference and the Firmware values
            if (sourceToDeviceModelId == "ATV31")
            {
                #region GET THE REFERENCE FIRMWARE AND VERSION OF ATV31 DRIVE
                // In ModelDDS the ATV31 Drive Reference is in folder DriveAtv31_Current
                IParameter atv31Identification = structures[0].Model.GetConfiguration("DriveAtv31_Current").GetParameter("DriveAtv31_Identification");
                // Read as displayed strings, so the suffix checks and the Insert below work on the
                // text form of the reference.
                driveReference = atv31Identification.GetAttribute("DriveAtv31_Reference").AsDisplayedValue();
                oldFw = atv31Identification.GetAttribute("DriveAtv31_Version").AsDisplayedValue();
                #endregion

                #region GO TO THE DD RELEASE TABLE TO LOAD ALL THE POSSIBLE VALUES FROM ATV312 BY USING MODULE AS MODELSDDS
                // Looked up here so the unsupported-reference warning can be shown; if it comes
                // back null the warning is skipped, but the error is still reported.
                functionsManagerBrick = this.kernel.ElementsProvider.GetElement<DD.FM.Architecture.FunctionsManagerBrick>("ATV31#FunctionModule#FunctionModule.DD.UserFunctions");
                ParametersManager.Architecture.ParametersManagerBrick parameterManagerBrick = this.kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(TOPOLOGY_PROVIDER_PATH);

                // These SupportedValues lists come from the ATV312 model in the topology provider;
                // the reference, firmware and V5.2IE55 reference lists feed the filtering below.
                ListOfStringsAttribute referenceSupportedValues = parameterManagerBrick.parameterManagerPort.GetAttribute("MDL#Topology|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference|PPT#SupportedValues") as ListOfStringsAttribute;
                ListOfStringsAttribute firmwareSupportedValues = parameterManagerBrick.parameterManagerPort.GetAttribute("MDL#Topology|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Version|PPT#SupportedValues") as ListOfStringsAttribute;
                ListOfStringsAttribute referenceSupportedValues_52IE55 = parameterManagerBrick.parameterManagerPort.GetAttribute("MDL#Topology|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference_52IE55|PPT#SupportedValues") as ListOfStringsAttribute;
                ListOfStringsAttribute referenceSupportedValues_51IE54 = parameterManagerBrick.parameterManagerPort.GetAttribute("MDL#Topology|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference_51IE54|PPT#SupportedValues") as ListOfStringsAttribute;
                reference = referenceSupportedValues.AsList();
                firmware =  firmwareSupportedValues.AsList();
                #endregion
                #region CHECK REFERENCE IF VALIDATED FOR CONVERSION OR NOT
                // Strips a trailing A or X, then one further X if one is left; e.g. ATV31H018M2XA
                // becomes ATV31H018M2.
                if (driveReference.EndsWith("A") || driveReference.EndsWith("X"))
                {
                    driveReference = driveReference.Remove(driveReference.Length - 1);
                    if (driveReference.EndsWith("X"))
                    {
                        driveReference = driveReference.Remove(driveReference.Length - 1);
                    }
                }
                // Inserts 2 at index 5, right after the ATV31 prefix: ATV31H018M2 becomes
                // ATV312H018M2. The reference must have at least five characters here, or Insert
                // throws.
                string finalReference = driveReference.Insert(5, "2");
                IList atv312Ref = new List<string> { finalReference };
                // Any "empty" entry is dropped so it is neither matched as a reference nor offered
                // as firmware.
                reference.Remove("empty");
                firmware.Remove("empty");
                #endregion

                #region GET THE FIRMWARE VALUES FROM DD RELEASE TABLE
                // Created on the first ATV31 run; later runs reuse the same list.
                if (actualFirmWareList == null)
                {
                    actualFirmWareList = new List<string>();
                }
                foreach (string item in firmware)
                {
                    if (!actualFirmWareList.Contains(item))
                    {
                        actualFirmWareList.Add(item);
                    }
                }
                // References that do not end in S6 are not offered V5.2IE55.
                if (!finalReference.EndsWith("S6"))
                {
                    if (actualFirmWareList.Contains("V5.2IE55"))
                    {
                        actualFirmWareList.Remove("V5.2IE55");    
                    }
                }
                else if (finalReference.EndsWith("S6"))
                {
                    // S6 references are checked against the V5.2IE55 reference list instead, and
                    // firmware V5.1IE54, V5.1IE56 and V5.1IE57 are withheld from the choices.
                    reference.Clear();
                    reference = referenceSupportedValues_52IE55.AsList();
                    reference.Remove("empty");
                    if (firmware.Contains("V5.1IE54"))
                    {
                        actualFirmWareList.Remove("V5.1IE54");
                    }
                    if (actualFirmWareList.Contains("V5.1IE56"))
                    {
                        actualFirmWareList.Remove("V5.1IE56");
                    }
                    if (actualFirmWareList.Contains("V5.1IE57"))
                    {
                        actualFirmWareList.Remove("V5.1IE57");
                    }
                }
                #endregion
                #region CHECK REFERENCE PRESENT IN LIST OR NO TO SHOW THE SELECTION DIALOUG
                // Only a derived reference found in the supported list opens the dialog, and the
                // dialog offers just that single reference rather than the whole list.
                if (reference.Contains(finalReference))
                {
                    SetConversionDialog dialog = new SetConversionDialog();
                    dialog.Reference = atv312Ref;
                    dialog.Firmware = actualFirmWareList;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        #region COPY THE SELECTED REFERENCE AND FIRMWARE
                        // An OK with no reference or no firmware selected ends the service with
                        // true and writes nothing.
                        if (string.IsNullOrEmpty(dialog.SelectedReference))
                        {
                            return new object[] { true };
                        }
                        if (string.IsNullOrEmpty(dialog.SelectedFirmware))
                        {
                            return new object[] { true };
                        }
                        newReference = dialog.SelectedReference;
                        newFirmware = dialog.SelectedFirmware;
                        // The main reference and version attributes are always written; the
                        // firmware also decides which variant reference attribute gets the same
                        // value.
                        this.systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference").ChangeFromString(this, newReference);

                        // V5.1IE54, V5.1IE56 and V5.1IE57 share the _51IE54 reference attribute,
                        // V5.2IE55 uses the _52IE55 one, and any other version sets neither.
                        if (newFirmware.Equals("V5.1IE54") || newFirmware.Equals("V5.1IE56") || newFirmware.Equals("V5.1IE57"))
                        {
                            systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference_51IE54").ChangeFromString(this, newReference);
                        }
                        if (newFirmware.Equals("V5.2IE55"))
                        {
                            systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference_52IE55").ChangeFromString(this, newReference);
                        }
                        systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Version").ChangeFromString(this, newFirmware);
                        #endregion
                        dialogResult = true;
                    }
                }
                else
                {
                    // For a refused reference, a modeless warning is shown when the functions
                    // manager was found, an error naming the derived reference goes to the
                    // services manager, and the result stays false.
                    DD.FM.MsgConf msgConf = new DD.FM.MsgConf(DD.FM.MsgIco.Warning, DD.FM.MsgStyle.Modeless, DD.FM.MsgBt.Ok, "Device Conversion");
                    if (functionsManagerBrick != null)
                    {
                        functionsManagerBrick.DisplayMessageDialogBox(msgConf, new List<string> { "Reference not supported for Device Conversion" });
                    }
                    this.kernel.ServicesManager.NotifyError(ErrorLevel.Error, (finalReference + " is not supported for Device Conversion"));
                }
                #endregion
            }
            else
            {
                // Non-ATV31 sources get an information message only, and the service still returns
                // true.
                string title = "Device Conversion";
                List<string> msglst = new List<string> { "Source DTM should be ATV31"};
                functionsManagerBrick = this.kernel.ElementsProvider.GetElement<DD.FM.Architecture.FunctionsManagerBrick>("ATV31#FunctionModule#FunctionModule.DD.UserFunctions");
                if (functionsManagerBrick != null)
                {
                    functionsManagerBrick.DisplayMessageDialogBox(new DD.FM.MsgConf(DD.FM.MsgIco.Information, DD.FM.MsgStyle.Modeless, DD.FM.MsgBt.Ok, title), msglst);
                }
                return (new object[] { true });
            }
            return (new object[] { dialogResult });
        }

        /// <summary>
        /// Writes EXPERT_MODE into the IsStandardMode attributes of both the ATV31 and ATV312
        /// temporary topology entries, skipping whichever one the parameter manager does not
        /// return.
        /// </summary>
        private void SetExpertModeForConversion()
        {
            ParametersManager.Valorizations.Attributes.IAttribute atv31AtbGenMode = systemDevice.ParametersManager.GetAttribute(MODE_ATB_ATV31);
            ParametersManager.Valorizations.Attributes.IAttribute atv312AtbGenMode = systemDevice.ParametersManager.GetAttribute(MODE_ATB_ATV312);

            if (atv31AtbGenMode != null)
                atv31AtbGenMode.ChangeFrom(this, EXPERT_MODE);

            if (atv312AtbGenMode != null)
                atv312AtbGenMode.ChangeFrom(this, EXPERT_MODE);           
        }
    }
}
