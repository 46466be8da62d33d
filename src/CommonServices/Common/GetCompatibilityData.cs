/*
 * Builds one hexadecimal string that describes a system device and its first sub-device for
 * compatibility checks. The string is seven pairs of a fixed 4-character tag and a 4-character
 * value. DoExecute first prepares one shared UInt16 conversion attribute, picks the sub-device and
 * its parameters manager, and chooses the ATV312 or ATV31 topology path. Each getter then reads a
 * raw value from the topology model or from the device parameters, converts it through that shared
 * attribute, and pads or trims the hex text to four characters.
 */
using System;
using ArchitectureLayer.Services;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;


namespace CommonServices.Common
{
    /// <summary>
    /// Expects its owner to be a SystemDeviceBrick, because the constructor casts it to one; the
    /// result is a single string inside the returned array.
    /// </summary>
    public class GetCompatibilityData : SynchronousService
    {
        private const string SERVICE_ID = "GetCompatibilityData";

        /// <summary>
        /// Both fields come from the owner, so they are fixed for the life of the service.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;
        private readonly IParametersManagerPort topologyPM;
        /// <summary>
        /// Reset and filled again on every call, so a value from an earlier call never leaks into a
        /// later one.
        /// </summary>
        private IParametersManagerPort devicePM;
        /// <summary>
        /// Built lazily on the first call and then reused by every getter; each conversion
        /// overwrites its value, so it only holds the latest reading.
        /// </summary>
        private UInt16Attribute uInt16AttributeForConversion;

        // DataId constants
        private const string DRIVE_ATV312 = "312";

        /// <summary>
        /// Value attributes of device RAM parameters, read through devicePM rather than the
        /// topology model.
        /// </summary>
        private const string PATH_SPN = "MDL#DeviceParameters|CFG#RAM|PRM#SPN|ATB#Value";
        private const string PATH_TSP = "MDL#DeviceParameters|CFG#RAM|PRM#TSP|ATB#Value";
        private const string PATH_ARE = "MDL#DeviceParameters|CFG#RAM|PRM#ARE|ATB#Value";
        private const string PATH_GPRX = "MDL#DeviceParameters|CFG#RAM|PRM#GPRX|ATB#Value";
        private const string PATH_O1CT = "MDL#DeviceParameters|CFG#RAM|PRM#O1CT|ATB#Value";
        private const string PATH_VGP = "MDL#DeviceParameters|CFG#RAM|PRM#VGP|ATB#Value";
        private const string PATH_VFD = "MDL#DeviceParameters|CFG#RAM|PRM#VFD|ATB#Value";

