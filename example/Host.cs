// The start: plays the host. Loads models/, applies a scenario, builds the system device "ATV31"
// with its drive, registers the services, dialog boxes, bricks and functions where the code asks
// for them, and runs a service by its id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ATV31Drivev1ModbusDeviceServices;
using CommonServices;
using CommonServices.Common;
using CommonServices.DeviceConversion;
using CommonSystemServices;
using DD.FM.Architecture;
using DD.SysDev.Architecture;
using DD.SysDev.System;
using ParametersManager.Architecture;

namespace Example
{
    public class Host
    {
        public readonly Kernel Kernel = new Kernel();
        public readonly ProtocolsManager Drive = new ProtocolsManager();
        public readonly FunctionsManagerBrick Functions = new FunctionsManagerBrick();
        /// <summary>
        /// Topology, ExtraData and DriveParameters are filled from the model files. SavedProject is
        /// filled only from "saved MDL#" scenario lines, and it is read only when the arguments for
        /// a conversion are built.
        /// </summary>
        public readonly ParametersManagerBrick Topology = new ParametersManagerBrick(), ExtraData = new ParametersManagerBrick(),
            DriveParameters = new ParametersManagerBrick(), SavedProject = new ParametersManagerBrick();
        public readonly SystemDeviceBrick SystemDevice;
        public readonly DeviceBrick DriveDevice;
        public readonly Dictionary<string, Service> Services = new Dictionary<string, Service>();

        /// <summary>
        /// The host.device and saved.source scenario lines replace these defaults; a deviceId of
        /// "none" leaves DriveDevice null.
        /// </summary>
        private string deviceId = "DriveAtv31", savedSource = "ATV31";

        /// <summary>Scenario lines: "path = value" for a model, "saved path = value", "host.*" and "drive.*".</summary>
        public Host(IEnumerable<string> scenario)
        {
            // Resolved against the executable's folder rather than the working directory, so the
            // scenario path and the models folder are independent.
            string models = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "models");
            // The model files are loaded before the scenario, because a scenario "MDL#" line goes
            // to whichever of these three bricks already holds its model.
            Apply(File.ReadAllLines(Path.Combine(models, "Topology.txt")), Topology);
            Apply(File.ReadAllLines(Path.Combine(models, "ExtraData.txt")), ExtraData);
            Apply(File.ReadAllLines(Path.Combine(models, "DeviceParameters.txt")), DriveParameters);
            // The system device must exist before Apply(scenario), since the host.synchro and
            // host.topologyInitialized lines write its properties.
            SystemDevice = new SystemDeviceBrick("ATV31", Kernel) { ParametersManager = Topology, ExtraDataParametersManager = ExtraData, FunctionManager = Functions, ProtocolsManager = Drive };
            // Applied before the drive is built, so that host.device can rename the drive or
            // suppress it with "none".
            Apply(scenario, null);
            if (deviceId != "none")
            {
                // The drive shares the system device's ProtocolsManager, so connections opened by
                // services and the drive's own device services act on one simulator.
                DriveDevice = new DeviceBrick(deviceId, Kernel) { ParametersManager = DriveParameters, ParentDevice = SystemDevice, ProtocolsManager = Drive };
                Drive.AddDeviceServices(DriveDevice);
                SystemDevice.SubDevices[deviceId] = DriveDevice;
                Kernel.ElementsProvider.Register("ATV31#DEV#" + deviceId + "#DeviceModule.CD.ParameterModel", DriveParameters);
            }
            Kernel.ElementsProvider.Register("ATV31#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel", Topology);
            Kernel.ElementsProvider.Register("ATV31#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel", ExtraData);
            Kernel.ElementsProvider.Register("ATV31#FunctionModule#FunctionModule.DD.UserFunctions", Functions);
            // Closes every connection on the shared ProtocolsManager.
            Functions.Functions["Disconnect"] = Drive.CloseLink;
            // Each entry is a factory, so every display gets a new dialog.
            Functions.DialogBoxes[CheckOperationAllowedDlg.cCheckOperationAllowedDlgId] = () => new CheckOperationAllowedDlg();
            Functions.DialogBoxes["ConfirmDialogBoxADC"] = () => new ConfirmDialogBoxADC();
            Functions.DialogBoxes["InactiveSafetyWarning"] = () => new InactiveSafetyWarning();
            Functions.DialogBoxes["InactiveSafetyWarningForTCTParam"] = () => new InactiveSafetyWarningForTCTParam();
            Functions.DialogBoxes["SelectFirmWareForMultiLoader"] = () => new SelectFirmWareForMultiLoader();
            // Built last, after both devices exist. The parameters-manager service gets the drive,
            // or the system device when no drive was created.
            foreach (Service service in new Service[] {
                new ATV31CheckIsServiceAuthorized(SystemDevice), new ATV31GetDevicesModulesToLoad(SystemDevice),
                new CheckCompatibilityData(SystemDevice), new GetCompatibilityData(SystemDevice), new CheckOperationAllowed(SystemDevice),
                new ModbusCheckReference(SystemDevice), new ModbusCheckTopology(SystemDevice), new ModbusUpdateFromPhysical(SystemDevice),
                new ConversionSetTopology(SystemDevice), new ConversionSystemConvert(SystemDevice),
                new ATV31XParametersManagerServices((IDeviceBrick)DriveDevice ?? SystemDevice),
                new ParametersSynchroLauncher(SystemDevice), new StatesSynchroLauncher(SystemDevice), new UploadProduct(SystemDevice) })
            {
                // A service whose ServiceId repeats an earlier one replaces it.
                Services[service.ServiceId] = service;
            }
        }

