/*
 * Decides whether a device operation may go ahead and returns the answer as a one-element object
 * array holding a Boolean. A "SaveRequest" argument only inspects the extra-data parameter models
 * for a scope acquisition in progress or a running, commanded motor. Any other argument opens a
 * connection through the protocols manager and reads the DF1 register; if its CFF bit is set it
 * also reads LFT. For Download, Upload or Connect with LFT equal to 3, a modal dialog lets the
 * user continue, reset the drive to factory settings or cancel. Reads, writes and Lock all need
 * the m_ConnectionId that Connect sets, and Disconnect clears it in a finally block once a
 * connection exists.
 */
using System;
using System.Text;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using DD.SysDev.Architecture;

using CommonServices.Properties;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;



namespace CommonServices.Common
{
    /// <summary>
    /// Implements the CheckOperationAllowed service.
    /// </summary>
    public class CheckOperationAllowed : SynchronousService
    {
        #region private static constant

        // Service Identifier
        private const string SERVICE_ID = "CheckOperationAllowed";

        // Operations 
        private const string DOWNLOAD_OPERATION = "Download";
        /// <summary>
        /// Download, Upload and Connect are the only operation names whose CFF fault can be handled
        /// through the dialog; any other name is refused once DF1 shows the CFF bit.
        /// </summary>
        private const string UPLOAD_OPERATION = "Upload";
        private const string CONNECT_OPERATION = "Connect";
        // Values

        //                                             LFT = 3 in CFF
        private const ushort FAULT_CFF = 3;
        //                                             = 0x0040
        private const ushort FAULT_CFF_MASK = 64;
        //                                             = 0x0040
        private const ushort FCS_INIT_VALUE = 64;

        // Parameters Addresses
        //                                             <DF1> Number of detected fault in service
        private const ushort DF1_PARAMETER = 7101;
        //                                             <LFT> Last fault occured
        private const ushort LFT_PARAMETER = 7121;
        //                                             <FCS>
        private const ushort FCS_PARAMETER = 8002;
        /// <summary>
        /// Function code and index sent with WRITE_FUNCTION when FCS is written over Modbus or an
        /// unknown protocol; the CANopen write uses FCS_PARAMETER converted to index and subindex
        /// instead.
        /// </summary>
        private const ushort FCS_FUNCTION = 51;
        private const ushort FCS_FUNCTION_INDEX = 1;

        // Protocols
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        /// <summary>
        /// Compared with GetWorkingPhysicalProtocol(); when reading or writing, any protocol that
        /// is not CANopen takes the Modbus branch, but Connect has its own default branch.
        /// </summary>
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Node id used for CANopen when the user connection info holds no byte, both when
        /// connecting and as the submitter id of an SDO download.
        /// </summary>
        private const string DEFAULT_NODE_ID = "1";
        /// <summary>
        /// Transfer type passed to both CAN_SDO_UPLOAD and CAN_SDO_DOWNLOAD.
        /// </summary>
        private const string TRANSFERT_TYPE = "segment";

        //Timeout
        protected const int TIME_OUT = 30000; // 30s it's enough

        #endregion private static constant

        #region private attributes

        /// <summary>
        /// System Device instance (will be initialised at constructor)
        /// </summary>
        protected SystemDeviceBrick m_SystemDevice = null;

        /// <summary>
        /// Connection Id instance (may be initialised by a Connect() service)
        /// </summary>
        protected String m_ConnectionId = String.Empty;

        // Communication variables
        /// <summary>
        /// False if last fault was not CFF.
        /// </summary>
        private Boolean m_DriveInFault = false;

        /// <summary>
        /// Value of LFT Parameter if DriveInFault is true
        /// </summary>
        private ushort m_ValueLFT = 0;

        #endregion private attributes

        #region constructor

        /// <summary>
        /// Default constructor of CheckOperationAllowed service
        /// </summary>
        /// <param name="serviceOwner">System Device instance
        /// </param>
        public CheckOperationAllowed(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            // The cast throws InvalidCastException if the owner is not a SystemDeviceBrick, so
            // this service can only be built for system devices.
            m_SystemDevice = (SystemDeviceBrick)serviceOwner;
        }

        #endregion constructor

        #region private services

