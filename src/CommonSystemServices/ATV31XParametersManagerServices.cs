/*
 * Adapts the generic parameter manager service so that values pass through a drive-specific Ps2
 * parameter port, which converts between real and displayed values. The Ps2PMPort property finds
 * that port lazily: it reads a device-module attribute from the topology brick, picks one of two
 * drive ids from it, and resolves the drive's parameter brick under the kernel's domain. Each
 * override calls the base implementation first and replaces or refines the result only when the
 * port is available. Display-mode results also get the parameter's unit label appended, except
 * when the value is one of the enumerated displayed values. Increment and decrement convert the
 * displayed value to the real value, step it in the base service, then convert it back.
 */
using System;

using ArchitectureLayer.Services;

using ParametersManager.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Parameters;

using Ps2ParametersManager;

namespace CommonSystemServices
{
    public class ATV31XParametersManagerServices : ParametersManagerServices
    {
        const string DRIVE_ATV31 = "DriveAtv31";
        const string DRIVE_ATV312 = "DriveAtv312";

        const string TOPOLOGY_PROVIDER_PATH = "ATV31#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel";
        const string ATV31_DEVICE_MODULE_TO_LOAD = "MDL#Topology|CFG#System_Temp|CFG#DriveAtv31_Temp|ATB#DeviceModuleToLoad";

       #region Constructor 
        public ATV31XParametersManagerServices(ArchitectureLayer.Services.IServiceOwner serviceOwner)
             : base(serviceOwner)
        {
        }
        #endregion

        #region IPs2ParametersManagerPort Accessor

        /// <summary>
        /// This is the cached port. It is resolved again whenever it is null or reports Released().
        /// </summary>
        private IPs2ParametersManagerPort m_ps2PmPort = null;
        private IPs2ParametersManagerPort Ps2PMPort
        {
            get 
            {
                if (m_ps2PmPort == null || m_ps2PmPort.Released())
                {
                    // Any failure while resolving leaves the port null. Callers then keep the base
                    // results, and the next access tries again.
                    try
                    {
                        string driveId = null;

                        ParametersManager.Architecture.ParametersManagerBrick brick = this.kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(TOPOLOGY_PROVIDER_PATH);
                        Object value = brick.parameterManagerPort.GetAttribute(ATV31_DEVICE_MODULE_TO_LOAD).AsString();

                        // Any attribute text other than exactly "{}" selects DriveAtv31, and "{}"
                        // selects DriveAtv312.
                        if (value.ToString() != "{}")
                        {
                            driveId = DRIVE_ATV31;
                        }
                        else
                        {
                            driveId = DRIVE_ATV312;
                        }

                        // For example, domain "D1" with DriveAtv31 gives the path
                        // "D1#DEV#DriveAtv31#DeviceModule.CD.ParameterModel".
                        string ps2PmPath = this.kernel.DomainId + "#DEV#" + driveId + "#DeviceModule.CD.ParameterModel";
                        m_ps2PmPort = (IPs2ParametersManagerPort)(this.kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(ps2PmPath).parameterManagerPort);
                    }
                    catch
                    {
                        m_ps2PmPort = null;
                    }
                }

                return m_ps2PmPort; 
            }
        }
        #endregion

        #region Rewite of ParametersManagerService service methods

