/*
 * Reads identification data from a connected drive and writes it into the system device's
 * temporary topology and extra-data attributes. DoExecute connects, detects the drive type from a
 * status word, builds the attribute paths for that type, then runs the device, power-board,
 * control-board and, for DriveAtv312 only, option-board readers in turn. The abstract Connect,
 * ReadParameter, ZallanexIdentification and Disconnect members supply the raw reads, and a read
 * counts as valid only when it returns exactly two elements. The topology is applied only if every
 * reader succeeded, and once a connection is open it is closed in a finally block before the
 * success flag is returned.
 */
using System;
using System.Globalization;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using ParametersManager.Valorizations.Attributes;
using CommonServices.Properties;
using ParametersManager.Architecture;


namespace CommonServices.CommonIdentification
{
  /// <summary>
  /// Subclasses supply the transport through the four abstract members, while this class decides
  /// which values are read and where they are stored.
  /// </summary>
  [DefaultService(true)]
  public abstract class CommonUpdateFromPhysical : SynchronousService
  {
    /// <summary>
    /// Callers use the result only when it has exactly three entries: vendor name, reference and a
    /// version code whose first four characters build the version strings.
    /// </summary>
    protected abstract string[] ZallanexIdentification();
    /// <summary>
    /// Every caller accepts a result only when it is non-null with exactly two elements, and takes
    /// the value from the second element.
    /// </summary>
    protected abstract object[] ReadParameter(ushort address);
    /// <summary>
    /// A non-empty return means the link is open; an empty string makes DoExecute report a
    /// connection error, skip every read and return false.
    /// </summary>
    protected abstract string Connect();
    /// <summary>
    /// Called from the finally block of DoExecute, so it runs even when a reader throws.
    /// </summary>
    protected abstract void Disconnect();

    private readonly DD.SysDev.Architecture.SystemDeviceBrick systemDevice;

    private const ushort TSP_ADDRESS = 0x0D49;
    private const ushort VER1_ADDRESS = 0x0D4B;
    private const ushort VER2_ADDRESS = 0x0D5F;
    private const ushort O1CT_ADDRESS = 0x0E11;
    private const ushort GPRX_ADDRESS = 0xFA1F;

    private const string INVARIANT_EMPTY_ITEM = "empty";
    /// <summary>
    /// getDriveType resets this to DriveAtv31 before each detection, so a failed status read never
    /// keeps an earlier DriveAtv312 result.
    /// </summary>
    private string currentDriveType = DRIVE_ATV31;

    private const string DRIVE_ATV31 = "DriveAtv31";
    private const string DRIVE_ATV312 = "DriveAtv312";

    //ACTION NAMES
    private const string CONNECT_ACTION = "ConnectToDevice";
    /// <summary>
    /// These and CONNECT_ACTION are matched as suffixes of the current use case string; a match
    /// sets isOnlineOperation.
    /// </summary>
    private const string CREATE_ONLINE_ACTION = "CreateProjectOnlineAction";
    private const string LOAD_FRM_DEVICE = "LoadValuesFromDevice";

    //LINK IDs
    private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

    //ATTRIBUTES FORMAT : 
    //PRM : PRM:Logical_Path
    //ATB : ATB:Logical_Name

    #region ATTRIBUTES FORMAT ARTGUI


    string PATH_CURRENT_DRIVE_IDENTIFICATION;
    /// <summary>
    /// These paths are rebuilt from currentDriveType on each DoExecute call, so they are valid only
    /// after getDriveType has run.
    /// </summary>
    string ATTRIBUTE_DRIVE_VERSION;
    string ATTRIBUTE_DRIVE_VERSION_TO_DISPLAY;
    string ATTRIBUTE_DRIVE_SERIAL_NUMBER;
    string ATTRIBUTE_DRIVE_REFERENCE_ATV31;
    string ATTRIBUTE_DRIVE_REFERENCE_5154_ATV31;
    string ATTRIBUTE_DRIVE_REFERENCE_5255_ATV31;
    string ATTRIBUTE_DRIVE_VENDOR_NAME;

