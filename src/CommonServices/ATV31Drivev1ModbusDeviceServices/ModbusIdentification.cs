/*
 * Supplies the Modbus communication for three identification services. Each service keeps its own
 * ModbusLink and forwards to it the connect, read, identify and disconnect steps that its base
 * class calls. The link talks to the system device's ProtocolsManager and keeps the connection id
 * returned by Connect, which every read and the disconnect reuse; Connect therefore has to run
 * first, and Disconnect clears the id again.
 */
using System;

using CommonServices.CommonIdentification;

using DD.SysDev.Architecture;

namespace ATV31Drivev1ModbusDeviceServices
{
    /// <summary>
    /// The Modbus link of the identification services: connects to the drive at the system
    /// device's address, reads one register as { status, hexText } and reads the identification
    /// { vendor, product reference, version digits }.
    /// </summary>
    public class ModbusLink
    {
        /// <summary>
        /// Passed unchanged as the last argument of every protocol call.
        /// </summary>
        private const int TIME_OUT = 30000;

        private readonly IDeviceBrick systemDevice;
        /// <summary>
        /// Empty before Connect, after a failed Connect and after Disconnect; calls made meanwhile
        /// send the empty id as it is.
        /// </summary>
        private string connectionId = String.Empty;

        public ModbusLink(IDeviceBrick systemDevice)
        {
            this.systemDevice = systemDevice;
        }

        /// <summary>Returns the connection id, or an empty string when the drive does not answer.</summary>
        public string Connect()
        {
            object[] info = systemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
            // Casting info[0] with (byte) unboxes it, so it must be a boxed byte or an
            // InvalidCastException is thrown.
            object[] res = systemDevice.ProtocolsManager.Connect(new object[] { (byte)info[0], TIME_OUT });
            // Any answer other than a string in its first element leaves the id empty, which
            // callers take as "no drive".
            connectionId = (res != null && res.Length > 0 && res[0] is String) ? (String)res[0] : String.Empty;
            return connectionId;
        }

        public void Disconnect()
        {
            systemDevice.ProtocolsManager.Disconnect(new object[] { connectionId, TIME_OUT });
            connectionId = String.Empty;
        }

        public object[] ReadParameter(ushort address)
        {
            // Reads one register at the address and returns the protocol's answer unparsed, or
            // null.
            return systemDevice.ProtocolsManager.ExecuteCommunicationService("READ_PARAMETER", new object[] { connectionId, address, 1, TIME_OUT });
        }

        public string[] ZallanexIdentification()
        {
            object[] res = systemDevice.ProtocolsManager.ExecuteCommunicationService("READ_DEVICE_IDENTIFICATION", new object[] { connectionId, TIME_OUT });
            // Accepted only with exactly four elements and a true Boolean first. The next three
            // elements are then cast to string, so a non-string value among them throws.
            if (res == null || res.Length != 4 || !(res[0] is Boolean) || !(Boolean)res[0])
            {
                return null;
            }
            return new string[] { (string)res[1], (string)res[2], (string)res[3] };
        }
    }

    public class ModbusCheckReference : CommonCheckReference
    {
        private readonly ModbusLink link;

        public ModbusCheckReference(IDeviceBrick serviceOwner)
            : base("CheckReference", serviceOwner)
        {
            link = new ModbusLink(serviceOwner);
        }

        /// <summary>
        /// Each override forwards to the link, so all four steps share one connection id.
        /// </summary>
        protected override string[] ZallanexIdentification() { return link.ZallanexIdentification(); }
        protected override Object[] ReadParameter(ushort address) { return link.ReadParameter(address); }
        protected override string Connect() { return link.Connect(); }
        protected override void Disconnect() { link.Disconnect(); }
    }

    public class ModbusCheckTopology : CommonCheckTopology
    {
        private readonly ModbusLink link;

        public ModbusCheckTopology(IDeviceBrick serviceOwner)
            : base("CheckPhysicalTopology", serviceOwner)
        {
            link = new ModbusLink(serviceOwner);
        }

        /// <summary>
        /// Only the connect, read and disconnect steps are supplied here; there is no
        /// identification override.
        /// </summary>
        protected override Object[] ReadParameter(ushort address) { return link.ReadParameter(address); }
        protected override string Connect() { return link.Connect(); }
        protected override void Disconnect() { link.Disconnect(); }
    }

    public class ModbusUpdateFromPhysical : CommonUpdateFromPhysical
    {
        private readonly ModbusLink link;

        public ModbusUpdateFromPhysical(IDeviceBrick serviceOwner)
            : base("UpdateFromPhysical", serviceOwner)
        {
            link = new ModbusLink(serviceOwner);
        }

        protected override string[] ZallanexIdentification() { return link.ZallanexIdentification(); }
        protected override Object[] ReadParameter(ushort address) { return link.ReadParameter(address); }
        protected override string Connect() { return link.Connect(); }
        protected override void Disconnect() { link.Disconnect(); }
    }
}