        protected override string GetDisplayModeValueOfAttribute(IAttribute relatedAttribute)
        {
            // The base display string is computed first and is the input to the port's
            // real-to-displayed conversion.
            string result = base.GetDisplayModeValueOfAttribute(relatedAttribute);

            if (this.Ps2PMPort != null)
            {
                result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                // The BEN rule and the unit suffix apply only to these five attribute ids. Other
                // attributes get the port conversion alone.
                if (relatedAttribute.Id == "Value" || relatedAttribute.Id == "DisplayedValue" || relatedAttribute.Id == "DisplayedFactoryValue" || relatedAttribute.Id == "DisplayedMinValue" || relatedAttribute.Id == "DisplayedMaxValue")
                {
                    IParameter relatedParameter = (IParameter)relatedAttribute.Parent;
                    // BEN's displayed value is divided by 10. For example, "125" becomes "12.5".
                    // Text that is non-numeric or parses to zero is left as it was.
                    if (relatedAttribute.Parent.Id == "BEN" && relatedAttribute.Id == "DisplayedValue") //Ps2 specific : Specific rule to manage J1939 frequency parameters
                    {
                        //(10 = J1939_FREQ_ANGLE_RATIO of CD Cpp), 
                        short J1939_FREQ_ANGLE_RATIO = 10;
                        double tempValue = 0;
                        if (Double.TryParse(result, out tempValue))
                        {
                            double val = 0;
                            if (tempValue != 0)
                            {
                                val = tempValue / J1939_FREQ_ANGLE_RATIO;
                                // ToString uses the current culture, so the decimal separator
                                // follows the user's locale.
                                result = val.ToString();
                            }
                        }
                    }

                    if (relatedParameter != null)
                    {
                        IAttribute unitLabelAttribute = relatedParameter.GetAttribute("UnitLabel");
                        IEnumerableAttribute valueAttribute = null;

                        IAttribute tempValueAttribute = relatedParameter.GetAttribute("Value");
                        if (tempValueAttribute is IEnumerableAttribute)
                        {
                            valueAttribute = tempValueAttribute as IEnumerableAttribute;
                        }

                        // If the value equals one of the enumerated displayed values, no unit is
                        // appended. Otherwise "12.5" with unit label "Hz" becomes "12.5 Hz".
                        if (valueAttribute != null)
                        {
                            foreach (string possibleDisplayedValue in valueAttribute.GetPossibleDisplayedValues())
                            {
                                if (result == possibleDisplayedValue)
                                {
                                    unitLabelAttribute = null;
                                    break;
                                }
                            }
                        }

                        if (unitLabelAttribute != null)
                        {
                            result += (" " + unitLabelAttribute.AsDisplayedValue());
                        }
                    }
                }
            }
            return result;
        }

        protected override string GetEditModeValueOfAttribute(IAttribute relatedAttribute)
        {
            string result = base.GetEditModeValueOfAttribute(relatedAttribute);

            if (this.Ps2PMPort != null)
            {
                // Edit mode uses the port conversion only: it adds no unit suffix and applies no
                // BEN division.
                result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
           }
            return result;
        }

        protected override string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            string oldRealValue = null;

            string result = oldEditModeValue;
            if (this.Ps2PMPort != null)
            {
                // If the port is missing or the conversion yields null, oldRealValue stays null
                // and the old edit value is returned unchanged.
                oldRealValue = this.Ps2PMPort.TransformDisplayedValueToRealValue(relatedAttribute, oldEditModeValue);
            }