        private void Apply(IEnumerable<string> lines, ParametersManagerBrick brick)
        {
            // Only lines that contain "=" count, and "#" marks a comment only as the very first
            // character of a line.
            foreach (string line in lines.Where(l => l.Contains("=") && !l.StartsWith("#")))
            {
                // The line is split at the first "=", so "a = b=c" gives key "a" and value "b=c".
                string key = line.Substring(0, line.IndexOf('=')).Trim(), value = line.Substring(line.IndexOf('=') + 1).Trim();
                // With a brick, every line loads into that brick; otherwise the key prefix picks
                // the target. "saved MDL#Topology|CFG#X" loses its six-character "saved " prefix
                // and goes to SavedProject. For "MDL#Environment|..." the text up to the first "|"
                // (here Environment) is the model id, and a key with no "|" or with a model that
                // no brick holds throws. "drive.register.3000 = 0x0040" stores 64 at address 3000:
                // the address is decimal, and the value is read as hex only when it starts with
                // "0x".
                if (brick != null) brick.Load(key, value);
                else if (key.StartsWith("saved MDL#")) SavedProject.Load(key.Substring(6), value);
                else if (key.StartsWith("MDL#")) new[] { Topology, ExtraData, DriveParameters }.First(b => b.Models.ContainsKey(key.Substring(4, key.IndexOf('|') - 4))).Load(key, value);
                else if (key.StartsWith("drive.register.")) Drive.Registers[ushort.Parse(key.Substring(15))] = Convert.ToUInt16(value, value.StartsWith("0x") ? 16 : 10);
                else
                {
                    // Every other key must match one of these cases, so a misspelt key throws at
                    // startup.
                    switch (key)
                    {
                        case "host.device": deviceId = value; break;
                        case "host.synchro": SystemDevice.IsInSynchroMode = bool.Parse(value); break;
                        case "host.topologyInitialized": SystemDevice.IsTopologyInitialized = bool.Parse(value); break;
                        case "saved.source": savedSource = value; break;
                        // Any value other than "CANopen" selects Modbus.
                        case "drive.protocol": Drive.ProtocolId = value == "CANopen" ? ProtocolsManager.CANOPEN_ID : ProtocolsManager.MODBUS_ID; break;
                        case "drive.address": Drive.SlaveAddress = byte.Parse(value); break;
                        case "drive.online": Drive.Online = bool.Parse(value); break;
                        case "drive.timeout": Drive.InTimeout = bool.Parse(value); break;
                        // Comma-separated and trimmed; ModbusLink accepts the identification read
                        // only when this holds exactly three entries.
                        case "drive.identification": Drive.Identification = value.Split(',').Select(s => s.Trim()).ToArray(); break;
                        default: throw new ArgumentException("unknown scenario line: " + line);
                    }
                }
            }
        }

        /// <summary>Runs a service (a loop for a few wait times, then stopped), or "dialog ID [ARGS]".</summary>
        public object[] Run(string serviceId, params string[] arguments)
        {
            if (serviceId == "dialog")
            {
                // Everything after the dialog id is user data, with "true" and "false" turned into
                // booleans.
                object[] userData = arguments.Skip(1).Select(a => a == "true" || a == "false" ? (object)bool.Parse(a) : a).ToArray();
                // ConfirmDialogBoxADC bypasses the functions manager: its static ShowModal gets
                // the raw strings as a single list, and its result is wrapped so that both
                // branches return an array.
                return arguments[0] == "ConfirmDialogBoxADC"
                    ? new object[] { ConfirmDialogBoxADC.ShowModal(Kernel, new object[] { arguments.Skip(1).ToList() }) }
                    : Functions.DisplayComplexDialogBox(arguments[0], userData);
            }
            // An unknown id throws KeyNotFoundException.
            Service service = Services[serviceId];
            // Conversion services ignore the command-line arguments and receive the saved project
            // instead.
            object[] args = serviceId.StartsWith("DeviceConversion.") ? SavedProjectArguments() : arguments;
            if (service is SynchronousService) return ((SynchronousService)service).Execute(args);
            if (service is AsynchronousServiceSingle) return ((AsynchronousServiceSingle)service).Run(args);
            // A service that is neither of the two kinds above must be a loop; any other type
            // fails this cast.
            AsynchronousServiceLoop loop = (AsynchronousServiceLoop)service;
            loop.Start(args);
            // The host waits 2500 ms before stopping the loop, and the value Stop returns is the
            // result.
            Thread.Sleep(2500);
            return loop.Stop();
        }

        /// <summary>{ source model id, System.Version, System.Guid, the saved models: Topology first }.</summary>
        private object[] SavedProjectArguments()
        {
            // Kept in the order Topology, DeviceParameters, Environment; a model that SavedProject
            // does not hold is left out.
            List<DeviceSavedPMStructure> structures = new[] { "Topology", "DeviceParameters", "Environment" }.Where(SavedProject.Models.ContainsKey)
                .Select(id => new DeviceSavedPMStructure { ModelId = id, Model = SavedProject.Models[id] }).ToList();
            return new object[] { savedSource, new Version(1, 0), Guid.Empty, structures };
        }

        public static string Format(object value)
        {
            object[] values = value as object[];
            // Arrays print recursively in braces and other values print through Convert.ToString,
            // so { true, { 1, 2 } } prints as {True, {1, 2}}.
            return values == null ? Convert.ToString(value) : "{" + string.Join(", ", values.Select(Format)) + "}";
        }
    }
}