    string ATTRIBUTE_CONTROL_BOARD_VERSION;
    string ATTRIBUTE_CONTROL_BOARD_VERSION_TO_DISPLAY;
    string ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER;

    string ATTRIBUTE_POWER_BOARD_VERSION;
    string ATTRIBUTE_POWER_BOARD_VERSION_TO_DISPLAY;
    string ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER;

    string ATTRIBUTE_OPTION_BOARD_REFERENCE;
    string ATTRIBUTE_OPTION_BOARD_NAME;
    string ATTRIBUTE_O1CT;
    string ATTRIBUTE_GPRX;

    string ATTRIBUTE_CURRENT_USECASE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";
    string EXTRA_DATA_PM_PATH;
    ParametersManagerBrick envPm;
    IAttribute currentUCAtb;
    string currentUC = string.Empty;
    /// <summary>
    /// Read from the DowngradedCom attribute in DoExecute; it changes where setDeviceInformation
    /// stores the firmware version and how that version is formatted.
    /// </summary>
    bool isDowngrade = false;
    bool isRefInComp = false;
    bool isOnlineOperation = false;
    /// <summary>
    /// Paths into the extra-data parameter model: the downgrade flag, the temporary firmware store
    /// used in downgrade mode, and the display versions of the drive and its two boards.
    /// </summary>
    const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
    const string TEMPFIRMWAREPATH = "MDL#Environment|CFG#FirmwareCompat|PRM#Firm_Compat_Firmware|ATB#value";
    const string FIRMWARE_VERSION_TOBE_DISPLAYED = "MDL#Environment|CFG#FirmwareVersionTobeDisplay|PRM#Firmware_Version_Tobe_Display|ATB#value";
    const string CTL_FIRMWARE_VERSION_TOBE_DISPLAYED = "MDL#Environment|CFG#FirmwareVersionCTLBoard|PRM#Firmware_Version_CTL_Board|ATB#value";
    const string POWERBRD_FIRMWARE_VERSION_TOBE_DISPLAYED = "MDL#Environment|CFG#FirmwareVersionPowerBoard|PRM#Firmware_Version_Pow_Board|ATB#value";
    #endregion //ATTRIBUTES FORMAT ARTGUI

    public CommonUpdateFromPhysical(string SERVICE_ID, DD.SysDev.Architecture.IDeviceBrick serviceOwner)
    : base(SERVICE_ID, serviceOwner)
    {
      // Direct cast, so an owner that is not a SystemDeviceBrick throws InvalidCastException at
      // construction.
      systemDevice = (DD.SysDev.Architecture.SystemDeviceBrick)serviceOwner;
    }

