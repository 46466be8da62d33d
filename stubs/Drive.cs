// Stand-in for the drive: a simulated ATV31/ATV312 behind the host's protocols manager, with its
// holding registers, its identification and the drive brick's own device services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DD.SysDev.Architecture
{
    public class ProtocolsManager
    {
        public const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        public const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

        public string ProtocolId = MODBUS_ID;
        public byte SlaveAddress = 1;
        public bool Online = true;
        public bool InTimeout;
        /// <summary>Holding registers: address to 16-bit word.</summary>
        public readonly Dictionary<ushort, ushort> Registers = new Dictionary<ushort, ushort>();
        /// <summary>Words written by WRITE_FUNCTION, by "function/index".</summary>
        public readonly Dictionary<string, ushort> FunctionWords = new Dictionary<string, ushort>();
        /// <summary>{ vendor, product reference, version digits }.</summary>
        public string[] Identification;

        private readonly HashSet<string> connections = new HashSet<string>();
        private int connectionCount;
        private ushort lockOwner;

        public string GetWorkingPhysicalProtocol() { return ProtocolId; }

        public string GetActiveProtocol() { return ProtocolId; }

        public bool IsInTimeout() { return InTimeout; }

        public object[] GetUserConnectionInfoAsObjects() { return new object[] { SlaveAddress }; }

        /// <summary>{ connection id } when the drive at that address answers, else null.</summary>
        public object[] Connect(object[] arguments)
        {
            if (!Online || Convert.ToByte(arguments[0]) != SlaveAddress) return null;
            string connectionId = "connection-" + ++connectionCount;
            connections.Add(connectionId);
            return new object[] { connectionId };
        }

        public void Disconnect(object[] arguments) { connections.Remove((string)arguments[0]); }

        /// <summary>Closes every connection: the host's link to the drive is down.</summary>
        public void CloseLink()
        {
            connections.Clear();
            Console.WriteLine("drive: link closed");
        }

        public object[] ExecuteCommunicationService(string serviceName, object[] arguments)
        {
            if (!Online || !connections.Contains(arguments[0] as string)) return null;
            ushort address, word;
            switch (serviceName)
            {
                case "READ_PARAMETER":
                    return Registers.TryGetValue(Convert.ToUInt16(arguments[1]), out word) ? new object[] { true, word.ToString("X4") } : new object[] { false };
                case "READ_DEVICE_IDENTIFICATION":
                    return Identification == null ? new object[] { false } : new object[] { true }.Concat(Identification).ToArray();
                case "LOCK_DEVICE":
                    lockOwner = (bool)arguments[6] ? (ushort)(lockOwner + 1) : (ushort)0;
                    return new object[] { true, lockOwner };
                case "WRITE_FUNCTION":
                    if (lockOwner == 0 || Convert.ToUInt16(arguments[1]) != lockOwner) return new object[] { false };
                    word = ((ushort[])arguments[5])[0];
                    FunctionWords[arguments[2] + "/" + arguments[3]] = word;
                    Console.WriteLine("drive: function " + arguments[2] + "/" + arguments[3] + " = 0x" + word.ToString("X4"));
                    return new object[] { true };
                case "CAN_SDO_UPLOAD":
                    address = SdoAddress(arguments);
                    return Registers.TryGetValue(address, out word) ? new object[] { true, arguments[3], Swap(word.ToString("X4")) } : new object[] { false };
                case "CAN_SDO_DOWNLOAD":
                    address = SdoAddress(arguments);
                    Registers[address] = Convert.ToUInt16(Swap((string)arguments[5]), 16);
                    Console.WriteLine("drive: register " + address + " = 0x" + Registers[address].ToString("X4"));
                    return new object[] { true };
            }
            return null;
        }

        /// <summary>The drive brick's own services, each answering from whether the drive is online.</summary>
        public void AddDeviceServices(DeviceBrick drive)
        {
            foreach (string serviceId in new[] { "ParametersSynchro", "StatesSynchro" })
                drive.DeviceServices[serviceId] = arguments => Answer(serviceId, new object[] { true, !Online });
            drive.DeviceServices["LifeCommunication"] = arguments => Answer("LifeCommunication", new object[] { !Online });
            drive.DeviceServices["UploadDevice"] = arguments => Answer("UploadDevice", new object[] { Online });
        }

        private static object[] Answer(string serviceId, object[] result)
        {
            Console.WriteLine("drive: " + serviceId + " -> " + string.Join(", ", result));
            return result;
        }

        /// <summary>Index 0x2000 + (address - 3000) / 100, subindex address % 100 + 1.</summary>
        private static ushort SdoAddress(object[] arguments)
        {
            return (ushort)((Convert.ToUInt16(arguments[1]) - 0x2000) * 100 + 3000 + Convert.ToUInt16(arguments[2]) - 1);
        }

        /// <summary>Reverses the byte pairs of a hex word: "0040" and "4000".</summary>
        private static string Swap(string hex) { return hex.Substring(2, 2) + hex.Substring(0, 2); }
    }
}
