/*
 * Checks whether the physical drive reached through the subclass connection fits the project's
 * system device, and records the resulting communication and compatibility modes. DoExecute
 * connects and then takes one of two paths. With sub-devices, it compares the topology registers,
 * applies the VGP rules and, for an ATV31, compares the area. Without sub-devices, it infers the
 * drive type from a TSP bit and checks the supported VGP list. Drive reads go through
 * ReadCompatParameter, which parses hexadecimal answers. m_Drive and topologyPaths are shared
 * state that DoExecute sets before the helpers use them. The result is two booleans: overall
 * success and whether the embedded checks ran.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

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
    /// This file describes the common topology checking service
    /// </summary>
    [DefaultService(true)]
    public abstract class CommonCheckTopology : SynchronousService
    {

        #region Constant definition

        private const string PATH_CURRENT_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|";
        private const string SERVICE_ID = "CheckPhysicalTopology";
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        private const string DRIVE_ATV31 = "DriveAtv31";
        private const string DRIVE_ATV312 = "DriveAtv312";
        /// <summary>
        /// Element path of the system device parameter model, read to learn whether the ATV31
        /// module is loaded.
        /// </summary>
        private const string TOPOLOGY_PROVIDER_PATH = "ATV31#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        private const string ATV31_DEVICE_MODULE_TO_LOAD = "MDL#Topology|CFG#System_Current|CFG#DriveAtv31_Current|ATB#DeviceModuleToLoad";
        private const string ATV312_DEVICE_MODULE_TO_LOAD = "MDL#Topology|CFG#System_Current|CFG#DriveAtv312_Current|ATB#DeviceModuleToLoad";
        /// <summary>
        /// Extra-data attributes written by the VGP checks. DowngradedMode receives one of the
        /// *_MODE strings below, and DowngradedCom is set to true together with some of those
        /// modes.
        /// </summary>
        private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";
        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
        /// <summary>
        /// Element path of the extra-data parameter model; TestDeviceVGP takes the compatibility
        /// mode attribute from it.
        /// </summary>
        private const string EXTRADATAPM = "ATV31#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// TSP value in the first sub-device's RAM; TestDeviceVGP compares it with the drive VGP.
        /// </summary>
        private const string vfdPath = "MDL#DeviceParameters|CFG#RAM|PRM#VFD|ATB#Value";

        /// <summary>
        /// Values written to DowngradedMode. DRIVE_SUP and DRIVE_LESS share their text with the
        /// compatibility mode constants below.
        /// </summary>
        private const string _DRIVE_LESS_MODE = "DRIVE_LESS";
        private const string _DOWNLOAD_ONLY_MODE = "DOWNLOAD_ONLY";
        private const string _DRIVE_SUP_MODE = "DRIVE_SUP";
        private const string _NONE_MODE = "NONE";
        private const string _NUTRAL_CMPT_MODE = "NUTRAL";
        private const string _DRIVE_SUPR_CMPT_MODE = "DRIVE_SUP";
        private const string _DRIVE_LESS_CMPT_MODE = "DRIVE_LESS";
        private const string _DRIVE_INCONST_CMPT_MODE = "DRIVE_INCONSISTENT";
        private const string _DEVICE_INCONST_CMPT_MODE = "DEVICE_INCONSISTENT";
        /// <summary>
        /// Receives DRIVE_SUP, DRIVE_LESS, DRIVE_INCONSISTENT or DEVICE_INCONSISTENT from
        /// TestDeviceVGP.
        /// </summary>
        private const string COMPATIBILITYMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#CompatibilityMode|ATB#value";
        #endregion

        /// <summary>
        /// Indexes into topologyPaths and into the address table of GetDriveTopo. The order must
        /// match the order in which CompareDriveToDeviceTopo adds paths; O1CT and GPRX are used
        /// only for ATV312.
        /// </summary>
        protected enum TopologyEnum
        {
            SFE1 = 0,
            SFE2 = 1,
            NCV = 2,
            VCAL = 3,
            SPN = 4,
            O1CT = 5,
            GPRX = 6,

        }

        /// <summary>
        /// Reset to empty at the start of every DoExecute and filled by CompareDriveToDeviceTopo;
        /// its count sizes both topology arrays.
        /// </summary>
        List<string> topologyPaths;

        #region Abstract methods

        /// <summary>
        /// An empty identifier means the connection failed.
        /// </summary>
        protected abstract string Connect();
        protected abstract void Disconnect();
        /// <summary>
        /// Only results with exactly two entries are used, entry 1 being a hexadecimal string.
        /// </summary>
        protected abstract Object[] ReadParameter(ushort address);
        #endregion

        /// <summary>
        /// Owner cast in the constructor; throws InvalidCastException when it is not a
        /// SystemDeviceBrick.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;
        private string connectionId;
        /// <summary>
        /// Drive name formatted into every {0} path. DoExecute sets it before any helper runs, and
        /// it stays on the instance between runs.
        /// </summary>
        private string m_Drive = DRIVE_ATV312;
        #region Constructor

        public CommonCheckTopology(string SERVICE_ID, IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }
        #endregion

        #region DoExecute Method

        /// <summary>
        /// Returns { testOk, consistent }. A mismatch in the embedded path returns early and skips
        /// UpdateCommandPanelDisplayStatus, though the finally block still disconnects.
        /// </summary>
        protected override Object[] DoExecute(params object[] arguments)
        {
            bool topo = false;
            bool vgp = false;
            bool testSystemDeviceIsConsistentEnoughToContinue = false;

            topologyPaths = new List<string>();
            
            connectionId = this.Connect();

            if (connectionId != String.Empty)
            {
                // Test if the connection is ok
                try
                {
                    //***************************************************************************
                    //if the system device contains subdevice we have a embedded configuration
                    if ((systemDevice).SubDevices.Count != 0)
                    {
                         //***************************************************
                         //*                 ATV31                           *
                         //***************************************************
                        //Check below if System device is consistent enough to continue compatibility checks
                        IAttribute loadedAtv31Conf = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(TOPOLOGY_PROVIDER_PATH).parameterManagerPort.GetAttribute(string.Format(ATV31_DEVICE_MODULE_TO_LOAD, m_Drive));
                        // Any value other than "{}" means the ATV31 module is loaded.
                        m_Drive = loadedAtv31Conf.AsString() != @"{}" ? DRIVE_ATV31 : DRIVE_ATV312;

                        // From here on, the topology result counts in testOk.
                        testSystemDeviceIsConsistentEnoughToContinue = true;

                        // Both checks run before either result is examined, so TestDeviceVGP
                        // writes its modes even when the topology mismatches.
                        topo = CompareDriveToDeviceTopo();
                        vgp = TestDeviceVGP("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_VGP");
                        if (!topo)
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.TOPO_DISMATCH);
                            return new object[] { false, testSystemDeviceIsConsistentEnoughToContinue };
                        }
                        else if (!vgp)
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.DEFAULT_GP);
                            return new object[] { false, testSystemDeviceIsConsistentEnoughToContinue };
                        }

                        // The area is compared only for ATV31; its result replaces topo, so a
                        // mismatch makes testOk false.
                        if(m_Drive == DRIVE_ATV31)
                        {
                            //Compare Area parameter
                            bool areaOk = CompareArea();

                            if (!areaOk)
                            {
                                kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.TOPO_DISMATCH);
                            }
                            topo = areaOk;
                        }
                    }
                    //***************************************************************************
                    //if the system device does not contains subdevice we have a standalone configuration
                    else
                    {
                        //test de vgp pour vérifier si le produit est échangeable (compatible avec un autre)
                        m_Drive = getDriveType();
                        // m_Drive was just taken from the TSP bit by getDriveType and is empty if
                        // that read failed. topo stays false on this path but is ignored by the
                        // final formula.
                        vgp = TestListOfVGPSupported("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_VGP");
                        if (!vgp)
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.ERROR_312_ARE);
                        }
                    }
                    
                }
                finally
                {
                     Disconnect();
                }

            }
            else
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.Error, Properties.Resources.DEFAULT_CONNEXION);
            }

            // Examples: standalone with vgp true gives true; embedded with topo false gives false;
            // a failed connection leaves vgp false and so gives false.
            bool testOk;

            // The topology result only counts when the system device is consistent enough to continue checks.
            testOk = (!testSystemDeviceIsConsistentEnoughToContinue || topo) && vgp;
            UpdateCommandPanelDisplayStatus();

            return new object[] { testOk, testSystemDeviceIsConsistentEnoughToContinue };
        }
        #endregion

        #region CommandPanel Update
        /// <summary>
        /// Method called to update diagnostic panel
        /// </summary>
        public void UpdateCommandPanelDisplayStatus()
        {
        }
        #endregion

        #region CommonMethods

        /// <summary>
        /// Tests the device variant group parameter if its database matches the drive.
        /// </summary>
        private bool TestDeviceVGP(string vgpPath)
        {
            // compatible starts true and only an exception sets it false. result records whether
            // all four inputs were available; when one is missing, no mode is written and true is
            // returned.
            bool compatible = true;
            bool result = true;
            ushort vgpDevice = 0;
            ushort vgpApi = 0;
            ushort driveMinimumVGP = 0;
            ushort deviceTSP = 0;

            ParametersManagerBrick extraDataProvider = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM);
            IAttribute extraDataDowngradedCom = systemDevice.extraDataParametersManager.GetAttribute(DOWNGRADEDCOMPATH);
            IAttribute extraDataDowngradedMode = systemDevice.extraDataParametersManager.GetAttribute(DOWNGRADEDMODEPATH);
            // Project VGP of the selected drive in the Temp configuration, parsed as decimal.
            IAttribute vgpAttribute = systemDevice.ParametersManager.GetAttribute(string.Format(vgpPath, m_Drive));

            IAttribute compatibilityModeAttribute = (IAttribute)extraDataProvider.GetElement(COMPATIBILITYMODEPATH);

            IDeviceBrick topologyDevice = null;
            // Only the first sub-device in enumeration order supplies the TSP value.
            foreach (IDeviceBrick subDevice in systemDevice.SubDevices.Values)
            {
                topologyDevice = subDevice;
                break;
            }

            IAttribute compatiblePowerProduct =null;
            if (topologyDevice != null)
            {
                compatiblePowerProduct = topologyDevice.ParametersManager.GetAttribute(vfdPath);
            }

            try
            {
                if (vgpAttribute != null)
                {
                    vgpDevice = UInt16.Parse(vgpAttribute.AsString());
                }
                else
                {
                    result = false;
                }

                if (compatiblePowerProduct != null)
                {
                    deviceTSP = UInt16.Parse(compatiblePowerProduct.AsString());
                }
                else
                {
                    result = false;
                }
                // Register 3050 gives the drive VGP and 3051 the value kept as driveMinimumVGP;
                // each is parsed as hexadecimal.
                if (!ReadCompatParameter(3050, ref vgpApi))
                {
                    result = false;
                }
                if (!ReadCompatParameter(3051, ref driveMinimumVGP))
                {
                    result = false;
                }
                if (result)
                {                    
                    // Example with minimum 3 and drive VGP 4: project VGP 2 gives DOWNLOAD_ONLY
                    // plus DRIVE_INCONSISTENT and DowngradedCom. Project 5 gives DRIVE_LESS,
                    // project 3 gives DRIVE_SUP, and project 4 matches no branch and writes
                    // nothing.
                    if (vgpDevice < driveMinimumVGP)
                    {
                        extraDataDowngradedMode.ChangeFromString(this, _DOWNLOAD_ONLY_MODE);
                        if (vgpApi > vgpDevice)
                        {
                            compatibilityModeAttribute.ChangeFromString(this, _DRIVE_INCONST_CMPT_MODE);
                            extraDataDowngradedCom.ChangeFrom(this, true);
                        }
                        compatible = true;
                    }
                    else if (vgpDevice > vgpApi)
                    {
                        compatible = true;
                        extraDataDowngradedMode.ChangeFromString(this, _DRIVE_LESS_MODE);
                        compatibilityModeAttribute.ChangeFromString(this, _DRIVE_LESS_CMPT_MODE);
                        // DEVICE_INCONSISTENT replaces DRIVE_LESS when the sub-device TSP exceeds
                        // the drive VGP.
                        if (deviceTSP > vgpApi)
                        {
                            compatibilityModeAttribute.ChangeFromString(this, _DEVICE_INCONST_CMPT_MODE);
                        }
                        extraDataDowngradedCom.ChangeFrom(this, true);
                    }
                    else if (vgpDevice < vgpApi && vgpDevice >= driveMinimumVGP)
                    {
                        compatible = true;
                        extraDataDowngradedMode.ChangeFromString(this, _DRIVE_SUP_MODE);
                        compatibilityModeAttribute.ChangeFromString(this, _DRIVE_SUPR_CMPT_MODE);
                        extraDataDowngradedCom.ChangeFrom(this, true);
                    }
                }
            }
            catch (Exception)
            {
                compatible = false;
            }
            return compatible;
        }

        /// <summary>
        /// Checks the list of VGP supported against the VGP of the drive.
        /// </summary>
        private bool TestListOfVGPSupported(string VGPPath)
        {
            // compatible may be set by the first test and then kept, set to false, or set true by
            // the second test below.
            bool compatible = false;
            ushort deviceVGP = 0;
            ushort listVGP;
            ushort driveVGP = 0;
            ushort driveMinimumVGP = 0;
            ushort apiVGP = 0;

            string vgpSupportedList = VGPPath + "|PPT#SupportedValues";
            IAttribute vgpAttribute = systemDevice.ParametersManager.GetAttribute(string.Format(vgpSupportedList, m_Drive));
            
            if (vgpAttribute != null)
            {
                // The highest parseable entry in the supported list becomes deviceVGP; entries
                // that do not parse count as 0.
                List<string> vgpList = vgpAttribute.AsObject() as List<string>;
                foreach (string vgp in vgpList)
                {
                    UInt16.TryParse(vgp, out listVGP);
                    if (listVGP > deviceVGP)
                    {
                        deviceVGP = listVGP;
                    }
                }
                 
                //Test rapide pour savoir si le monodem est le plus récent
                ReadCompatParameter(3051,ref driveMinimumVGP);
                // These read results are not checked, so a failed read leaves 0 in the variable.
                ReadCompatParameter(3050,ref apiVGP);
                // At or above the drive VGP is compatible as is. Below it but at or above the
                // minimum is compatible in DRIVE_SUP mode with DowngradedCom set.
                if ( deviceVGP >= apiVGP)
                    compatible = true;
                
                else if (deviceVGP >= driveMinimumVGP)
                {
                    compatible = true;
                    IAttribute extraDataDowngradedCom = systemDevice.extraDataParametersManager.GetAttribute(DOWNGRADEDCOMPATH);
                    IAttribute extraDataDowngradedMode = systemDevice.extraDataParametersManager.GetAttribute(DOWNGRADEDMODEPATH);
                    extraDataDowngradedCom.ChangeFrom(this, true);
                    extraDataDowngradedMode.ChangeFromString(this, _DRIVE_SUP_MODE);
                }
            }

            //lecture de la vgp du variateur.
            if (!ReadCompatParameter(3050, ref driveVGP))
            {
                // A failed 3050 read fails the check; the project VGP is left as it is.
                compatible = false;
            }
            //Test pour voir si le monodem est compatible.
            else if (deviceVGP >= driveVGP)
            {
                // Reached when the drive VGP is read and the highest supported VGP is at least
                // that value; the project VGP is then set to the drive value. Example: supported
                // 1,2,3 with drive VGP 2 stores 2. With supported maximum 2, drive VGP 3 and
                // minimum 1, the earlier branch set DRIVE_SUP and compatible stays true without
                // this write.
                compatible = true;

                IAttribute valueVGP = systemDevice.ParametersManager.GetAttribute(string.Format(VGPPath, m_Drive));
                if (valueVGP != null)
                {
                    valueVGP.ChangeFrom(this, driveVGP);
                }
            }

            return compatible;

        }

        /// <summary>
        /// Compare drive topo with device topo
        /// </summary>
        private bool CompareDriveToDeviceTopo()
        {
            // Appends five paths, plus two for ATV312, in TopologyEnum order. Since topologyPaths
            // is cleared only in DoExecute, this runs once per execution.
            bool compatible = false;
            topologyPaths.Add("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_SFE1");
            topologyPaths.Add("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_SFE2");
            topologyPaths.Add("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_NCV");
            topologyPaths.Add("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_VCAL");
            topologyPaths.Add("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_SPN");

            if (m_Drive == DRIVE_ATV312)
            {
                topologyPaths.Add("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_O1CT");
                topologyPaths.Add("MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_GPRX");
            }

            // Without a connection, the drive side stays all zeros and is compared as such.
            ushort[] driveTopo = new ushort[topologyPaths.Count];

            if (connectionId != string.Empty)
            {
                driveTopo = this.GetDriveTopo();
            }

            ushort[] deviceTopo = this.GetDeviceTopo();
            // A null drive topology, caused by any failed register read, counts as a mismatch.
            if (driveTopo != null && TabCompare(driveTopo, deviceTopo))
            {
                compatible = true;
            }

            return compatible;
        }

        /// <summary>
        /// Get the device topo
        /// </summary>
        private ushort[] GetDeviceTopo()
        {
            // Project values are parsed as decimal; an unparseable value becomes 0.
            ushort[] deviceTopo = new ushort[topologyPaths.Count];
            byte i = 0;
            foreach (string path in topologyPaths)
            {
              
                if (!UInt16.TryParse(systemDevice.ParametersManager.GetAttribute(string.Format(path, m_Drive)).AsString(), out deviceTopo[i]))
                {
                    deviceTopo[i] = 0;
                }
                i++;
            }

            return deviceTopo;
        }
        /// <summary>
        /// Get the drive topo
        /// </summary>

        private ushort[] GetDriveTopo()
        {
            // The address table has one slot per path, so for ATV31 only the first five addresses
            // are set and read.
            ushort[] tempDriveTopo = new ushort[topologyPaths.Count];
            ushort topoValue = 0;
            ushort[] topoAdress = new ushort[topologyPaths.Count];
            topoAdress[(byte)TopologyEnum.SFE1] = 3311;
            topoAdress[(byte)TopologyEnum.SFE2] = 3312;
            topoAdress[(byte)TopologyEnum.NCV] = 3011;
            topoAdress[(byte)TopologyEnum.VCAL] = 3012;
            topoAdress[(byte)TopologyEnum.SPN] = 3301;

            //Read the topo on the drive for ATV312
            if (m_Drive == DRIVE_ATV312)
            {
                
                topoAdress[(byte)TopologyEnum.O1CT] = 3601;
                topoAdress[(byte)TopologyEnum.GPRX] = 64031;
                
            }

            // Any failed read makes the whole result null.
            for (byte i = 0; i < topoAdress.Length; i++)
            {
                
                if (ReadCompatParameter(topoAdress[i], ref topoValue))
                {
                    tempDriveTopo[i] = topoValue;
                }
                else
                {
                    tempDriveTopo = null;
                    break;
                }
            }

            return tempDriveTopo;
        }

        /// <summary>
        /// Read and convert the HEXA value of compat parameter to decimal value
        /// </summary>
        /// <param name="parameterAdress">Compat parameter to read</param>
        /// <param name="value">Out value</param>
        /// <returns>True if the conversion was successfull, false otherwise</returns>
        private bool ReadCompatParameter(ushort parameterAdress, ref ushort value)
        {
            // value changes only on success; for example, "0BB8" gives 3000. A non-string entry or
            // an out-of-range number is caught and returns false.
            bool success = false;
            Object[] returnRead = ReadParameter(parameterAdress);
            if (returnRead != null && returnRead.Length == 2)
            {
                try
                {
                    value = UInt16.Parse((string)returnRead[1], System.Globalization.NumberStyles.HexNumber);
                    success = true;
                }
                catch (Exception)
                {
                    success = false;
                }
            }

            return success;
        }

        private string getDriveType()
        {
            // Example: TSP "0085" has bit 0x80 set and gives DriveAtv312, while "0005" gives
            // DriveAtv31. A failed read or parse returns an empty string.
            string driveType = string.Empty;
            Object[] returnRead = ReadParameter(3401);
            if (returnRead != null && returnRead.Length == 2)
            {
                try
                {
                    ushort tsp = UInt16.Parse((string)returnRead[1], System.Globalization.NumberStyles.HexNumber);
                    
                    if (0x80 == (tsp & 0x80))
                    {
                        driveType = DRIVE_ATV312; 
                    }
                    else
                    {
                        driveType = DRIVE_ATV31;
                    } 


                }
                catch (Exception)
                {
                    driveType = string.Empty;
                }
            }
            return driveType;
			            
	
        }

        /// <summary>
        /// Compare device and drive topo
        /// </summary>
        /// <param name="Tab1"></param>
        /// <param name="Tab2"></param>
        /// <returns></returns>
        private static bool TabCompare(ushort[] Tab1, ushort[] Tab2)
        {
            // Walks the whole length of Tab1 without stopping at the first difference. Tab2 must
            // be at least as long, which holds here because both arrays are sized from
            // topologyPaths.
            bool  topoEqual = true;

            for (byte i = 0; i < Tab1.Length; i++)
            {
                if (Tab1[i] != Tab2[i])
                {
                    topoEqual = false;
                }
            }
            
            return topoEqual;
        }

        /// <summary>
        /// Compare Area parameter between the project and the current connected drive.
        /// </summary>
        /// <returns>True if the areas are equal. False otherwise</returns>
        private bool CompareArea()
        {
            // Europe maps to 1 and Asia to 3; any other text leaves 0. A drive area of 0 matches
            // any project area, otherwise the codes must be equal. For example, project "Asia"
            // with drive area 1 gives false, as does an empty project area or a failed read.
            ushort areaDevice = 0;
            ushort areaDrive = 0;
            bool areaEqual = false;

            const ushort areaAddress = 3010;
            string path = @"MDL#Topology|CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Area";
            IAttribute attributeArea = systemDevice.ParametersManager.GetAttribute(String.Format(path, m_Drive));
            if (attributeArea != null && !string.IsNullOrEmpty(attributeArea.AsString()))
            {
                switch (attributeArea.AsString())
                {
                    case "Europe":
                        areaDevice = 1;
                        break;
                    case "Asia":
                        areaDevice = 3;
                        break;
                    default:
                        break;
                }

            
                if (ReadCompatParameter(areaAddress,ref areaDrive))
                {
                    if (areaDrive == 0)//the drive is standard
                    {
                        areaEqual = true;
                    }
                    else if (areaDevice == areaDrive)
                    {
                        areaEqual = true;
                    }
                }
            }
            
            return areaEqual;
        }
        #endregion
    }
    #endregion
}
