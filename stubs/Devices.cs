// Stand-in for the host framework's device bricks (DD.SysDev): the system device and its drive
// sub-device, their services, and the system-device service bases the project derives from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.FM.Architecture;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using PMAttribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace DD.SysDev.Architecture
{
    public interface IDeviceBrick : IServiceOwner, IArchitectureElement
    {
        string DeviceId { get; }
        IDeviceBrick ParentDevice { get; }
        Dictionary<string, IDeviceBrick> SubDevices { get; }
        IParametersManagerPort ParametersManager { get; }
        IParametersManagerPort ExtraDataParametersManager { get; }
        ProtocolsManager ProtocolsManager { get; }
        bool SynchronousServiceExists(string serviceId);
        bool InitSynchronousDeviceService(string serviceId);
        object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments);
        void EndSynchronousDeviceService(string serviceId);
    }

    /// <summary>A device with its managers, each also under the other name the code uses.</summary>
    public class DeviceBrick : IDeviceBrick
    {
        public readonly Dictionary<string, Func<object[], object[]>> DeviceServices = new Dictionary<string, Func<object[], object[]>>();

        public DeviceBrick(string deviceId, IKernel kernel)
        {
            DeviceId = deviceId;
            Kernel = kernel;
        }

        public string DeviceId { get; }
        public IKernel Kernel { get; }
        public IDeviceBrick ParentDevice { get; set; }
        public Dictionary<string, IDeviceBrick> SubDevices { get; } = new Dictionary<string, IDeviceBrick>();
        public IParametersManagerPort ParametersManager { get; set; }
        public IParametersManagerPort parametersManager { get { return ParametersManager; } }
        public IParametersManagerPort ExtraDataParametersManager { get; set; }
        public IParametersManagerPort extraDataParametersManager { get { return ExtraDataParametersManager; } }
        public FunctionsManagerBrick FunctionManager { get; set; }
        public FunctionsManagerBrick functionManager { get { return FunctionManager; } }
        public ProtocolsManager ProtocolsManager { get; set; }
        public ProtocolsManager ProtocolManager { get { return ProtocolsManager; } }

        public bool SynchronousServiceExists(string serviceId) { return DeviceServices.ContainsKey(serviceId); }

        public bool InitSynchronousDeviceService(string serviceId) { return SynchronousServiceExists(serviceId); }

        public object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments) { return DeviceServices[serviceId](arguments); }

        public void EndSynchronousDeviceService(string serviceId) { }
    }

    public class SystemDeviceBrick : DeviceBrick
    {
        public SystemDeviceBrick(string deviceId, IKernel kernel) : base(deviceId, kernel) { }

        public bool IsInSynchroMode { get; set; }
        public bool IsTopologyInitialized { get; set; } = true;

        /// <summary>Copies every ..._Current configuration of the topology into its ..._Temp twin.</summary>
        public void PrepareForEditTopology(bool notify) { CopyTopology("_Current|", "_Temp|"); }

        /// <summary>Copies every ..._Temp configuration of the topology into its ..._Current twin.</summary>
        public void ApplyTopology(bool notify) { CopyTopology("_Temp|", "_Current|"); }

        private void CopyTopology(string from, string to)
        {
            ParametersManagerBrick topology = (ParametersManagerBrick)ParametersManager;
            foreach (PMAttribute source in Attributes(topology.Models["Topology"]))
            {
                PMAttribute target = topology.GetElement(source.Path.Replace(from, to)) as PMAttribute;
                if (source.Kind == "ATB" && source.Path.Contains(from) && target != null) target.Value = source.Value;
            }
        }

        private static IEnumerable<Element> Attributes(Element element)
        {
            return element.Children.SelectMany(c => new[] { c }.Concat(Attributes(c))).Where(e => e is PMAttribute);
        }
    }
}

namespace DD.SysDev.System
{
    public enum CompatibilityTestResult { SUCCESS }

    public enum ServiceResult { IsAuthorized, IsntAuthorized }