            if (oldRealValue != null)
            {
                // The base service steps the real value. A null step, as at a bound, falls back to
                // the old real value.
                result = base.GetEditModeIncrementedValue(relatedAttribute, oldRealValue);
                if (result == null)
                {
                    result = oldRealValue;
                }

                if (this.Ps2PMPort != null)
                {
                    double maxValue = Double.Parse(((IParameter)relatedAttribute.Parent).GetAttribute("MaxValue").AsString(), System.Globalization.CultureInfo.InvariantCulture);
                    ushort valueFromCalcul;
                    double valueFromResult;
                    // A stepped value that parses as UInt16 and exceeds MaxValue is replaced by
                    // the old value. For example, with max 100 and old 100, a step to 101 still
                    // shows 100. Values that do not fit UInt16 are compared as doubles, and
                    // unparseable text is converted as it is.
                    if (UInt16.TryParse(result, out valueFromCalcul)) {
                        if (valueFromCalcul <= maxValue)
                        {
                            result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                        }
                        else
                        {
                            result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, oldRealValue);
                        }
                    }
                    else if (!Double.TryParse(result, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out valueFromResult) || valueFromResult <= maxValue)
                    {
                        result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                    }
                    else
                    {
                        result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, oldRealValue);
                    }
                }
            }
            return result;
        }

        protected override string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            string oldRealValue = null;

            string result = oldEditModeValue;
            if (this.Ps2PMPort != null)
            {
                oldRealValue = this.Ps2PMPort.TransformDisplayedValueToRealValue(relatedAttribute, oldEditModeValue);
            }

            if (oldRealValue != null)
            {
                // For BEN whose real value is "No", the base service is skipped. The original edit
                // text then stays in result and is passed to the real-to-displayed conversion.
                if (relatedAttribute.Parent.Id == "BEN") //Ps2 specific : Specific rule to manage J1939 frequency parameters (step = 1, but if BEN is currently "No", 0.1 step is required anyway, thus the base call would fail to manage of)
                {
                    if (oldRealValue != "No")
                    {
                        result = base.GetEditModeDecrementedValue(relatedAttribute, oldRealValue);
                    }
                }
                else
                {
                    result = base.GetEditModeDecrementedValue(relatedAttribute, oldRealValue);
                }

                // A null decrement keeps the old real value, so the value holds at its lower
                // bound.
                if (result == null)
                {
                    result = oldRealValue;
                }

                if (this.Ps2PMPort != null)
                {
                    result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, result);
                }
            }
            return result;
        }

        protected override bool IsValueInRangeOfAttribute(IAttribute relatedAttribute, string editModeValueToCheck)
        {
            // A value the port cannot convert (null) counts as out of range.
            bool isValueInRange = false;

            if (this.Ps2PMPort != null)
            {
                editModeValueToCheck = this.Ps2PMPort.TransformDisplayedValueToRealValue(relatedAttribute, editModeValueToCheck);
            }

            if (editModeValueToCheck != null)
            {
                isValueInRange = base.IsValueInRangeOfAttribute(relatedAttribute, editModeValueToCheck);
            }

            return isValueInRange;
        }

        protected override bool WriteEditModeValueToAttribute(Object sender, IAttribute relatedAttribute, string newEditModeValue)
        {
            bool changed = false;

            if (this.Ps2PMPort != null)
            {
                // A null conversion means nothing is written, and the method reports no change.
                newEditModeValue = this.Ps2PMPort.TransformDisplayedValueToRealValue(relatedAttribute, newEditModeValue);
            }

            if (newEditModeValue != null)
            {
                changed = base.WriteEditModeValueToAttribute(sender, relatedAttribute, newEditModeValue);
            }

            return changed;
        }

        protected override string GetDisplayModeValueFromRawValue(IAttribute relatedAttribute, string rawValue)
        {
            string result = base.GetDisplayModeValueFromRawValue(relatedAttribute, rawValue);

            if (this.Ps2PMPort != null)
            {
                // When the port exists, the base result is discarded and the raw value is
                // converted directly. The unit rule below then applies to every attribute id, not
                // only the five used in display mode.
                result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, rawValue);

                IParameter relatedParameter = (IParameter)relatedAttribute.Parent;
                if (relatedParameter != null)
                {
                    IAttribute unitLabelAttribute = relatedParameter.GetAttribute("UnitLabel");
                    IEnumerableAttribute valueAttribute = null;

                    IAttribute tempValueAttribute = relatedParameter.GetAttribute("Value");
                    if (tempValueAttribute is IEnumerableAttribute)
                    {
                        valueAttribute = tempValueAttribute as IEnumerableAttribute;
                    }

                    if (valueAttribute != null)
                    {
                        foreach (string possibleDisplayedValue in valueAttribute.GetPossibleDisplayedValues())
                        {
                            if (result == possibleDisplayedValue)
                            {
                                unitLabelAttribute = null;
                                break;
                            }
                        }
                    }

                    if (unitLabelAttribute != null)
                    {
                        result += (" " + unitLabelAttribute.AsDisplayedValue());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Clamps the value of an integer-typed attribute into the parameter's [MinValue, MaxValue]
        /// range, parsed as Int32, and writes it back through ref. For example, min 0, max 100 and
        /// "150" become "100". Other attribute types and parentless attributes are left alone. The
        /// return value is always true.
        /// </summary>
        bool IsInRangeManagment(IAttribute attribute, ref String value)
        {
            bool validValue = true;

            IParameter parameter = attribute.Parent as IParameter;
            if (parameter != null)
            {
                if (attribute is ParametersManager.Valorizations.Attributes.Int16Attribute || 
                    attribute is ParametersManager.Valorizations.Attributes.Int32Attribute || 
                    attribute is ParametersManager.Valorizations.Attributes.UInt16Attribute ||
                    attribute is ParametersManager.Valorizations.Attributes.UInt32Attribute)
                {
                    int valueInt = System.Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
                    String minValueString = parameter.GetAttribute("MinValue").AsString();
                    String maxValueString = parameter.GetAttribute("MaxValue").AsString();
                    int minRange = System.Convert.ToInt32(minValueString, System.Globalization.CultureInfo.InvariantCulture);
                    int maxRange = System.Convert.ToInt32(maxValueString, System.Globalization.CultureInfo.InvariantCulture);

                    if (valueInt < minRange)
                    {
                        valueInt = minRange;
                    }
                    else if (valueInt > maxRange)
                    {
                        valueInt = maxRange;
                    }

                    value = valueInt.ToString();
                }
            }

            return validValue;
        }
        
        protected override string GetEditModeValueFromRawValue(IAttribute relatedAttribute, string rawValue)
        {
            string result = base.GetEditModeValueFromRawValue(relatedAttribute, rawValue);

            if (this.Ps2PMPort != null)
            {
                // The port's conversion of the raw value replaces the base result, with no unit
                // suffix added.
                result = this.Ps2PMPort.TransformRealValueToDisplayedValue(relatedAttribute, rawValue);
            }

            return result;
        }

        protected override string GetRawValueFromDisplayModeValue(IAttribute relatedAttribute, string displayModeValue)
        {
            // If the base service returns null, null is returned without any port conversion.
            string result = base.GetRawValueFromDisplayModeValue(relatedAttribute, displayModeValue);

            if (result != null)
            {
                // Strips the " unit" suffix before conversion, so "12.5 Hz" becomes "12.5".
                // Enumerated displayed values are converted as they are.
                string displayModeValueWODisplayedUnit = displayModeValue;
                if (this.Ps2PMPort != null)
                {
                    IParameter relatedParameter = (IParameter)relatedAttribute.Parent;
                    if (relatedParameter != null)
                    {
                        IAttribute unitLabelAttribute = relatedParameter.GetAttribute("UnitLabel");
                        IEnumerableAttribute valueAttribute = null;

                        IAttribute tempValueAttribute = relatedParameter.GetAttribute("Value");
                        if (tempValueAttribute is IEnumerableAttribute)
                        {
                            valueAttribute = tempValueAttribute as IEnumerableAttribute;
                        }

                        if (valueAttribute != null)
                        {
                            foreach (string possibleDisplayedValue in valueAttribute.GetPossibleDisplayedValues())
                            {
                                if (displayModeValue == possibleDisplayedValue)
                                {
                                    unitLabelAttribute = null;
                                    break;
                                }
                            }
                        }

                        if (unitLabelAttribute != null)
                        {
                            String unitAttributeValue = " " + unitLabelAttribute.AsDisplayedValue();
                            // Replace removes every occurrence of the suffix, not just a trailing
                            // one.
                            displayModeValueWODisplayedUnit = displayModeValue.Replace(unitAttributeValue, string.Empty);
                        }

                        // The conversion runs against the parameter's Value attribute rather than
                        // relatedAttribute.
                        result = this.Ps2PMPort.TransformDisplayedValueToRealValue(tempValueAttribute, displayModeValueWODisplayedUnit);
                    }
                }
            }

            return result;
        }
        
        protected override string GetRawValueFromEditModeValue(IAttribute relatedAttribute, string editModeValue)
        {
            string result = base.GetRawValueFromEditModeValue(relatedAttribute, editModeValue);

            if (this.Ps2PMPort != null)
            {
                // When the port exists, its displayed-to-real conversion replaces the base result.
                result = this.Ps2PMPort.TransformDisplayedValueToRealValue(relatedAttribute, editModeValue);
            }

            return result;
        }
        #endregion
    }
}
