/*
 * Carries saved ATV31 parameter values into the DeviceParameters model of the first sub-device
 * during a device conversion. DoExecute takes the same argument layout as the topology step and
 * picks the ATV31 DeviceParameters and Environment models out of the saved structures. It then
 * copies Value and OperateVisible attributes parameter by parameter between configurations with
 * matching ids. When the saved OperateVisited value is TRUE, it also sets that flag on the parent
 * device and fills the OperateMonitoringParameters group. Other sources are ignored, and the
 * result is always { true }.
 */
namespace CommonServices.DeviceConversion
{
    using DD.SysDev.Architecture;

    using ArchitectureLayer.Services;
    using ArchitectureLayer.Architecture;

    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Parameters;
    using ParametersManager.Tools;
    using ParametersManager.Valorizations.Model;

    using DD.SysDev.System;

    using System;

    using System.Collections.Generic;

    public class ConversionSystemConvert : SynchronousService
    {
        private readonly IDeviceBrick systemDevice;
        /// <summary>
        /// Attribute path in the parent device's extra-data parameters that records OperateVisited.
        /// </summary>
        private const string OPERATE_VISITED_ATT = "MDL#Environment|CFG#Operate|PRM#OperateVisited|ATB#value";

        public ConversionSystemConvert(IArchitectureElement serviceOwner)
            : base("DeviceConversion.SystemConvert", (IServiceOwner)serviceOwner)
        {
            this.systemDevice = (IDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            string sourceToDeviceModelId = (string)arguments[0];
            System.Version systemVersion = (System.Version)arguments[1];
            System.Guid systemDDID = (System.Guid)arguments[2]; 

            IList<DeviceSavedPMStructure> structures = (IList<DeviceSavedPMStructure>)arguments[3];

            if (sourceToDeviceModelId == "ATV31")
            {
                IModel atv31 = null;
                IModel uiResidual = null;
                IDeviceBrick device = null;
                bool operateVisit = false;

                ModelCopier ModelCopierTool = new ModelCopier();
                ParametersManagerElementCopier parametersManagerElementCopier = new ParametersManagerElementCopier();
                // This copier moves only the Value attribute, keeping the same attribute name on
                // the target.
                parametersManagerElementCopier.AddAttributeToCopy("Value", "Value");


                // A separate copier for OperateVisible, so that attribute can still be copied for
                // parameters excluded from the value copy.
                ParametersManagerElementCopier operateVisibleElementCopier = new ParametersManagerElementCopier();
                operateVisibleElementCopier.AddAttributeToCopy("OperateVisible", "OperateVisible");


                // Takes the first sub-device the enumeration yields and stops; the target model is
                // that device's DeviceParameters.
                foreach (IDeviceBrick devBrck in systemDevice.SubDevices.Values)
                {
                    device = devBrck;
                    break;
                }
                IModel atv312 = device.ParametersManager.GetModel("DeviceParameters");

                // If several structures share a model id, the last one wins.
                foreach (DeviceSavedPMStructure deviceSvdPMStr in structures)
                {
                    if (deviceSvdPMStr.ModelId == "DeviceParameters")
                    {
                        atv31 = deviceSvdPMStr.Model;
                    }
                    else if (deviceSvdPMStr.ModelId == "Environment")
                    {
                        uiResidual = deviceSvdPMStr.Model;
                    }
                }
                if ((uiResidual != null) && (uiResidual.GetConfiguration("Operate") != null))
                {
                    IParameter operateVisitedPrm = uiResidual.GetConfiguration("Operate").GetParameter("OperateVisited");
                    // The value is upper-cased before comparing, so true, True and TRUE all count;
                    // a missing Operate configuration or parameter leaves the flag false.
                    if ((operateVisitedPrm != null) && (operateVisitedPrm.GetAttribute("value").AsString().ToUpper() == "TRUE"))
                    {
                        operateVisit = true;
                    }
                }
                // Nothing is copied unless both the source and target models were found.
                if ((atv31 != null) && (atv312 != null))
                {
                    foreach (IConfiguration configurationFromAtv31 in atv31.GetConfigurations())
                    {
                        // Configurations are matched by id; ATV31 configurations absent from the
                        // target are skipped whole.
                        IConfiguration configurationFromDevice = atv312.GetConfiguration(configurationFromAtv31.Id);
                        if (configurationFromDevice != null)
                        {
                            foreach (IParameter parameterFromAtv31 in configurationFromAtv31.GetParameters())
                            {
                                // Values of AIPC, ZON, TSP and SDS8 are never copied, but their
                                // OperateVisible attribute can still be copied by the next check.
                                if (parameterFromAtv31.Id != "AIPC" && parameterFromAtv31.Id != "ZON" && parameterFromAtv31.Id != "TSP" && parameterFromAtv31.Id != "SDS8")
                                {
                                    parametersManagerElementCopier.CopyParameter(parameterFromAtv31, configurationFromDevice.GetParameter(parameterFromAtv31.Id));
                                }
                                if ((parameterFromAtv31.GetAttribute("OperateVisible") != null) && (configurationFromDevice.GetParameter(parameterFromAtv31.Id) != null))
                                {
                                    operateVisibleElementCopier.CopyParameter(parameterFromAtv31, configurationFromDevice.GetParameter(parameterFromAtv31.Id));
                                }
                            }

                        }
                    }
                    if (operateVisit)
                    {
                        // Set on the parent device, not on the sub-device whose model is being
                        // filled.
                        device.ParentDevice.ExtraDataParametersManager.GetAttribute(OPERATE_VISITED_ATT).ChangeFrom(this, true);

                        // Copy the monitoring parameters; those missing from the target group are added from the RAM configuration.
                        IGroup atv31Group = atv31.GetGroup("OperateMonitoringParameters");
                        IGroup atv312Group = atv312.GetGroup("OperateMonitoringParameters");
                        if ((atv31Group != null) && (atv312Group != null))
                        {
                            foreach (IParameter parameter in atv31Group.GetParameters())
                            {
                                // Matching monitoring parameters receive the ATV31 value. Missing
                                // ones are added to the target group from its RAM configuration
                                // without the ATV31 value, and parameters absent from RAM are
                                // skipped.
                                IParameter atv312Parameter = atv312Group.GetParameter(parameter.Id);
                                if (atv312Parameter != null)
                                {
                                    parametersManagerElementCopier.CopyParameter(parameter, atv312Parameter);
                                }
                                else
                                {
                                    IParameter ramParameter = atv312.GetConfiguration("RAM").GetParameter(parameter.Id);
                                    if (ramParameter != null)
                                    {
                                        atv312Group.AddParameter(ramParameter, ramParameter.Id);
                                    }
                                }
                            }
                        }

                    }

                }
            }

            // Returns true whether or not anything was copied, including for non-ATV31 sources.
            return new object[] { (true) };
        }
    }
}