    public delegate ServiceResult AddCustomizedServiceAutorization(string serviceId, object[] serviceArgs);

    /// <summary>A saved model of a project, as the host hands it to a conversion.</summary>
    public class DeviceSavedPMStructure
    {
        public string ModelId;
        public IModel Model;
    }

    /// <summary>Executed with a command service id: runs the check registered for it.</summary>
    public abstract class CheckIsServiceAuthorized : SynchronousService
    {
        private const string STATES = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#{0}|ATB#value";
        private readonly Dictionary<string, AddCustomizedServiceAutorization> checks = new Dictionary<string, AddCustomizedServiceAutorization>();
        protected readonly SystemDeviceBrick systemDevice;

        protected CheckIsServiceAuthorized(IArchitectureElement serviceOwner) : base("CheckIsServiceAuthorized", (IServiceOwner)serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        protected IAttribute motorRunning { get { return State("MotorRunning"); } }
        protected IAttribute currentInjection { get { return State("CurrentInjection"); } }
        protected IAttribute autotuneRunning { get { return State("AutotuneRunning"); } }
        protected IAttribute forcedLocal { get { return State("ForcedLocal"); } }
        protected IAttribute inFault { get { return State("InFault"); } }
        protected IAttribute isControlPanelActive { get { return State("IsControlPanelActive"); } }
        protected IAttribute notReadyForGatingRequest_FastStop { get { return State("NotReadyForGatingRequest_FastStop"); } }

        private IAttribute State(string name) { return systemDevice.ExtraDataParametersManager.GetAttribute(string.Format(STATES, name)); }

        protected void AddCustomizedServiceAutorization(string serviceId, AddCustomizedServiceAutorization check) { checks[serviceId] = check; }

        protected override object[] DoExecute(params object[] arguments)
        {
            string serviceId = (string)arguments[0];
            return new object[] { checks.ContainsKey(serviceId) ? checks[serviceId](serviceId, arguments.Skip(1).ToArray()) : ServiceResult.IsAuthorized };
        }
    }

    public class TopologyParameter
    {
        public readonly string Path;
        public readonly List<string> Values;

        public TopologyParameter(string path, List<string> values)
        {
            Path = path;
            Values = values;
        }
    }

    public class TopologyConfiguration
    {
        public readonly List<TopologyParameter> Parameters;

        public TopologyConfiguration(IEnumerable parameters) { Parameters = parameters.Cast<TopologyParameter>().ToList(); }
    }

    public class TopologyModule
    {
        public readonly string Name, Path;
        public readonly TopologyConfiguration Configuration;

        public TopologyModule(string name, string path, TopologyConfiguration configuration)
        {
            Name = name;
            Path = path;
            Configuration = configuration;
        }
    }

    /// <summary>
    /// Writes, for each DeviceModuleToLoad path, the first registered module whose every topology
    /// parameter holds, or "{}".
    /// </summary>
    public abstract class GetDevicesModulesToLoad : SynchronousService
    {
        protected readonly IDeviceBrick systemDevice;
        protected List<TopologyModule> topologyModulesList;

        protected GetDevicesModulesToLoad(IDeviceBrick serviceOwner) : base("GetDevicesModulesToLoad", serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        protected abstract void RegisterTopologyData();

        public virtual bool BeforeExecute() { return true; }

        protected override object[] DoExecute(params object[] arguments)
        {
            topologyModulesList = new List<TopologyModule>();
            RegisterTopologyData();
            IParametersManagerPort topology = systemDevice.ParametersManager;
            foreach (string path in topologyModulesList.Select(m => m.Path).Distinct().ToList())
            {
                TopologyModule module = topologyModulesList.FirstOrDefault(m => m.Path == path && m.Configuration.Parameters.All(
                    p => topology.GetAttribute(p.Path) != null && p.Values.Contains(topology.GetAttribute(p.Path).AsString())));
                topology.GetAttribute(path).ChangeFrom(this, module == null ? "{}" : module.Name);
            }
            return new object[] { true };
        }
    }
}