        /// <summary>
        /// Argument value that selects the save check, which needs no device connection.
        /// </summary>
        private const string SaveRequest = "SaveRequest";
        /// <summary>
        /// Sender id returned by LOCK_DEVICE: Lock sets it, WRITE_FUNCTION and Unlock send it, and
        /// a successful Unlock resets it to 0.
        /// </summary>
        private ushort m_LockingSenderId = 0;

        /// <summary>
        /// DoExecute of the current service (never call directly)
        /// </summary>
        /// <param name="arguments">
        /// Array of unused objects
        /// </param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // The result stays false when connecting or reading fails.
            object[] roResult = new object[] { false };
            bool resultDlg = false;

            // initialise parameters
            InitFlags();

            // The first argument names the operation and is compared by value with SaveRequest and
            // the operation constants.
            String argValue = arguments[0] as String;

            if (argValue.Equals(SaveRequest))
            {
                // SaveRequest returns before Connect, so no connection is opened or closed for it.
                roResult[0] = CheckSaveOperationAllowed();
                return roResult;
            }

            // Connection to device
            bool connect = Connect();
            // Without a connection id only a warning is raised and the result stays false;
            // Disconnect is not called on this path.
            if (!connect)
            {
                m_SystemDevice.Kernel.ServicesManager.NotifyError(ErrorLevel.Warning, CommonServices.Properties.Resources.DEFAULT_CONNEXION);
            }
            else
            {

                // The try/finally makes Disconnect run after a successful Connect even if a read,
                // the dialog or the reset throws.
                try
                {
                    // Is drive in CFF fault ?
                    if (!IsDriveInCFFFault())
                    {
                        // No CFF bit in DF1: the operation is allowed without reading LFT.
                        resultDlg = true;
                    }
                    else
                    {// Read last fault value ?
                        // Fills m_ValueLFT; its value is only meaningful when this returns true.
                        Boolean success = ReadLFTParameter();

                        if (!success)
                        {
                            m_SystemDevice.Kernel.ServicesManager.NotifyError(ErrorLevel.Warning, CommonServices.Properties.Resources.ERROR_READING_DRIVE_STATUS_FAILED);
                        }
                        else
                        {// treat CFF by default setting
                            // Example: Upload with LFT = 3 opens the dialog, while Upload with LFT
                            // = 5, or any other operation name, gives false.
                            if ((argValue == DOWNLOAD_OPERATION || argValue == UPLOAD_OPERATION || argValue == CONNECT_OPERATION) && m_ValueLFT == FAULT_CFF)
                            {
                                resultDlg = DefaultCFFTreatment();
                            }
                            else
                            {
                                resultDlg = false;
                            }
                        }
                    };
                }


                finally
                {
                    // Disconnection
                    Disconnect();
                }
            }
            // resultDlg keeps false on every failing branch.
            roResult[0] = resultDlg;
            return roResult;
        }