        // Constructor
        public GetCompatibilityData(ArchitectureLayer.Services.IServiceOwner serviceOwner) 
            : base(SERVICE_ID, serviceOwner)
        {
            // store device pm
            systemDevice = (SystemDeviceBrick)owner;
            topologyPM = systemDevice.ParametersManager;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Grows by a 4-character tag plus a 4-character value per section; the seven sections
            // give a 56-character string.
            string result = "";
            string subDeviceDataPath = "";
            IDeviceBrick device = null;
            
            // init values for attributes conversions to hexa
            if (uInt16AttributeForConversion == null)
            {
                // Uses the UInt16 type of the Topology model, so the conversions follow that
                // type's range as applied in UpdateRange.
                IDataType type = topologyPM.GetModelDescriptor("Topology").GetDataType("UInt16");
                UInt16Type dt = type as UInt16Type;
                if (dt != null)
                {
                    uInt16AttributeForConversion = (UInt16Attribute)dt.InstantiateAttribute("forConversionPurpose", false, "0");
                    if (uInt16AttributeForConversion != null)
                    {
                        uInt16AttributeForConversion.UpdateRange(dt.GetRange());
                    }
                }
            }
            
            // find the device attached to this system device (for path)
            device = null;
            // Only the first sub-device in enumeration order is used; when there are none, device
            // stays null.
            foreach (IDeviceBrick dev in systemDevice.SubDevices.Values)
            {
                device = dev;
                break;
            }

            // get system specificities
            bool isDriveAtv312 = false;
            devicePM = null;
           
            if (device != null)
            {
                // Kept in a field because the getters read device parameters through it. When
                // there is no device it is null and those getters give "0000".
                devicePM = device.ParametersManager;
                // For example, a DeviceId ending in "312" selects the ATV312 paths and the
                // ARE-based area value below.
                isDriveAtv312 = device.DeviceId.EndsWith(DRIVE_ATV312);
            }
            if (isDriveAtv312)
            {
                subDeviceDataPath = "MDL#Topology|CFG#System_Current|CFG#DriveAtv312_Current|PRM#DriveAtv312_Identification|ATB#DriveAtv312_";
            }
            else
            {
                subDeviceDataPath = "MDL#Topology|CFG#System_Current|CFG#DriveAtv31_Current|PRM#DriveAtv31_Identification|ATB#DriveAtv31_";
            }    
            
            // AREA value
            result += "0BC2";
            // AREA value for ATV312
            if (isDriveAtv312)
            {
                // Reached only when a device exists, so devicePM is set for GetAREValue.
                result += GetAREValue();
            }
            // AREA value for ATV31
            else
            {
                // The ATV31 area comes from a topology text value, mapped to a number in
                // GetZoneValue.
                result += GetZoneValue(subDeviceDataPath + "Area");
            }

            // SW version
            result += "0BC3";
            // The path suffix is appended to the chosen identification attribute prefix, giving
            // the full topology data id.
            result += GetASCIIStringFromDataId(subDeviceDataPath + "NCV");
            
            // DS version
            result += "0BC4";
            result += GetASCIIStringFromDataId(subDeviceDataPath + "VCAL");

            // VGP Version
            result += "0BEA";
            // Read from device parameters; gives "0000" when there is no device or the conversion
            // fails.
            result += GetASCIIStringFromVGP();

            // VFD version
            result += "0BEB";
            result += GetASCIIStringFromVFD();
            
            // power rating
            result += "0CE5";
            result += GetSPNValue();
            
            // Step model
            result += "0D49";
            result += GetTSPValue();

            return new object[] { result };
        }

        /// <summary>
        /// Pads with "0000" and keeps the last four characters: hex "1A" becomes "00001A" and then
        /// "001A". A failed conversion leaves "0000".
        /// </summary>
        private string GetASCIIStringFromVGP()
        {
            string result = "0000";
            string rawValue = devicePM == null ? null : devicePM.GetAttribute(PATH_VGP).AsString();
            if (uInt16AttributeForConversion.ChangeFrom(null, rawValue))
            {
                result += uInt16AttributeForConversion.AsHexString();
            }
            result = result.Substring(result.Length - 4);
            return result;
        }

        private string GetASCIIStringFromVFD()
        {
            string result = "0000";
            string rawValue = devicePM == null ? null : devicePM.GetAttribute(PATH_VFD).AsString();
            if (uInt16AttributeForConversion.ChangeFrom(null, rawValue))
            {
                result += uInt16AttributeForConversion.AsHexString();
            }
            result = result.Substring(result.Length - 4);
            return result;
        }

        /// <summary>
        /// Unlike the device getters, this reads from the topology model, so it works without a
        /// sub-device.
        /// </summary>
        private string GetASCIIStringFromDataId(string dataId)
        {
            string result = "0000";

            
            string rawValue = topologyPM.GetAttribute(dataId).AsString();
            if (uInt16AttributeForConversion.ChangeFrom(null, rawValue))
            {
                result += uInt16AttributeForConversion.AsHexString();
            }
            result = result.Substring(result.Length - 4);

            return result;
        }

