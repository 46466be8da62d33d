// Stand-in for the host framework's parameter managers: models of configurations, parameters,
// attributes and groups read from plain "path = value" lines, the drive's port conversions, the
// element copier and the base ParametersManagerServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ArchitectureLayer.Services;
using DD.SysDev.Architecture;
using ParametersManager.Descriptors;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Ps2ParametersManager;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Architecture
{
    /// <summary>One node of a model: MDL, CFG, PRM, ATB, PPT or GRP.</summary>
    public class Element
    {
        public string Kind;
        public string Id { get; set; }
        public Element Parent { get; set; }
        public readonly List<Element> Children = new List<Element>();

        public string Path { get { return (Parent == null ? "" : Parent.Path + "|") + Kind + "#" + Id; } }

        /// <summary>A child by "KIND#id"; deep also searches the configurations at any depth.</summary>
        public Element Find(string step, bool deep)
        {
            Element found = Children.Find(c => c.Kind + "#" + c.Id == step);
            if (found != null || !deep) return found;
            foreach (Element child in Children.Where(c => c.Kind == "CFG"))
            {
                if ((found = child.Find(step, true)) != null) break;
            }
            return found;
        }
    }

    public interface IParametersManagerPort
    {
        IAttribute GetAttribute(string path);
        IModel GetModel(string modelId);
        ModelDescriptor GetModelDescriptor(string modelId);
    }

    /// <summary>A parameter manager holding its models; it is its own port.</summary>
    public class ParametersManagerBrick : IParametersManagerPort, IPs2ParametersManagerPort
    {
        public readonly Dictionary<string, Model> Models = new Dictionary<string, Model>();

        public IParametersManagerPort parameterManagerPort { get { return this; } }

        public object GetElement(string path)
        {
            string[] steps = path.Split('|');
            Model model;
            Element element = Models.TryGetValue(steps[0].Substring(4), out model) ? model : null;
            for (int i = 1; i < steps.Length && element != null; i++)
            {
                element = element.Find(steps[i], steps[i].StartsWith("CFG#"));
            }
            return element;
        }

        public IAttribute GetAttribute(string path) { return GetElement(path) as IAttribute; }

        public IModel GetModel(string modelId) { return Models.ContainsKey(modelId) ? Models[modelId] : null; }

        public ModelDescriptor GetModelDescriptor(string modelId) { return new ModelDescriptor(); }

        /// <summary>Loads one "path = value" line, creating the missing elements.</summary>
        public void Load(string path, string value)
        {
            string[] steps = path.Split('|');
            string modelId = steps[0].Substring(4);
            if (!Models.ContainsKey(modelId)) Models[modelId] = new Model { Kind = "MDL", Id = modelId };
            Element element = Models[modelId];
            for (int i = 1; i < steps.Length; i++)
            {
                string kind = steps[i].Substring(0, 3), id = steps[i].Substring(4);
                if (steps[i] == "PPT#PossibleValues" && !(element is EnumerableAttribute))
                {
                    EnumerableAttribute enumerable = new EnumerableAttribute { Kind = "ATB", Id = element.Id, Parent = element.Parent, Value = ((Attribute)element).Value };
                    element.Parent.Children[element.Parent.Children.IndexOf(element)] = enumerable;
                    element = enumerable;
                }
                Element next = element.Find(steps[i], kind == "CFG");
                if (next == null)
                {
                    next = kind == "CFG" ? new Configuration() : kind == "PRM" ? new Parameter() : kind == "GRP" ? new Group()
                        : kind == "PPT" ? new ListOfStringsAttribute() : (Element)new Attribute();
                    next.Kind = kind;
                    next.Id = id;
                    next.Parent = element;
                    element.Children.Add(next);
                }
                element = next;
            }
            if (element is Group)
            {
                foreach (string member in value.Split(','))
                    ((Group)element).Members.Add((IParameter)Models[modelId].Find("PRM#" + member.Trim(), true));
            }
            else
            {
                ((Attribute)element).Value = element is ListOfStringsAttribute ? (object)value.Split(',').Select(s => s.Trim()).ToList()
                    : value == "true" || value == "false" ? (object)(value == "true") : value;
            }
        }

        public bool Released() { return false; }

        public string TransformRealValueToDisplayedValue(IAttribute attribute, string realValue) { return realValue; }

        /// <summary>A possible value or a number stays as it is; anything else has no real value.</summary>
        public string TransformDisplayedValueToRealValue(IAttribute attribute, string displayedValue)
        {
            double number;
            IEnumerableAttribute enumerable = attribute as IEnumerableAttribute;
            bool possible = enumerable != null && enumerable.GetPossibleDisplayedValues().Contains(displayedValue);
            return possible || double.TryParse(displayedValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? displayedValue : null;
        }
    }
}

namespace Ps2ParametersManager
{
    public interface IPs2ParametersManagerPort
    {
        bool Released();
        string TransformRealValueToDisplayedValue(IAttribute attribute, string realValue);
        string TransformDisplayedValueToRealValue(IAttribute attribute, string displayedValue);
    }
}

namespace ParametersManager.Valorizations.Model
{
    using ParametersManager.Architecture;

    public interface IModel
    {
        IConfiguration GetConfiguration(string id);
        IEnumerable<IConfiguration> GetConfigurations();
        IGroup GetGroup(string id);
    }

    public class Model : Element, IModel
    {
        public IConfiguration GetConfiguration(string id) { return Find("CFG#" + id, true) as IConfiguration; }
        public IEnumerable<IConfiguration> GetConfigurations() { return Children.OfType<IConfiguration>(); }
        public IGroup GetGroup(string id) { return Find("GRP#" + id, false) as IGroup; }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    using ParametersManager.Architecture;

    public interface IConfiguration
    {
        string Id { get; }
        IEnumerable<IParameter> GetParameters();
        IParameter GetParameter(string id);
    }

    public class Configuration : Element, IConfiguration
    {
        public IEnumerable<IParameter> GetParameters() { return Children.OfType<IParameter>(); }
        public IParameter GetParameter(string id) { return Find("PRM#" + id, false) as IParameter; }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    using ParametersManager.Architecture;

    public interface IGroup
    {
        IEnumerable<IParameter> GetParameters();
        IParameter GetParameter(string id);
        void AddParameter(IParameter parameter, string id);
    }

    /// <summary>A named list of the model's parameters.</summary>
    public class Group : Element, IGroup
    {
        public readonly List<IParameter> Members = new List<IParameter>();
        public IEnumerable<IParameter> GetParameters() { return Members.ToList(); }
        public IParameter GetParameter(string id) { return Members.Find(p => p.Id == id); }
        public void AddParameter(IParameter parameter, string id) { Members.Add(parameter); }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    using ParametersManager.Architecture;

    public interface IParameter
    {
        string Id { get; }
        IAttribute GetAttribute(string id);
    }

    public class Parameter : Element, IParameter
    {
        public IAttribute GetAttribute(string id) { return Find("ATB#" + id, false) as IAttribute; }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    using ParametersManager.Architecture;

    public interface IAttribute
    {
        string Id { get; }
        Element Parent { get; }
        object AsObject();
        string AsString();
        bool AsBoolean();
        string AsDisplayedValue();
        bool ChangeFrom(object sender, object value);
        bool ChangeFromString(object sender, string value);
    }

    /// <summary>A true/false attribute keeps a bool, any other a text.</summary>
    public class Attribute : Element, IAttribute
    {
        public object Value;

        public object AsObject() { return Value; }
        public string AsString() { return Value == null ? "" : Value.ToString(); }
        public bool AsBoolean() { return Value is bool ? (bool)Value : AsString().ToLower() == "true"; }
        public string AsDisplayedValue() { return AsString(); }

        /// <summary>Sets the value, prints "path = value" and tells whether it changed.</summary>
        public virtual bool ChangeFrom(object sender, object value)
        {
            object old = Value;
            Value = Value is bool ? (object)Convert.ToBoolean(value) : value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            Console.WriteLine(Path + " = " + AsString());
            return !Equals(old, Value);
        }

        public bool ChangeFromString(object sender, string value) { return ChangeFrom(sender, value); }
    }

    public class ListOfStringsAttribute : Attribute
    {
        public List<string> AsList() { return new List<string>((List<string>)Value); }
    }

    public class EnumerableAttribute : Attribute, IEnumerableAttribute
    {
        public IEnumerable<string> GetPossibleDisplayedValues() { return ((ListOfStringsAttribute)Find("PPT#PossibleValues", false)).AsList(); }
    }

    /// <summary>Takes only whole numbers inside its range.</summary>
    public class UInt16Attribute : Attribute
    {
        private Range range = new Range();

        public void UpdateRange(Range newRange) { range = newRange; }

        public override bool ChangeFrom(object sender, object value)
        {
            long number;
            bool ok = long.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out number) && number >= range.Min && number <= range.Max;
            if (ok) Value = (ushort)number;
            return ok;
        }

        public string AsHexString() { return ((ushort)Value).ToString("X"); }
    }

    public class Int16Attribute : Attribute { }

    public class Int32Attribute : Attribute { }

    public class UInt32Attribute : Attribute { }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    public interface IEnumerableAttribute
    {
        IEnumerable<string> GetPossibleDisplayedValues();
    }
}

namespace ParametersManager.Descriptors
{
    public class ModelDescriptor
    {
        public IDataType GetDataType(string name) { return name == "UInt16" ? new UInt16Type() : null; }
    }
}

namespace ParametersManager.Descriptors.DataTypes
{
    public interface IDataType { }

    public class Range
    {
        public long Min = 0;
        public long Max = ushort.MaxValue;
    }

    public class UInt16Type : IDataType
    {
        public IAttribute InstantiateAttribute(string id, bool isReadOnly, string value)
        {
            UInt16Attribute attribute = new UInt16Attribute { Kind = "ATB", Id = id };
            attribute.ChangeFrom(null, value);
            return attribute;
        }

        public Range GetRange() { return new Range(); }
    }
}

namespace ParametersManager.Tools
{
    public class ModelCopier { }

    /// <summary>Copies the named attributes' values from one parameter to another.</summary>
    public class ParametersManagerElementCopier
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public void AddAttributeToCopy(string sourceId, string targetId) { attributes[sourceId] = targetId; }

        public void CopyParameter(IParameter source, IParameter target)
        {
            if (source == null || target == null) return;
            foreach (KeyValuePair<string, string> pair in attributes)
            {
                IAttribute from = source.GetAttribute(pair.Key), to = target.GetAttribute(pair.Value);
                if (from != null && to != null) to.ChangeFrom(this, from.AsObject());
            }
        }
    }
}

namespace ParametersManager.Services
{
    /// <summary>
    /// Executed with an operation name, an attribute path of the owner's parameters and a text: runs
    /// that protected method on the attribute and returns its result.
    /// </summary>
    public class ParametersManagerServices : SynchronousService
    {
        public ParametersManagerServices(IServiceOwner serviceOwner) : base("ParametersManagerServices", serviceOwner) { }

        protected override object[] DoExecute(params object[] arguments)
        {
            MethodInfo method = typeof(ParametersManagerServices).GetMethod((string)arguments[0], BindingFlags.NonPublic | BindingFlags.Instance);
            List<object> call = new List<object> { ((IDeviceBrick)owner).ParametersManager.GetAttribute((string)arguments[1]) };
            if (method.GetParameters().Length > 1) call.Add(arguments[2]);
            if (method.GetParameters()[0].ParameterType == typeof(object)) call.Insert(0, this);
            return new object[] { method.Invoke(this, call.ToArray()) };
        }

        protected virtual string GetDisplayModeValueOfAttribute(IAttribute relatedAttribute) { return relatedAttribute.AsString(); }

        protected virtual string GetEditModeValueOfAttribute(IAttribute relatedAttribute) { return relatedAttribute.AsString(); }

        protected virtual string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue) { return Step(relatedAttribute, oldEditModeValue, 1); }

        /// <summary>Null below MinValue.</summary>
        protected virtual string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue) { return Step(relatedAttribute, oldEditModeValue, -1); }

        protected virtual bool IsValueInRangeOfAttribute(IAttribute relatedAttribute, string editModeValueToCheck)
        {
            double value;
            IEnumerableAttribute enumerable = relatedAttribute as IEnumerableAttribute;
            if (enumerable != null && enumerable.GetPossibleDisplayedValues().Contains(editModeValueToCheck)) return true;
            return Number(editModeValueToCheck, out value) && value >= Limit(relatedAttribute, "MinValue", double.MinValue) && value <= Limit(relatedAttribute, "MaxValue", double.MaxValue);
        }

        protected virtual bool WriteEditModeValueToAttribute(Object sender, IAttribute relatedAttribute, string newEditModeValue) { return relatedAttribute.ChangeFromString(sender, newEditModeValue); }

        protected virtual string GetDisplayModeValueFromRawValue(IAttribute relatedAttribute, string rawValue) { return rawValue; }

        protected virtual string GetEditModeValueFromRawValue(IAttribute relatedAttribute, string rawValue) { return rawValue; }

        protected virtual string GetRawValueFromDisplayModeValue(IAttribute relatedAttribute, string displayModeValue) { return displayModeValue; }

        protected virtual string GetRawValueFromEditModeValue(IAttribute relatedAttribute, string editModeValue) { return editModeValue; }

        private static string Step(IAttribute attribute, string oldValue, int step)
        {
            double value;
            if (!Number(oldValue, out value) || value + step < Limit(attribute, "MinValue", double.MinValue)) return null;
            return (value + step).ToString(CultureInfo.InvariantCulture);
        }

        private static double Limit(IAttribute attribute, string limitId, double none)
        {
            double value;
            IParameter parameter = attribute.Parent as IParameter;
            IAttribute limit = parameter == null ? null : parameter.GetAttribute(limitId);
            return limit != null && Number(limit.AsString(), out value) ? value : none;
        }

        private static bool Number(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