        /// <summary>
        /// Returns true unless the kernel and the extra-data parameter model are available and
        /// report either a triggering scope acquisition or a running motor with the connected
        /// command state set. A missing kernel, an uninitialised topology or a missing attribute
        /// therefore lets the save proceed.
        /// </summary>
        private Boolean CheckSaveOperationAllowed()
        {
            Boolean bRes = true;

            if (kernel != null)
            {

                ParametersManagerBrick protaPm = null;
                if (m_SystemDevice.IsTopologyInitialized)
                {
                    // The parameter model is looked up by a path built from the kernel's domain
                    // id, and only once the topology is initialised.
                    protaPm = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(this.kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
                }

                if (protaPm != null)
                {
                    IAttribute protaAttTriggerState = protaPm.GetElement("MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#ScopeStateCurrent") as IAttribute;
                    IAttribute motorRunning = m_SystemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#DeviceStates|PRM#MotorRunning|ATB#value");
                    // The scope state is tested first, so only one warning is raised even when the
                    // motor is also running.
                    if (protaAttTriggerState != null && protaAttTriggerState.AsString().Equals("TRIGGERING"))
                    {
                        this.kernel.ServicesManager.NotifyError(ErrorLevel.Warning, "Scope Acquistion taking place.Can not save at this point. Please try later");
                        bRes = false;
                    }
                    else if (motorRunning != null && motorRunning.AsBoolean())
                    {
                        // A running motor alone does not block the save; the State_IsConnected
                        // command state must also be true.
                        IAttribute commandReceived = m_SystemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
                        if (commandReceived != null && commandReceived.AsBoolean())
                        {
                            this.kernel.ServicesManager.NotifyError(ErrorLevel.Warning, "Motor is running.Can not save at this point. Please try later");
                            bRes = false;
                        }
                    }

                }

            }
            return bRes;
        }
        /// <summary>
        /// Init flags of kernel
        /// </summary>
        private void InitFlags()
        {
            // Clears state left by an earlier call on the same instance; an empty m_ConnectionId
            // makes reads, writes and Lock return false without communicating.
            this.m_ConnectionId = String.Empty;
            this.m_DriveInFault = false;
            this.m_ValueLFT = 0;
        }
        /// <summary>
        /// Treat CFF default with selected way.
        /// </summary>
        /// <returns>true if action approved else false.</returns>
        private Boolean DefaultCFFTreatment()
        {
            Boolean rbOk = false;

            // ShowModal returns mrCancel on any error, which falls to the default branch and
            // refuses the operation.
            switch (CheckOperationAllowedDlg.ShowModal(m_SystemDevice))
            {
                case CheckOperationAllowedDlg.ModalResult.mrOk: // just continue
                    rbOk = true;
                    break;
                case CheckOperationAllowedDlg.ModalResult.mrFactorySettings: // continue and settings back to factory setting
                    // The operation is allowed only if the factory-settings write succeeds;
                    // otherwise a warning is raised and false is returned.
                    rbOk = ResetFCSParameter();
                    if(!rbOk)
                        m_SystemDevice.Kernel.ServicesManager.NotifyError(ErrorLevel.Warning, CommonServices.Properties.Resources.ERROR_RESET_TO_FACTORY_SETTINGS);
                    break;
                default:
                    break;
            }

            return rbOk;
        }
        /// <summary>
        /// Is drive in CFF fault value ?
        /// </summary>
        /// <returns>True if DF1 indicate CFF in fault else False.</returns>
        private Boolean IsDriveInCFFFault()
        {
            //7101(0x1BBD) : df1 = Number of detected fault in service

            UInt16 DF1 = 0;
            Boolean ok = ReadParameterValue(DF1_PARAMETER, ref DF1);
            if (!ok)
            {
                // A failed read is treated as a fault, so the caller goes on to read LFT instead
                // of allowing the operation.
                ok = true;
            }
            else
            {
                // Only the bit in FAULT_CFF_MASK is tested: DF1 = 0x0041 gives true, DF1 = 0x0001
                // gives false.
                ok = (DF1 & FAULT_CFF_MASK) == FAULT_CFF_MASK;
            }
            return ok;
        }
        /// <summary>
        /// Read value of parameter.
        /// </summary>
        /// <param name="modbusAddress">parameter address</param>
        /// <param name="value">value to read</param>
        /// <returns>Returns true if reading request go well.</returns>
        private bool ReadParameterValue(ushort modbusAddress, ref ushort value)
        {
            // Both branches need a non-empty m_ConnectionId and otherwise return false without
            // communicating.
            string strCurrentProtocol = m_SystemDevice.ProtocolsManager.GetWorkingPhysicalProtocol();
            Boolean ok = false;

            switch (strCurrentProtocol)
            {
                case CANOPEN_ID:
                    if (m_ConnectionId != String.Empty)
                    {
                        // get parameter adress without communication offset ==> slave device parameter adress
                        ushort index = 0;
                        ushort subindex = 0;
                        // Converts the register address into a CANopen index and subindex; see
                        // ConvertMBAddIntoCO.
                        ok = giveCOAdressFromParameter(modbusAddress, out index, out subindex);
                        if (!ok)
                        {
                            break;
                        }
                        object[] res = m_SystemDevice.ProtocolsManager.ExecuteCommunicationService("CAN_SDO_UPLOAD", new object[] { m_ConnectionId, index, subindex, TRANSFERT_TYPE, TIME_OUT });
                        // The value read is expected as a hex string in the third element of the
                        // result.
                        ok = (res != null) && (res.Length > 2);
                        if (ok)
                        {
                            // The hex string arrives with its byte pairs reversed: "3412" becomes
                            // "1234", which parses to 0x1234 = 4660 and is then narrowed to 16
                            // bits.
                            int readValue = Int32.Parse(FromBigToLittleEndian((String)res[2]), System.Globalization.NumberStyles.HexNumber);
                            value = (UInt16)readValue;
                        }

                    }
                    break;

                case CheckOperationAllowed.MODBUS_SL_ID:
                default:
                    // Modbus and every unknown protocol read one register with READ_PARAMETER and
                    // take a hex string from the second element.
                    if (m_ConnectionId != String.Empty)
                    {
                        object[] res = m_SystemDevice.ProtocolsManager.ExecuteCommunicationService("READ_PARAMETER", new object[] { m_ConnectionId, modbusAddress, 1, TIME_OUT });
                        if (res != null && res.Length > 1 && res[1] is String)
                        {
                            try
                            {
                                // Example: "0040" parses to 64. If parsing throws, ok stays false
                                // and value keeps its previous content.
                                value = UInt16.Parse((String)res[1], System.Globalization.NumberStyles.HexNumber);
                                ok = true;
                            }
                            catch (Exception)
                            {
                                ok = false;
                                break;
                            }
                        }
                    }
                    break;
            }
            return ok;
        }
        /// <summary>
        /// Read the value of LFT parameter.
        /// </summary>
        /// <returns>True if reading request go well.</returns>
        private Boolean ReadLFTParameter()
        {
            // Reads straight into m_ValueLFT through the ref parameter; on failure the field keeps
            // the 0 set by InitFlags.
            return ReadParameterValue(LFT_PARAMETER, ref this.m_ValueLFT);
        }

        /// <summary>
        /// Splits the two-element array from ConvertMBAddIntoCO into index and subindex and always
        /// returns true.
        /// </summary>
        private bool giveCOAdressFromParameter(ushort modbusAddress, out ushort index, out ushort subIndex)
        {
            ushort[] adresses = ConvertMBAddIntoCO(modbusAddress);
            index = adresses[0];
            subIndex = adresses[1];
            return true;
        }

        private ushort[] ConvertMBAddIntoCO(ushort add)
        {
            ushort[] indexSubIndex = new ushort[2];
            // Index = (address - 3000) / 100 + 8192 with integer division, and subindex = address
            // % 100 + 1. Example: LFT 7121 gives 4121 / 100 = 41, so index 8233 and subindex 22;
            // DF1 7101 gives index 8233 and subindex 2; FCS 8002 gives index 8242 and subindex 3.
            ushort index = (ushort)(((add - 3000) / 100) + 8192);
            ushort subIndex = (ushort)((add % 100) + 1);
            indexSubIndex[0] = index;
            indexSubIndex[1] = subIndex;
            return indexSubIndex;
        }

        /// <summary>
        /// Reset FCS with value FCS_INIT_VALUE => drive go back to factory setting.
        /// </summary>
        /// <returns>True if reseting request go well.</returns>
        private Boolean ResetFCSParameter()
        {
            // 8002(0x1F42) : Reset to Factory setting.
            return WriteParameterValue(FCS_PARAMETER,FCS_FUNCTION, FCS_FUNCTION_INDEX, FCS_INIT_VALUE);
        }
        /// <summary>
        /// Connect to device according to its protocol.
        /// </summary>
        /// <returns>True if conenction went well.</returns>
        private Boolean Connect()
        {
            // Each branch stores the first element of Connect's result as the connection id and
            // returns true only when that element is a string.
            string strCurrentProtocol = m_SystemDevice.ProtocolsManager.GetWorkingPhysicalProtocol();
            Boolean bOk = false;

            // retreive node-id/my-id
            switch (strCurrentProtocol)
            {
                case MODBUS_SL_ID: // Modbus Serial Line
                    object[] resValue = null;
                    object[] res = m_SystemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
                    // Modbus passes the first user connection info element, unboxed as a byte,
                    // together with the timeout.
                    resValue = m_SystemDevice.ProtocolsManager.Connect(new object[] { (byte)res[0], CheckOperationAllowed.TIME_OUT });
                    if (resValue != null && resValue.Length > 0 && resValue[0] is String)
                    {
                        this.m_ConnectionId = resValue[0] as String;
                        bOk = true;
                    }
                    else
                    {
                        this.m_ConnectionId = String.Empty;
                    }
                    break;
                case CANOPEN_ID:
                    // Start connection
                    byte l_myID = Byte.Parse(DEFAULT_NODE_ID);
                    object[] userConnectionInfo = m_SystemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
                    // Falls back to DEFAULT_NODE_ID when the connection info is missing or its
                    // first element is not a byte.
                    if (userConnectionInfo != null && userConnectionInfo.Length > 0 && userConnectionInfo[0] is Byte)
                    {
                        l_myID = (Byte)userConnectionInfo[0];
                    }
                    // The CANopen connect takes five arguments; the three middle ones are passed
                    // as null.
                    Object[] resultat = m_SystemDevice.ProtocolsManager.Connect(new Object[] { l_myID, null, null, null, CheckOperationAllowed.TIME_OUT });
                    if (resultat != null && resultat.Length > 0 && resultat[0] is String)
                    {
                        this.m_ConnectionId = (String)resultat[0];
                        bOk = true;
                    }
                    break;
                default: // default connection from old releases
                    // Unknown protocols connect with the fixed id 248 and the timeout.
                    object[] resultatconnect = m_SystemDevice.ProtocolsManager.Connect(new Object[] { (Byte)248, CheckOperationAllowed.TIME_OUT });
                    if (resultatconnect != null && resultatconnect.Length > 0 && resultatconnect[0] is String)
                    {
                        this.m_ConnectionId = resultatconnect[0] as String;
                        bOk = true;
                    }
                    else
                    {
                        this.m_ConnectionId = String.Empty;
                    }
                    break;
            }

            return bOk;
        }
        /// <summary>
        /// Disconnect from device.
        /// </summary>
        private void Disconnect()
        {
            // Called from the finally block in DoExecute after a successful Connect; the id is
            // then cleared, so later reads and writes return false until Connect runs again.
            m_SystemDevice.ProtocolsManager.Disconnect(new Object[] { m_ConnectionId, CheckOperationAllowed.TIME_OUT });
            this.m_ConnectionId = String.Empty;
        }

        /// <summary>
        /// Write value of parameter.
        /// </summary>
        /// <param name="modbusAddress">parameter address</param>
        /// <param name="function">function code</param>
        /// <param name="functionIndex">function index</param>
        /// <param name="value">value to write</param>
        /// <returns>Returns true if writing request go well.</returns>
         protected bool WriteParameterValue(ushort modbusAddress, ushort function, ushort functionIndex, ushort value)
        {
            // CANopen writes by SDO download and returns at once; every other protocol falls
            // through to a WRITE_FUNCTION call made under the device lock.
            string strCurrentProtocol = m_SystemDevice.ProtocolsManager.GetWorkingPhysicalProtocol();
            Boolean ok = false;

            switch (strCurrentProtocol)
            {
                case CANOPEN_ID:
                    if (m_ConnectionId != String.Empty)
                    {
                        // get parameter adress without communication offset ==> slave device parameter adress
                        ushort index = 0;
                        ushort subindex = 0;
                        ok = giveCOAdressFromParameter(modbusAddress, out index, out subindex);
                        if (!ok)
                        {
                            return ok;
                        }
                        // init the string hexa* format expected by service
                        string valueStr = value.ToString("X4");
                        // The value is formatted as four hex digits and its byte pairs are
                        // swapped: 64 becomes "0040", then "4000".
                        string newString = FromLittleToBigEndian(valueStr);

                        // manage authorisation
                        String submitterId = DEFAULT_NODE_ID;
                        // The submitter id is the first user connection info byte when present,
                        // otherwise DEFAULT_NODE_ID.
                        object[] idOwner = m_SystemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
                        if (idOwner != null && idOwner.Length > 0 && idOwner[0] is Byte)
                        {
                            submitterId = ((Byte)idOwner[0]).ToString();
                        }
                        
                        // Success here means only that the service returned a non-null result.
                        ok = m_SystemDevice.ProtocolsManager.ExecuteCommunicationService("CAN_SDO_DOWNLOAD", new object[] { m_ConnectionId, index, subindex, TRANSFERT_TYPE, submitterId, newString, TIME_OUT }) != null;
                        
                    }
                    // The CANopen path never reaches the lock below; without a connection id it
                    // returns false.
                    return ok;

                case CheckOperationAllowed.MODBUS_SL_ID:
                default:
                    break;
            } 

            // Lock sets m_LockingSenderId, which the write sends as its sender id; if locking
            // fails the write is skipped and false is returned.
            if (Lock())
            {
                try
                {
                    // Values to write                  
                    UInt16[] MyWordData = new UInt16[1] { value };

                    // Execute correct communication services                   
                    object[] result = m_SystemDevice.ProtocolsManager.ExecuteCommunicationService("WRITE_FUNCTION", new object[] { m_ConnectionId, m_LockingSenderId, function, functionIndex, 1, MyWordData, TIME_OUT });

                    // Verify results
                    ok = result != null && result.Length > 0 && result[0] is Boolean && (Boolean)result[0];


                    // Success needs a true Boolean as the first result element.
                    return ok;
                }
                finally
                {
                    // Unlock runs even if the write throws; its return value is ignored.
                    Unlock();
                }

            }
            return false;

        }
        /// <summary>
        /// Convert little hexa value into big hexa value.
        /// </summary>
        /// <param name="littleHexValue">Hexadecimal value to convert.</param>
        /// <returns>Returns a big hexa value.</returns>
        private String FromLittleToBigEndian(String littleHexValue)
        {
            // Copies two-character pairs from the end backwards: "0040" gives "4000". With an odd
            // length the first character is not copied.
            int lenSub = 2;
            StringBuilder bigHexValue = new StringBuilder(littleHexValue.Length);
            for (int i = littleHexValue.Length - lenSub; i >= 0; i -= lenSub)
                bigHexValue.Append(littleHexValue.Substring(i, lenSub));
            return bigHexValue.ToString();
        }

        /// <summary>
        /// Convert big hexa value into little hexa value.
        /// </summary>
        /// <param name="bigHexValue">Hexadecimal value to convert.</param>
        /// <returns>Returns a little hexa value.</returns>
        private String FromBigToLittleEndian(String bigHexValue)
        {
            // The same pair reversal as FromLittleToBigEndian, applied here to read results.
            int lenSub = 2;
            StringBuilder littleHexValue = new StringBuilder(bigHexValue.Length);
            for (int i = bigHexValue.Length - lenSub; i >= 0; i -= lenSub)
                littleHexValue.Append(bigHexValue.Substring(i, lenSub));
            return littleHexValue.ToString();
        }
        /// <summary>
        /// Requests the device lock only when connected. Success needs at least two result elements
        /// with a true Boolean first; a ushort second element becomes m_LockingSenderId.
        /// </summary>
        private Boolean Lock()
        {
            Boolean bLocked = false;

            if (m_ConnectionId != String.Empty)
            {
                object[] lockRes = m_SystemDevice.ProtocolsManager.ExecuteCommunicationService("LOCK_DEVICE", new object[] { m_ConnectionId, 0, 0, false, false, false, true, false, false, TIME_OUT });

                bLocked = (lockRes != null && lockRes.Length > 1 && lockRes[0] is Boolean && (Boolean)lockRes[0]);
                if (bLocked && lockRes[1] is ushort)
                    m_LockingSenderId = (ushort)lockRes[1];
            }

            return bLocked;
        }
        /// <summary>
        /// Releases the lock with the stored sender id; only a true first result clears
        /// m_LockingSenderId, so it stays set after a failed unlock.
        /// </summary>
        private Boolean Unlock()
        {
            object[] lockRes = m_SystemDevice.ProtocolsManager.ExecuteCommunicationService("LOCK_DEVICE", new object[] { m_ConnectionId, m_LockingSenderId, 0, false, false, false, false, false, false, TIME_OUT });

            Boolean bUnlocked = (lockRes != null && lockRes.Length > 0 && lockRes[0] is Boolean && (Boolean)lockRes[0]);
            if (bUnlocked)
                m_LockingSenderId = 0;
            return bUnlocked;
        }
        #endregion private services
    }
}