        /// <summary>
        /// The switch is case-sensitive: "Europe" and "EU" map to 1, "Asia" and "ASIA" to 3, "NO"
        /// to 0. Any other text leaves ok false, giving "0000".
        /// </summary>
        private string GetZoneValue(string zonePath)
        {
            bool ok = false;
            string result = "0000";

            switch (topologyPM.GetAttribute(zonePath).AsString())
            {
                case "NO": ok = uInt16AttributeForConversion.ChangeFrom(this, 0); break;
                case "Europe": ok = uInt16AttributeForConversion.ChangeFrom(this, 1); break;
                case "EU": ok = uInt16AttributeForConversion.ChangeFrom(this, 1); break;
                case "Asia": ok = uInt16AttributeForConversion.ChangeFrom(this, 3); break;
                case "ASIA": ok = uInt16AttributeForConversion.ChangeFrom(this, 3); break;
            }

            if (ok)
            {
                result += uInt16AttributeForConversion.AsHexString();
            }
            result = result.Substring(result.Length - 4);

            return result;
        }
        
        /// <summary>
        /// Same pad-and-trim scheme as the VGP getter, applied to the SPN parameter.
        /// </summary>
        private string GetSPNValue()
        {
            string result = "0000";
            string rawValue = devicePM == null ? null : devicePM.GetAttribute(PATH_SPN).AsString();
            if (uInt16AttributeForConversion.ChangeFrom(null, rawValue))
            {
                result += uInt16AttributeForConversion.AsHexString();
            }
            result = result.Substring(result.Length - 4);
            return result;
        }

        /// <summary>
        /// Same pad-and-trim scheme, applied to the TSP parameter.
        /// </summary>
        private string GetTSPValue()
        {
            string result = "0000";
            string rawValue = devicePM == null ? null : devicePM.GetAttribute(PATH_TSP).AsString();
            if (uInt16AttributeForConversion.ChangeFrom(null, rawValue))
            {
                result += uInt16AttributeForConversion.AsHexString();
            }
            result = result.Substring(result.Length - 4);

            return result;
        }

        /// <summary>
        /// Requires a non-null devicePM, which DoExecute guarantees by calling this only for an
        /// ATV312 device.
        /// </summary>
        private string GetAREValue()
        {
            bool ok = false;
            string result = "0000";

            IAttribute o1ct = devicePM.GetAttribute(PATH_O1CT);
            IAttribute gprx = devicePM.GetAttribute(PATH_GPRX);

            // Check if GPRX and O1CT exists
            if (gprx != null && o1ct != null)
            {
                // GPRX and O1CT tests
                if (System.Convert.ToInt32(o1ct.AsObject()) == 0 && System.Convert.ToInt32(gprx.AsObject()) == 2)
                {
                    // Each (O1CT, GPRX) pair checked here is distinct, so at most one branch runs:
                    // (0,2) gives 2, (0,0) gives 0, (15,4) and (18,4) give 4.
                    ok = uInt16AttributeForConversion.ChangeFrom(this, 2);
                }
                if (System.Convert.ToInt32(o1ct.AsObject()) == 0 && System.Convert.ToInt32(gprx.AsObject()) == 0)
                {
                    ok = uInt16AttributeForConversion.ChangeFrom(this, 0);
                }
                if (System.Convert.ToInt32(o1ct.AsObject()) == 15 && System.Convert.ToInt32(gprx.AsObject()) == 4)
                {
                    ok = uInt16AttributeForConversion.ChangeFrom(this, 4);
                }
                if (System.Convert.ToInt32(o1ct.AsObject()) == 18 && System.Convert.ToInt32(gprx.AsObject()) == 4)
                {
                    ok = uInt16AttributeForConversion.ChangeFrom(this, 4);
                }

                // A pair outside the four known ones leaves ok false, so the result stays "0000".
                if (ok)
                {
                    result += uInt16AttributeForConversion.AsHexString();
                }
                result = result.Substring(result.Length - 4);
            }

            // Missing GPRX or O1CT also returns "0000", keeping the section 4 characters long.
            return result;
        }

    }
}
