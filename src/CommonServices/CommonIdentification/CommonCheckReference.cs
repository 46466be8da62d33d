/*
 * Checks that the connected drive matches the drive module loaded in the project and, when it
 * does, copies identification data from the drive into the project topology. DoExecute connects
 * through the subclass's Connect and reads the three identification strings. It stores a firmware
 * string, chooses the ATV31 or ATV312 name into m_Drive, and runs CheckReferenceCompatibility,
 * which compares VGP and TSP values and may ask the user about firmware. Only an OK result leads
 * to the Set...Information methods, which read more registers through ReadParameter and write
 * formatted values. Disconnect runs in the finally block before the result is turned into the
 * single boolean returned.
 */
using System;
using System.Collections.Generic;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using ATV31Drivev1ModbusDeviceServices;

using DD.FM;
using DD.SysDev.Architecture;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace CommonServices.CommonIdentification
{
    #region class definition
    /// <summary>
    /// This file describes the common reference checking service
    /// </summary>
    [DefaultService(true)]
    public abstract class CommonCheckReference : SynchronousService
    {
        /// <summary>
        /// Outcome of CheckReferenceCompatibility. DoExecute counts OK and VGP as success and
        /// raises an error for TSP, VGPTSP and NOK. NOK_FIRMWARE matches no case, so it gives false
        /// with no message.
        /// </summary>
        private enum CompatResult
        {
            VGP,
            VGPTSP,
            TSP,
            OK,
            NOK,
            NOK_FIRMWARE
        }

        #region Constant & Enum
        /// <summary>
        /// Drive names substituted for {0} in the topology attribute paths; m_Drive always holds
        /// one of these two.
        /// </summary>
        private const string DRIVE_ATV31 = "DriveAtv31";
        private const string DRIVE_ATV312 = "DriveAtv312";
        /// <summary>
        /// Element path of the system device parameter model, read to learn which drive module is
        /// loaded.
        /// </summary>
        private const string TOPOLOGY_PROVIDER_PATH = "ATV31#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        /// <summary>
        /// Read from the topology provider: any value other than the text "{}" means the ATV31
        /// module is loaded.
        /// </summary>
        private const string ATV31_DEVICE_MODULE_TO_LOAD = "MDL#Topology|CFG#System_Current|CFG#DriveAtv31_Current|ATB#DeviceModuleToLoad";
        private const string ATV312_DEVICE_MODULE_TO_LOAD = "MDL#Topology|CFG#System_Current|CFG#DriveAtv312_Current|ATB#DeviceModuleToLoad";
        #endregion

        #region Abstract methods
        /// <summary>
        /// DoExecute uses the result only when it has exactly three entries: vendor name, drive
        /// type and drive version. The version needs at least four characters for the firmware
        /// string.
        /// </summary>
        protected abstract string[] ZallanexIdentification();
        /// <summary>
        /// Callers use the result only when it has exactly two entries, taking entry 1 as the
        /// value; CheckReferenceCompatibility parses that entry as a hexadecimal string.
        /// </summary>
        protected abstract Object[] ReadParameter(ushort address);
        /// <summary>
        /// Returns the connection identifier; an empty string means failure, and DoExecute then
        /// reports DEFAULT_CONNEXION without reading anything.
        /// </summary>
        protected abstract string Connect();
        #endregion

        /// <summary>
        /// Called from the finally block of DoExecute, so it runs after every non-empty Connect
        /// even when a check throws.
        /// </summary>
        protected abstract void Disconnect();

        /// <summary>
        /// Drive name formatted into the attribute paths. DoExecute sets it before the
        /// compatibility check and the Set...Information calls, and it stays on the instance
        /// between runs.
        /// </summary>
        private string m_Drive = DRIVE_ATV312;

        /// <summary>
        /// Compared with the active protocol identifier. When they match, vendor name, drive serial
        /// number and the card 1 data are not refreshed; only SetControlBoardInformation runs.
        /// </summary>
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

        #region Identification : deviceSystem informations
        protected string connectionId;
        /// <summary>
        /// Owner cast to DeviceBrick in the constructor; its parameter managers receive every value
        /// this service writes.
        /// </summary>
        private readonly DeviceBrick device;

        private const string deviceSupportedValues = "MDL#Topology|CFG#System_Temp|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Reference|PPT#SupportedValues";
        /// <summary>
        /// Project-side TSP and VGP, read from the RAM configuration of the selected drive module
        /// and parsed as decimal.
        /// </summary>
        private const string PATH_TSP_LOCAL = "MDL#DeviceParameters|CFG#RAM|PRM#TSP|ATB#Value";
        private const string PATH_VGP_LOCAL = "MDL#DeviceParameters|CFG#RAM|PRM#VGP|ATB#Value";
        /// <summary>
        /// Drive register addresses for TSP and VGP; their answers are parsed as hexadecimal.
        /// </summary>
        private const ushort TSP_ADDRESS = 3401;
        private const ushort VGP_ADDRESS = 3050;
        private const string PATH_CURRENT_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#{0}_Current|PRM#{0}_Identification|";
        private const string ATTRIBUTE_DRIVE_VENDOR_NAME = "MDL#Topology|CFG#{0}_Current|PRM#{0}_Identification|ATB#{0}_Vendor Name";
        private const string ATTRIBUTE_CONTROL_BOARD_VERSION = "MDL#Topology|CFG#{0}_Current|PRM#{0}_Identification|ATB#{0}_Internal Card 1 Info.Version";
        private const string ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER = "MDL#Topology|CFG#{0}_Current|PRM#{0}_Identification|ATB#{0}_Internal Card 1 Info.SerialNumber";
        private const string ATTRIBUTE_POWER_BOARD_VERSION = "MDL#Topology|CFG#{0}_Current|PRM#{0}_Identification|ATB#{0}_Internal Card 2 Info.Version";
        private const string ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER = "MDL#Topology|CFG#{0}_Current|PRM#{0}_Identification|ATB#{0}_Internal Card 2 Info.SerialNumber";
        private const string ATTRIBUTE_DRIVE_SERIAL_NUMBER = "MDL#Topology|CFG#{0}_Current|PRM#{0}_Identification|ATB#{0}_Product Serial Number";
        /// <summary>
        /// Extra-data attribute holding the firmware string built from the connected drive;
        /// CheckReferenceCompatibility reads it back and compares it with the project's
        /// DriveAtv312_Version.
        /// </summary>
        private const string TEMPFIRMWAREPATH = "MDL#Environment|CFG#FirmwareCompat|PRM#Firm_Compat_Firmware|ATB#value";
        /// <summary>
        /// Name of the running use case; its ending selects which firmware message is shown.
        /// </summary>
        private const string ATTRIBUTE_CURRENT_USECASE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";
        #endregion

        #region Actions
        //keywords are used to know which action has been performed in case of firmware compatibility
        private const string CONNECT_ACTION = "ConnectToDevice";
        private const string CREATE_ONLINE_ACTION = "CreateProjectOnlineAction";
        /// <summary>
        /// Suffixes matched with EndsWith against the current use case to choose the firmware
        /// dialog text.
        /// </summary>
        private const string LOAD_FRM_DEVICE = "LoadValuesFromDevice";
        private const string STORE_TO_DEVICE = "StoreValuesToDevice";
        //this one is used when "Deffered Download" GM is available
        private const string STORE_TO_DEVICE_PROJECT = "StoreToDeviceFromProjectAction";
        #endregion Actions

        #region Constructor

        /// <summary>
        /// The owner must be a DeviceBrick; otherwise the cast throws InvalidCastException.
        /// </summary>
        public CommonCheckReference(string SERVICE_ID, IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.device = (DeviceBrick)serviceOwner;
        }
        #endregion

        #region DoExecute Method

        /// <summary>
        /// Returns a one-element array holding testOk. It is false when the connection fails;
        /// otherwise it depends only on compatibilityResult, which starts at OK. So a drive type
        /// not starting with ATV31, a system device without sub-devices or a wrong-length
        /// identification array also ends with true.
        /// </summary>
        protected override Object[] DoExecute(params object[] arguments)
        {
            string[] identification;
            bool testOk = false;
            CompatResult compatibilityResult = CompatResult.OK;

            string driveType = string.Empty;
            string driveVersion = string.Empty;

            this.connectionId = this.Connect();
            
            if (this.connectionId != String.Empty)
            {
                // Test if the connection is ok
                try
                {
                    //Get device identifier 
                    identification = this.ZallanexIdentification();
                    if (identification != null && identification.Length == 3)
                    {
                        string vendorName = identification[0];
                        driveType = identification[1];
                        driveVersion = identification[2];
                        //convert this value into firmware form
                        string firmwareV = "V" + driveVersion[0] + "." + driveVersion[1] + "IE" + driveVersion[2] + driveVersion[3];
                        // The string built on the line above uses the first four version
                        // characters, so "1234" becomes "V1.2IE34". A shorter version throws, and
                        // the exception leaves DoExecute after Disconnect. It is stored before the
                        // compatibility check because that check reads it back.
                        this.device.extraDataParametersManager.GetAttribute(TEMPFIRMWAREPATH).ChangeFrom(this, firmwareV);
                        
                        //***************************************************************************
                        //*                 ATV31
                        if ((driveType.StartsWith(@"ATV31")) && (device.SubDevices.Count != 0))
                        {
                            // Reads which module the system device loads; this decides between the
                            // two drive names below.
                            IAttribute loadedAtv31Conf = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(TOPOLOGY_PROVIDER_PATH).parameterManagerPort.GetAttribute(string.Format(ATV31_DEVICE_MODULE_TO_LOAD, m_Drive));
                            if (loadedAtv31Conf.AsString() != @"{}")
                            {
                                m_Drive = DRIVE_ATV31;
                            }
                            else
                            {
                                m_Drive = DRIVE_ATV312;
                            }

                            // m_Drive must be set first, because the check builds its device
                            // module path from it.
                            compatibilityResult = this.CheckReferenceCompatibility();

                            if (compatibilityResult == CompatResult.OK)
                            {
                                if (this.device.ProtocolManager.GetActiveProtocol() != CANOPEN_ID)
                                {
                                    this.SetDeviceInformation(vendorName);
                                    this.SetPowerBoardInformation();
                                }

                                // Must follow SetPowerBoardInformation, because it copies the card
                                // 1 serial number written there into the card 2 serial attribute.
                                // When that call is skipped, it copies whatever value the
                                // attribute already held.
                                this.SetControlBoardInformation();
                            }
                        }
                    }
                }
                finally
                {
                    // Disconnect comes first, also when the try block threw. The switch then maps
                    // the result to testOk and an error notification.
                    this.Disconnect();

                    switch(compatibilityResult)
                    {
                        case CompatResult.OK:
                            testOk = true;
                            break;
                        case CompatResult.VGP:
                            testOk = true;
                            break;
                        case CompatResult.TSP:
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.ERROR_312_ARE);
                            break;
                        case CompatResult.VGPTSP:
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.ERROR_ATV312_ARE_COMPATIBILITY);
                            break;
                        case CompatResult.NOK:
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.TOPO_DISMATCH);
                            break;
                    }
                }
            }
            else
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.DEFAULT_CONNEXION);
            }

            return new Object[] { testOk };
        }
        #endregion

        #region Vgp Checking
        /// <summary>
        /// Checks the VGP of connected device against the DeviceModule associated.
        /// </summary>
        /// <returns>CompatResult.VGP, CompatResult.VGPTSP, CompatResult.TSP, CompatResult.OK, CompatResult.NOK, CompatResult.NOK_FIRMWARE</returns>
        private CompatResult CheckReferenceCompatibility()
        {
            // Drive-side values stay 0 when a read returns null or not two entries, so a failed
            // VGP read compares as 0.
            ushort tspDevice = 0;
            ushort vgpApi = 0;
            CompatResult result = CompatResult.OK;

            string devicePath = "ATV31#DEV#{0}#DeviceModule.CD.ParameterModel";
            // The provider path depends on m_Drive, so the RAM values come from the ATV31 or
            // ATV312 device module.
            ParametersManagerBrick classSystemVgpProvider = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(String.Format(devicePath, m_Drive));

            IAttribute tspDeviceAttribute = classSystemVgpProvider.parameterManagerPort.GetAttribute(PATH_TSP_LOCAL);
            IAttribute vgpDeviceAttribute = classSystemVgpProvider.parameterManagerPort.GetAttribute(PATH_VGP_LOCAL);

            try
            {
                // Any parse or read failure is caught and gives NOK.
                ushort initVGP = UInt16.Parse(vgpDeviceAttribute.AsString());
                // The project values must parse as decimal. Any exception here, or in the later
                // steps of the block, is caught below and gives NOK.
                ushort initTSP = UInt16.Parse(tspDeviceAttribute.AsString());

                Object[] retReadTSP = this.ReadParameter(TSP_ADDRESS);
                Object[] retReadVGP = ReadParameter(VGP_ADDRESS);

                if (retReadTSP != null && retReadTSP.Length == 2)
                {
                    tspDevice = UInt16.Parse((string)retReadTSP[1], System.Globalization.NumberStyles.HexNumber);
                }
                if (retReadVGP != null && retReadVGP.Length == 2)
                {
                    vgpApi = UInt16.Parse((string)retReadVGP[1], System.Globalization.NumberStyles.HexNumber);
                }

                // Example: project VGP 1, drive VGP "2" and equal TSP give VGP; a TSP mismatch as
                // well gives VGPTSP. A drive VGP that differs but is not 2 leaves OK. Equal VGP
                // with a different TSP gives TSP.
                if (initVGP != vgpApi)
                {
                    if (initTSP != tspDevice)
                    {
                        if (vgpApi == 2)
                            result = CompatResult.VGPTSP;
                    }
                    else
                    {
                        if (vgpApi == 2)
                            result = CompatResult.VGP;
                    }
                }
                else if (initTSP != tspDevice)
                    result = CompatResult.TSP;

                // The firmware prompt happens only when both VGPs equal 2; it can turn an OK or
                // TSP result into NOK_FIRMWARE.
                if (vgpApi == initVGP && vgpApi == 2)
                {
                    //firmware test
                    string tempFirmware = this.device.extraDataParametersManager.GetAttribute(TEMPFIRMWAREPATH).AsString();
                    // Project-side firmware version of the ATV312 module in the System_New
                    // configuration, compared with the string stored from the drive.
                    string firmware = this.device.ParametersManager.GetAttribute(@"MDL#Topology|CFG#System_New|CFG#DriveAtv312_New|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Version").AsString();
                    IAttribute currentUCPathAttribute = this.device.extraDataParametersManager.GetAttribute(ATTRIBUTE_CURRENT_USECASE);
                    // Standard mode is true only when this attribute exists and reads exactly
                    // "YES".
                    IAttribute isStandardModePathAttribute = this.device.ParametersManager.GetAttribute(@"MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_IsStandardMode");
                    bool isStandardMode = false;
                    if (isStandardModePathAttribute != null)
                    {
                        if (isStandardModePathAttribute.AsString() == "YES")
                        {
                            isStandardMode = true;
                        }
                    }

                    if (tempFirmware != firmware)
                    {
                        string currentUC = currentUCPathAttribute.AsString();
                        MsgConf msg = new MsgConf(
                              MsgIco.MsgIcoWarning
                            , MsgStyle.MsgUfoStyle
                            , MsgBt.MsgBtYES | MsgBt.MsgBtNO
                            , "Firmware Compatibility");
                        MsgBt retFct = MsgBt.MsgBtNO;
                        //if we currently uploading the device then the firmware shouldn't be changed.
                        //Otherwise, we would have only one common firmware for STANDARD and ADVANCED
                        if (currentUC.EndsWith(CONNECT_ACTION) | isStandardMode)
                        {
                            retFct = this.device.FunctionManager.DisplayMessageDialogBox(msg, new List<string> { Properties.Resources.FIRMWARE_COMPACT_CONNECT });
                        }
                        //the following use cases should check for target firmware validity
                        else if (currentUC.EndsWith(LOAD_FRM_DEVICE))
                        {
                            retFct = this.device.FunctionManager.DisplayMessageDialogBox(msg, new List<string> { Properties.Resources.FIRMWARE_COMPACT_UPLOAD });
                        }
                        else if (currentUC.EndsWith(STORE_TO_DEVICE) || currentUC.EndsWith(STORE_TO_DEVICE_PROJECT))
                        {
                            retFct = this.device.FunctionManager.DisplayMessageDialogBox(msg, new List<string> { Properties.Resources.FIRMWARE_COMPACT_DOWNLOAD });
                        }

                        // A use case matching none of the suffixes shows no dialog and keeps NO.
                        // It therefore gives NOK_FIRMWARE, just as the user answering No does.
                        if (retFct == MsgBt.MsgBtNO)
                            result = CompatResult.NOK_FIRMWARE;
                    }
                }
            }
            catch (Exception)
            {
                // DoExecute reports NOK as TOPO_DISMATCH.
                result = CompatResult.NOK;
            }

            return result;
        }
        #endregion

        #region Identification

        /// <summary>
        /// Sets the device information from the connected drive using vendorName extracted from the IdentificationDriveDevice
        /// </summary>
        /// <param name="vendorName">The device name</param>
        private void SetDeviceInformation(string vendorName)
        {
            Object[] retReadSerialNumber = null;
            string serialNumberAscii = null;
            // A single space is written when fewer than 16 characters are collected.
            string serialNumberFormatted = " ";

            // The four reads are concatenated into one string. At least 16 characters are needed
            // for indexes 7 to 15; fewer, after a failed read, leave a single-space value.
            ushort[] serialNumberAddresses = new ushort[] { 1673, 1674, 1675, 1676 };

            // Here we read each part of the serial number
            for (ushort i = 0; i < serialNumberAddresses.Length; i++)
            {
                // A failed read stops the loop and keeps the parts collected so far.
                retReadSerialNumber = this.ReadParameter(serialNumberAddresses[i]);
                if (retReadSerialNumber == null || retReadSerialNumber.Length != 2)
                    break;
                serialNumberAscii = serialNumberAscii + retReadSerialNumber[1];
            }

            if (serialNumberAscii != null && serialNumberAscii.Length >= 16)
            {
                // Only indexes 7 to 15 are used. For example, "ABCDEFGHIJKLMNOP" becomes "XX XH IJ
                // KLM NOP".
                serialNumberFormatted = "XX X" + serialNumberAscii[7] + " "
                    + serialNumberAscii[8] + serialNumberAscii[9] + " "
                    + serialNumberAscii[10] + serialNumberAscii[11] + serialNumberAscii[12] + " "
                    + serialNumberAscii[13] + serialNumberAscii[14] + serialNumberAscii[15];
            }

            // The vendor name from ZallanexIdentification and the formatted serial number go to
            // the current configuration of m_Drive.
            this.device.ParametersManager.GetAttribute(string.Format(CommonCheckReference.ATTRIBUTE_DRIVE_VENDOR_NAME, m_Drive)).ChangeFrom(this, vendorName);
            this.device.ParametersManager.GetAttribute(string.Format(CommonCheckReference.ATTRIBUTE_DRIVE_SERIAL_NUMBER, m_Drive)).ChangeFrom(this, serialNumberFormatted);
        }

        /// <summary>
        /// Sets the power board information from the connected drive
        /// </summary>
        private void SetPowerBoardInformation()
        {
            // Starts empty rather than null, so the length test below works even when the first
            // read fails.
            string serialNumber = "";
            string version = "";
            Object[] retReadIdentification;

            string powerBoardSerialNumberFormatted = " ";
            string versionConverted = null;
            // The four parts are read and formatted as in SetDeviceInformation; the result goes to
            // the Internal Card 1 Info serial number attribute.
            ushort[] powerBoardSerialNumbers = new ushort[] { 1668, 1669, 1670, 1671 };


            // Here we read each part of the power board serial number
            for (ushort i = 0; i < powerBoardSerialNumbers.Length; i++)
            {
                retReadIdentification = this.ReadParameter(powerBoardSerialNumbers[i]);
                if (retReadIdentification == null || retReadIdentification.Length != 2)
                    break;
                serialNumber = serialNumber + retReadIdentification[1];
            }

            if (serialNumber.Length >= 16)
            {
                powerBoardSerialNumberFormatted = "XX X" + serialNumber[7] + " "
                    + serialNumber[8] + serialNumber[9] + " "
                    + serialNumber[10] + serialNumber[11] + serialNumber[12] + " "
                    + serialNumber[13] + serialNumber[14] + serialNumber[15];
            }
            //Get version
            retReadIdentification = this.ReadParameter(3403);
            // Register 3403 is converted like the identification version ("1234" becomes
            // "V1.2IE34") and needs at least four characters. After a failed read, null is written
            // as the version.
            if (retReadIdentification != null && retReadIdentification.Length == 2)
            {
                version = retReadIdentification[1].ToString();
                versionConverted = "V" + version[0] + "." + version[1] + "IE" + version[2] + version[3];
            }

            // Both version and serial number are written to the Internal Card 1 Info attributes.
            this.device.ParametersManager.GetAttribute(string.Format(CommonCheckReference.ATTRIBUTE_CONTROL_BOARD_VERSION, m_Drive)).ChangeFrom(this, versionConverted);
            this.device.ParametersManager.GetAttribute(string.Format(CommonCheckReference.ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER, m_Drive)).ChangeFrom(this, powerBoardSerialNumberFormatted);
        }


        /// <summary>
        /// Writes register 3423's converted version to the Internal Card 2 Info version. It then
        /// copies the Card 1 serial number into Card 2, so the value is current only after
        /// SetPowerBoardInformation has run.
        /// </summary>
        private void SetControlBoardInformation()
        {

            Object[] retReadIdentification;
            string version;
            string powerBoardVersionConverted = null;

            // Get the version
            retReadIdentification = this.ReadParameter(3423);
            // After a failed read, null is written; a value shorter than four characters throws.
            if (retReadIdentification != null && retReadIdentification.Length == 2)
            {
                version = retReadIdentification[1].ToString();
                powerBoardVersionConverted = "V" + version[0] + "." + version[1] + "IE" + version[2] + version[3];
            }

            this.device.ParametersManager.GetAttribute(string.Format(CommonCheckReference.ATTRIBUTE_POWER_BOARD_VERSION, m_Drive)).ChangeFrom(this, powerBoardVersionConverted);

            this.device.ParametersManager.GetAttribute(string.Format(CommonCheckReference.ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER, m_Drive)).ChangeFrom(this, this.device.ParametersManager.GetAttribute(string.Format(CommonCheckReference.ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER, m_Drive)).AsString());
        }
        #endregion
    }
    #endregion
}