    protected override object[] DoExecute(params object[] arguments)
    {
      // Starts true and is combined with each reader's result through &&, which short-circuits:
      // once one reader fails, the readers after it are not called at all.
      bool clean = true;

      if (Connect() != string.Empty)
      {
        try
        {
          // Opens the topology for editing; ApplyTopology commits it further down only when every
          // reader succeeded.
          systemDevice.PrepareForEditTopology(true);

          // Detect current drive
          getDriveType();

          // For DriveAtv312 this gives
          // "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|",
          // and each attribute below appends "ATB#DriveAtv312_" plus its suffix.
          PATH_CURRENT_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#System_Temp|CFG#" + currentDriveType + "_Temp|PRM#" + currentDriveType + "_Identification|";
          ATTRIBUTE_DRIVE_VERSION = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Version";
          ATTRIBUTE_DRIVE_VERSION_TO_DISPLAY = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_FirmWareVersionToDisplay";
          ATTRIBUTE_DRIVE_SERIAL_NUMBER = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Product Serial Number";
          ATTRIBUTE_DRIVE_REFERENCE_ATV31 = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Reference";
          ATTRIBUTE_DRIVE_REFERENCE_5154_ATV31 = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Reference_51IE54";
          ATTRIBUTE_DRIVE_REFERENCE_5255_ATV31 = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Reference_52IE55";
          ATTRIBUTE_DRIVE_VENDOR_NAME = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Vendor Name";
          ATTRIBUTE_CONTROL_BOARD_VERSION = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Internal Card 1 Info.Version";
          ATTRIBUTE_CONTROL_BOARD_VERSION_TO_DISPLAY = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Internal Card 1 Info.Version_Display";
          ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Internal Card 1 Info.SerialNumber";
          ATTRIBUTE_POWER_BOARD_VERSION = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Internal Card 2 Info.Version";
          ATTRIBUTE_POWER_BOARD_VERSION_TO_DISPLAY = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Internal Card 2 Info.Version_Display";
          ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Internal Card 2 Info.SerialNumber";
          ATTRIBUTE_OPTION_BOARD_REFERENCE = PATH_CURRENT_DRIVE_IDENTIFICATION + "ATB#" + currentDriveType + "_Optionnal Card Info.Reference";
          ATTRIBUTE_OPTION_BOARD_NAME = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|CFG#Atv312OB_Temp|PRM#Atv312OB_Identification|ATB#Atv312OB_Name";
          // The option board, O1CT and GPRX paths are fixed to DriveAtv312, since only that drive
          // type reads them.
          ATTRIBUTE_O1CT = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_O1CT";
          ATTRIBUTE_GPRX = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_GPRX";

          EXTRA_DATA_PM_PATH = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

          ATTRIBUTE_CURRENT_USECASE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";
          envPm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRA_DATA_PM_PATH);
          currentUCAtb = (ParametersManager.Valorizations.Attributes.IAttribute)envPm.GetElement(ATTRIBUTE_CURRENT_USECASE);
          if (currentUCAtb != null)
          {
            currentUC = currentUCAtb.AsString();
            // The use case string is tested only by its ending, so any prefix before one of the
            // three action names still counts as an online operation.
            if (currentUC.EndsWith(CONNECT_ACTION) ||
                currentUC.EndsWith(CREATE_ONLINE_ACTION) ||
                currentUC.EndsWith(LOAD_FRM_DEVICE))
            {
              isOnlineOperation = true;
            }
          }

          // The attribute's object is cast straight to bool, so a missing attribute or a
          // non-boolean value throws; the finally block still disconnects.
          isDowngrade = (bool)systemDevice.extraDataParametersManager.GetAttribute(DOWNGRADEDCOMPATH).AsObject();
          clean = clean && setDeviceInformation();
          clean = clean && setPowerBoardInformation();
          clean = clean && setControlBoardInformation();

          // Only a DriveAtv312 reads the option board, and the other drive type's reference and
          // version are emptied so that only the detected drive keeps identification values.
          if (currentDriveType == DRIVE_ATV312)
          {
            clean = clean && setOptionBoardInformation();
            systemDevice.parametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|PRM#DriveAtv31_Identification|ATB#DriveAtv31_Reference").ChangeFrom(this, string.Empty);
            systemDevice.parametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|PRM#DriveAtv31_Identification|ATB#DriveAtv31_Version").ChangeFrom(this, string.Empty);
          }
          else
          {
            // For a DriveAtv31, the DriveAtv312 reference and version are emptied instead.
            systemDevice.parametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Reference").ChangeFrom(this, string.Empty);
            systemDevice.parametersManager.GetAttribute("MDL#Topology|CFG#System_Temp|CFG#DriveAtv312_Temp|PRM#DriveAtv312_Identification|ATB#DriveAtv312_Version").ChangeFrom(this, string.Empty);
          }

          // Set system device signature if no errors occured
          if (clean)
          {
            systemDevice.ApplyTopology(true);
          }

          // In downgrade mode setDeviceInformation stored the version only in the temporary
          // firmware attribute; here it is copied into the current DriveAtv31 version and then
          // replaced by a value rebuilt from a fresh identification read.
          if (isDowngrade)
          {
            string currentVersionPath = "MDL#Topology|CFG#System_Current|CFG#DriveAtv31_Current|PRM#DriveAtv31_Identification|ATB#DriveAtv31_Version";
            string vers = systemDevice.extraDataParametersManager.GetAttribute(TEMPFIRMWAREPATH).AsString();
            systemDevice.parametersManager.GetAttribute(currentVersionPath).ChangeFrom(this, vers);
            string[] identification = ZallanexIdentification();
            string firmwareVersion = string.Empty;
            // Since the length must equal 3, the earlier checks add nothing; any other count
            // leaves firmwareVersion empty.
            if (identification != null && identification.Length != 0 && identification.Length == 3)
            {
              string temp = identification[2];
              if (temp.Length > 3)
              {
                if (currentDriveType == DRIVE_ATV31)
                {
                  // With the code "5157", a DriveAtv31 gets "V5.1IEXX" and a DriveAtv312 gets
                  // "V5.1IE57".
                  firmwareVersion = "V" + temp[0] + "." + temp[1] + "IEXX";
                }
                else
                {
                  firmwareVersion = "V" + temp[0] + "." + temp[1] + "IE" + temp[2] + temp[3];
                }
              }
            }
            // This write replaces the copied temporary version, so the current version ends as the
            // rebuilt string, or empty when the identification read was not usable.
            systemDevice.parametersManager.GetAttribute(currentVersionPath).ChangeFrom(this, firmwareVersion);
          }
        }
        finally
        {
          // The error is notified only after disconnecting, and not when isRefInComp is set.
          Disconnect();
          if (!clean && !isRefInComp)
          {
            kernel.ServicesManager.NotifyError(ErrorLevel.UNEXPECTED, Resources.ERROR_READING_DRIVE_STATUS_FAILED);
          }
        }
      }
      else
      {
        clean = false;
        kernel.ServicesManager.NotifyError(ErrorLevel.UNEXPECTED, Resources.DEFAULT_CONNEXION);
      }

      // Callers receive a one-element array holding the boolean result.
      return new[] { (object)clean };
    }

    #region Device, Power Board and Control Board Information methods
    /// <summary>
    /// Never fails: an invalid read or an unparsable value leaves the type at DriveAtv31.
    /// </summary>
    private void getDriveType()
    {
      currentDriveType = DRIVE_ATV31;
      object[] tspRead = ReadParameter(TSP_ADDRESS);

      if (tspRead != null && tspRead.Length == 2)
      {
        try
        {
          // The second element of a read is parsed as hexadecimal text, so "0080" gives 0x0080 and
          // selects the ATV312; any parse failure is swallowed and the type stays DriveAtv31.
          ushort tspValue = ushort.Parse((string)tspRead[1], System.Globalization.NumberStyles.HexNumber);

          // Only bit 0x0080 matters: "00C0" gives 0x00C0 & 0x0080 = 0x0080, so DriveAtv312; "0040"
          // gives 0, so it stays DriveAtv31.
          if ((0x0080) == (tspValue & 0x0080))
          {
            currentDriveType = DRIVE_ATV312;
          }
        }
        catch (System.Exception)
        {
          //nothing to do
        }
      }
    }
    
    //Get Motor Control Board Information.
    private bool setDeviceInformation()
    {
      bool clean = true;
      string vendorName = string.Empty;
      string reference = string.Empty;
      string firmwareVersion = string.Empty;
      string firmwareVersionToDisplay=string.Empty;
      string serialNumberAscii = string.Empty;
      string serialNumber = " ";

      //Lecture of Zallanex identification
      string[] identification = ZallanexIdentification();
      // A null identification makes the result false but still lets the serial number and empty
      // version strings be written below.
      if (identification != null)
      {
        #region resolve vendor,reference,hardware and firmware version
        if (identification.Length == 3)
        {
          vendorName = identification[0];
          reference = identification[1];
          string temp = identification[2];
          // The code needs at least four characters; with "5157", a DriveAtv31 in downgrade keeps
          // "V5.1IE57", otherwise it stores "V5.1IEXX", while the display value is "V5.1IE57" in
          // both cases.
          if (temp.Length > 3)
          {
            if (currentDriveType == DRIVE_ATV31)
            {
              if (isDowngrade)
              {
                firmwareVersion = "V" + temp[0] + "." + temp[1] + "IE" + temp[2] + temp[3];
              }
              else
              {
                firmwareVersion = "V" + temp[0] + "." + temp[1] + "IEXX";
              }
              firmwareVersionToDisplay = "V" + temp[0] + "." + temp[1] + "IE" + temp[2] + temp[3];
            }
            else
            {
              firmwareVersion = "V" + temp[0] + "." + temp[1] + "IE" + temp[2] + temp[3];
              firmwareVersionToDisplay = firmwareVersion;
            }
          }
          else
          {
            // The vendor name and reference read above are still written, but with empty version
            // strings.
            clean = false;
          }
        }
        else
        {
          clean = false;
        }
        #endregion

        if (currentDriveType == DRIVE_ATV312 && reference != string.Empty)
        {
          // A "2" is inserted at index 5, so "ABCDE12" becomes "ABCDE212"; Insert throws if the
          // reference is shorter than five characters.
          reference = reference.Insert(5, "2");
        }
      }
      else
      {
        clean = false;
      }

      // Serial numbers are read only when the active protocol is not the CANopen link; otherwise
      // serialNumber stays a single space.
      if (systemDevice.ProtocolManager.GetActiveProtocol() != CANOPEN_ID)
      {
        #region Internal CTL Serial Number
        ushort[] serialNumberAddresses = new ushort[] {0x0689, 0x068A, 0x068B, 0x068C};

        for (ushort i = 0; i < serialNumberAddresses.Length; i++)
        {
          object[] serialRead = ReadParameter(serialNumberAddresses[i]);
          if (serialRead != null && serialRead.Length == 2)
          {
            // The second elements of the four reads are concatenated in address order; the first
            // failed read stops the loop and marks the result false.
            serialNumberAscii = serialNumberAscii + serialRead[1];
          }
          else
          {
            clean = false;
            break;
          }
        }
        // Needs at least 16 characters and keeps only characters 7 to 15: "0123456789ABCDEF"
        // becomes "XX X7 89 ABC DEF".
        if (serialNumberAscii.Length > 15 && serialNumberAscii != string.Empty)
        {
          serialNumber = "XX X" + serialNumberAscii[7] + " " + serialNumberAscii[8] + serialNumberAscii[9]+ " " + serialNumberAscii[10] + serialNumberAscii[11] + serialNumberAscii[12] + " " + serialNumberAscii[13] + serialNumberAscii[14] + serialNumberAscii[15];
        }

        #endregion
      }

      if (isDowngrade)
      {
        systemDevice.extraDataParametersManager.GetAttribute(TEMPFIRMWAREPATH).ChangeFrom(this, firmwareVersion);
      }
      else
      {
        IAttribute firmwVer = systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_DRIVE_VERSION);
        // The stored drive version is written only when it is empty, so a version already present
        // is kept; a null attribute skips the write.
        if (firmwVer != null && string.IsNullOrEmpty(firmwVer.AsString()))
        {
          systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_DRIVE_VERSION).ChangeFrom(this, firmwareVersion);
        }

        systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_DRIVE_VERSION_TO_DISPLAY).ChangeFrom(this, firmwareVersionToDisplay);

        //To Show 51IE54 and 52IE55 device instead of target Id
        //ATV31Drive Firmware based Reference Show
        if ((firmwareVersionToDisplay == "V5.1IE54") || (firmwareVersionToDisplay == "V5.1IE56") || (firmwareVersionToDisplay == "V5.1IE57"))
        {
          systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_DRIVE_REFERENCE_5154_ATV31).ChangeFrom(this, reference);
        }
        else if (firmwareVersionToDisplay == "V5.2IE55")
        {
          systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_DRIVE_REFERENCE_5255_ATV31).ChangeFrom(this, reference);
        }
        systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_DRIVE_REFERENCE_ATV31).ChangeFrom(this, reference);
        systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_DRIVE_VENDOR_NAME).ChangeFrom(this, vendorName);
        systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_DRIVE_SERIAL_NUMBER).ChangeFrom(this, serialNumber);
      }

      // Written in both modes, so the display version is available even when downgrade mode
      // skipped the topology attributes.
      systemDevice.extraDataParametersManager.GetAttribute(FIRMWARE_VERSION_TOBE_DISPLAYED).ChangeFrom(this, firmwareVersionToDisplay);
      return clean;
    }

    //Get Power Board Information.
    private bool setPowerBoardInformation()
    {
      bool clean = true;

      string serialNumberAscii = "";
      string firmwareVersion = "";
      object[] powerBoardRead = new object[0];
      string firmwareVersionToDisplay = string.Empty;
      string displayPowerBoardSerialNumber = " ";
      string firmwareVersionToDisplayinIRD = null;
      // Same serial layout and protocol rule as setDeviceInformation, using a different address
      // block; the results go to the ATTRIBUTE_CONTROL_BOARD_* paths.
      if (systemDevice.ProtocolManager.GetActiveProtocol() != CANOPEN_ID)
      {
        ushort[] serialNumberAddresses = new ushort[] {0x0684, 0x0685, 0x0686, 0x0687};
        for (ushort i = 0; i < serialNumberAddresses.Length; i++)
        {
          powerBoardRead = ReadParameter(serialNumberAddresses[i]);
          if (powerBoardRead != null && powerBoardRead.Length == 2)
          {
           serialNumberAscii = serialNumberAscii + powerBoardRead[1];
          }
          else
          {
            clean = false;
            break;
          }
        }
        if (serialNumberAscii != string.Empty && serialNumberAscii.Length > 15)
        {
          displayPowerBoardSerialNumber = "XX X" + serialNumberAscii[7] + " " + serialNumberAscii[8] + serialNumberAscii[9] + " " + serialNumberAscii[10] + serialNumberAscii[11] + serialNumberAscii[12] + " " + serialNumberAscii[13] + serialNumberAscii[14] + serialNumberAscii[15];
        }
        
      }
      
      // Firmware version
      powerBoardRead = ReadParameter(VER1_ADDRESS);

      if (powerBoardRead != null && powerBoardRead.Length == 2)
      {

        // The indexing needs at least four characters: "5157" gives "V5.1IE57" for display and
        // "V5.1IEXX" for the version attribute.
        firmwareVersion = powerBoardRead[1].ToString();
        firmwareVersionToDisplay = "V" + firmwareVersion[0] + "." + firmwareVersion[1] + "IE" + firmwareVersion[2] + firmwareVersion[3];
        firmwareVersionToDisplayinIRD = "V" + firmwareVersion[0] + "." + firmwareVersion[1] + "IEXX";
      }
      else 
      {
        // On a failed read the version attribute receives null and the display attribute an empty
        // string.
        clean = false;
      }

      // These writes run whether or not the reads succeeded, so failed reads leave empty or
      // placeholder values rather than the old ones.
      systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_CONTROL_BOARD_VERSION).ChangeFrom(this, firmwareVersionToDisplayinIRD);
      systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_CONTROL_BOARD_VERSION_TO_DISPLAY).ChangeFrom(this, firmwareVersionToDisplay);
      systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER).ChangeFrom(this, displayPowerBoardSerialNumber);
      systemDevice.extraDataParametersManager.GetAttribute(CTL_FIRMWARE_VERSION_TOBE_DISPLAYED).ChangeFrom(this, firmwareVersionToDisplay);
      return clean;
    }

    //Get Control Board Information.
    private bool setControlBoardInformation()
    {
      bool clean = true;
      object[] versionRead;
      string firmwareVersion = null;
      string rawVersion = string.Empty;
      string firmwareVersionToDisplay = string.Empty;

      // Firmware version 
      versionRead = ReadParameter(VER2_ADDRESS);

      if (versionRead != null && versionRead.Length == 2)
      {

        rawVersion = versionRead[1].ToString();
        // "5157" gives "V5.1IEXX" here and "V5.1IE57" for display; on a failed read the version
        // written below is null.
        firmwareVersion = "V" + rawVersion[0] + "." + rawVersion[1] + "IEXX";
        firmwareVersionToDisplay = "V" + rawVersion[0] + "." + rawVersion[1] + "IE" + rawVersion[2] + rawVersion[3];

      }
      else
      {
        clean = false;
      }

      systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_POWER_BOARD_VERSION).ChangeFrom(this, firmwareVersion);
      systemDevice.extraDataParametersManager.GetAttribute(POWERBRD_FIRMWARE_VERSION_TOBE_DISPLAYED).ChangeFrom(this, firmwareVersionToDisplay);
      // Copies the serial number that setPowerBoardInformation stored, so this method must run
      // after it, which is the order DoExecute uses.
      systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_POWER_BOARD_SERIAL_NUMBER).ChangeFrom(this, systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_CONTROL_BOARD_SERIAL_NUMBER).AsString());
      systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_POWER_BOARD_VERSION_TO_DISPLAY).ChangeFrom(this, firmwareVersionToDisplay);

      return clean;
    }

    private bool setOptionBoardInformation()
    {
      bool clean = true;
      object[] o1ctRead;
      object[] gprxRead;

      // Both parameters are read before either result is checked, so one failed read does not stop
      // the other value from being written.
      o1ctRead = ReadParameter(O1CT_ADDRESS);
      gprxRead = ReadParameter(GPRX_ADDRESS);
      if (gprxRead != null && 2 == gprxRead.Length)
      {
        string gprx = gprxRead[1].ToString();
        // GPRX is stored as text, while O1CT below is parsed as hexadecimal: "001A" is stored as
        // 26.
        systemDevice.parametersManager.GetAttribute(ATTRIBUTE_GPRX).ChangeFromString(this, gprx);
      }
      else
      {
        clean = false;
      }
      if (o1ctRead != null && 2 == o1ctRead.Length)
      {
        // A value that is not hexadecimal throws here; nothing in this class catches it, so it
        // propagates after DoExecute's finally block disconnects.
        ushort o1ct = ushort.Parse(o1ctRead[1].ToString(), System.Globalization.NumberStyles.HexNumber);
        systemDevice.parametersManager.GetAttribute(ATTRIBUTE_O1CT).ChangeFrom(this, o1ct);
      }
      else
      {
        clean = false;
      }
      return clean;
    }
#endregion //Device, Power Board and Control Board Information methods
   
    /// <summary>
    /// Returns true only when the owner exists and its SwitchMode attribute reads exactly
    /// "STANDARD_ONLY"; a missing attribute gives false.
    /// </summary>
    private bool IsStandardMode()
    {
      //Added as a part of Multiple access to PI-CON/CAN devices
      bool isStandardMode = false;
      if (null != systemDevice)
      {
        IAttribute switchMode = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SwitchMode");
        if (null != switchMode && "STANDARD_ONLY" == switchMode.AsString())
          isStandardMode = true;
      }
      return isStandardMode;
    }
  }
}
