// Stand-in for the host's workflow engine (Sylarel.Workflow): operators from registered
// providers, their variables, run results, workflow files (.NWFX, XML) and module commands.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Sylarel.Workflow.Manager;

namespace Sylarel.Workflow
{
    public enum VariableAttibutes { None, Basic, Advance, Input, EnterpriseVariable, EnterpriseVariableNotShow }

    public enum VariableType { Text, vtStringList, Boolean, Integer, FileOpen, FileSave, ComboIndex }

    public delegate void SylarelVariableChanged(ISylarelVariable var);

    public interface ISylarelVariable
    {
        string Name { get; }
        string Description { get; }
        object Value { get; set; }
        string DisplayText { get; set; }
        VariableAttibutes Attributes { get; }
        VariableType Type { get; }
    }

    public class SylarelVariable : ISylarelVariable
    {
        public SylarelVariable(string name, string description, object value, VariableAttibutes attributes, VariableType type)
        {
            Name = name; Description = description; Value = value; Attributes = attributes; Type = type;
        }

        public string Name { get; }
        public string Description { get; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
        public VariableAttibutes Attributes { get; }
        public VariableType Type { get; }
        /// <summary>Assembly-qualified type name of the editor (a repository item), and its "Name=Value" init string.</summary>
        public string EditorType { get; set; }
        public string InitString { get; set; }
        public List<string> Items { get; set; }
        public string Filter { get; set; }
        public string DefaultExt { get; set; }
        public string Caption { get; set; }
        public SylarelVariableChanged Changed { get; set; }

        /// <summary>Called by the host after the user changed the value.</summary>
        public void RaiseChanged() { Changed?.Invoke(this); }
    }

    public interface ISylarelRunResult
    {
        bool Success { get; set; }
        string Message { get; set; }
    }

    public interface ISylarelOperatorUIStyle
    {
        string Caption { get; set; }
        string Description { get; set; }
        string Comment { get; set; }
        int ForeColor { get; set; }
        int BackColor { get; set; }
        Color IconColor { get; }
    }

    public interface ISylarelDataType
    {
        string Name { get; }
        string Version { get; }
    }

    public interface ISylarelDataTypeCollection
    {
        void Add(ISylarelDataType type);
        int Count { get; }
        ISylarelDataType GetItem(int index);
    }

    public class SylarelList<T> : List<T>
    {
        /// <summary>The item at the index, or the default when there is none.</summary>
        public T GetItem(int index) { return index >= 0 && index < Count ? this[index] : default(T); }
    }

    public class SylarelDataCollection : SylarelList<object> { }

    public class SylarelOperatorPort
    {
        public string DataType { get; set; }
        public string Caption { get; set; }
        public SylarelDataCollection DataCollection { get; } = new SylarelDataCollection();
    }

    public interface ISylarelOperator
    {
        string ProviderGUID { get; set; }
        string GUID { get; set; }
        string Version { get; set; }
        ISylarelOperatorUIStyle Style { get; set; }
        SylarelList<SylarelOperatorPort> Inputs { get; }
        SylarelOperatorPort Output { get; set; }
        SylarelList<ISylarelVariable> Variables { get; }
        ISylarelOperator Clone();
        void Done();
        ISylarelRunResult Run();
        bool LoadFrom(string xml);
        string SaveTo();
    }

    public interface ISylarelOperatorCollection
    {
        void Add(ISylarelOperator op);
        int Count { get; }
        ISylarelOperator GetItem(int index);
    }

    public interface ISylarelOperatorProvider
    {
        string Caption { get; }
        ISylarelDataTypeCollection DataTypes { get; }
        string GUID { get; }
        ISylarelOperatorCollection Operators { get; }
    }

    public abstract class SylarelOperator : ISylarelOperator
    {
        public abstract string ProviderGUID { get; set; }
        public abstract string GUID { get; set; }
        public abstract string Version { get; set; }
        public abstract ISylarelOperatorUIStyle Style { get; set; }
        public SylarelList<SylarelOperatorPort> Inputs { get; } = new SylarelList<SylarelOperatorPort>();
        public SylarelOperatorPort Output { get; set; }
        public SylarelList<ISylarelVariable> Variables { get; } = new SylarelList<ISylarelVariable>();
        public abstract ISylarelOperator Clone();
        public abstract void Done();
        public abstract ISylarelRunResult Run();

        /// <summary>The variables' values, in order, as XML.</summary>
        public virtual string SaveTo()
        {
            return new XElement("Variables", Variables.Select(v => new XElement("Variable",
                v.Value == null ? null : new XAttribute("Type", v.Value.GetType().FullName), v.Value))).ToString();
        }

        /// <summary>Gives the variables the values that SaveTo wrote.</summary>
        public virtual bool LoadFrom(string xml)
        {
            var values = XElement.Parse(xml).Elements("Variable").ToList();
            for (int i = 0; i < values.Count && i < Variables.Count; i++)
            {
                string type = (string)values[i].Attribute("Type");
                Variables[i].Value = type == null ? null : Convert.ChangeType(values[i].Value, Type.GetType(type));
            }
            return true;
        }

        public static void CloneTo(ISylarelOperator source, ISylarelOperator target)
        {
            for (int i = 0; i < source.Variables.Count && i < target.Variables.Count; i++)
            {
                target.Variables[i].Value = source.Variables[i].Value;
                target.Variables[i].DisplayText = source.Variables[i].DisplayText;
            }
        }
    }

    public interface ISylarelWorkflow
    {
        ISylarelRunResult Run(int windowHandle, bool showProgress, bool stepByStep, bool debug);
    }

    /// <summary>Operators run in order, each one's output data handed to the next one's input; the first failure stops the run.</summary>
    public class SylarelWorkflow : ISylarelWorkflow
    {
        public List<ISylarelOperator> Operators { get; } = new List<ISylarelOperator>();

        public ISylarelRunResult Run(int windowHandle, bool showProgress, bool stepByStep, bool debug)
        {
            ISylarelRunResult result = SylarelWorkflowFactory._Create_ISylarelRunResult(true, string.Empty);
            SylarelOperatorPort previous = null;
            foreach (var op in Operators)
            {
                if (previous != null && op.Inputs.Count > 0)
                {
                    op.Inputs[0].DataCollection.Clear();
                    op.Inputs[0].DataCollection.AddRange(previous.DataCollection);
                }
                result = op.Run();
                op.Done();
                if (!result.Success) break;
                previous = op.Output;
            }
            return result;
        }

        public void Save(string fileName)
        {
            new XElement("Workflow", Operators.Select(o => new XElement("Operator", new XAttribute("Provider", o.ProviderGUID),
                new XAttribute("GUID", o.GUID), XElement.Parse(o.SaveTo())))).Save(fileName);
        }

        public static SylarelWorkflow Load(string fileName)
        {
            var workflow = new SylarelWorkflow();
            foreach (var e in XElement.Load(fileName).Elements("Operator"))
            {
                ISylarelOperator op = SylarelWorkflowFactory._WorkflowManager.FindOperator((string)e.Attribute("Provider"), (string)e.Attribute("GUID")).Clone();
                op.LoadFrom(e.Elements().First().ToString());
                workflow.Operators.Add(op);
            }
            return workflow;
        }
    }

    public static class SylarelWorkflowFactory
    {
        private class RunResult : ISylarelRunResult
        {
            public bool Success { get; set; }
            public string Message { get; set; }
        }

        private class UIStyle : ISylarelOperatorUIStyle
        {
            public string Caption { get; set; }
            public string Description { get; set; }
            public string Comment { get; set; }
            public int ForeColor { get; set; }
            public int BackColor { get; set; }
            public Color IconColor { get; set; }
        }

        private class DataType : ISylarelDataType
        {
            public string Name { get; set; }
            public string Version { get; set; }
        }

        private class DataTypeCollection : SylarelList<ISylarelDataType>, ISylarelDataTypeCollection { }

        private class OperatorCollection : SylarelList<ISylarelOperator>, ISylarelOperatorCollection { }

        public static SylarelWorkflowManager _WorkflowManager { get; } = new SylarelWorkflowManager();

        public static ISylarelRunResult _Create_ISylarelRunResult(bool success, string message) { return new RunResult { Success = success, Message = message }; }
        public static ISylarelOperatorUIStyle _Create_ISylarelOperatorUIStyle_OperatorStyle(string caption, Color iconColor) { return new UIStyle { Caption = caption, IconColor = iconColor }; }
        public static ISylarelDataTypeCollection _Create_ISylarelDataTypeCollection() { return new DataTypeCollection(); }
        public static ISylarelDataType _Create_ISylarelDataType(string name, string version, object icon) { return new DataType { Name = name, Version = version }; }
        public static ISylarelOperatorCollection _Create_ISylarelOperatorCollection() { return new OperatorCollection(); }
        public static SylarelOperatorPort _Create_ISylarelOperatorInput(string dataType, string caption, int min, int max) { return new SylarelOperatorPort { DataType = dataType, Caption = caption }; }
        public static SylarelOperatorPort _Create_ISylarelOperatorOutput(string dataType, string caption) { return new SylarelOperatorPort { DataType = dataType, Caption = caption }; }

        public static ISylarelVariable _Create_ISylarelVariable(string name, VariableType type, string description, object value, string editorType, string initString, VariableAttibutes attributes, SylarelVariableChanged changed = null)
        {
            return new SylarelVariable(name, description, value, attributes, type) { EditorType = editorType, InitString = initString, Changed = changed };
        }

        public static ISylarelVariable _Create_ISylarelVariable_Boolean(string name, string description, bool value, VariableAttibutes attributes) { return new SylarelVariable(name, description, value, attributes, VariableType.Boolean); }
        public static ISylarelVariable _Create_ISylarelVariable_String(string name, string description, string value, VariableAttibutes attributes) { return new SylarelVariable(name, description, value, attributes, VariableType.Text); }
        public static SylarelVariable _Create_ISylarelVariable_String2(string name, string description, string value, VariableAttibutes attributes) { return new SylarelVariable(name, description, value, attributes, VariableType.Text); }

        public static ISylarelVariable _Create_ISylarelVariable_FileOpenDialog(string name, string description, string value, VariableAttibutes attributes, string defaultExt, string caption, string filter)
        {
            return new SylarelVariable(name, description, value, attributes, VariableType.FileOpen) { DefaultExt = defaultExt, Caption = caption, Filter = filter };
        }

        public static ISylarelVariable _Create_ISylarelVariable_FileSaveDialog(string name, string description, string value, VariableAttibutes attributes, string defaultExt, string caption, string filter)
        {
            return new SylarelVariable(name, description, value, attributes, VariableType.FileSave) { DefaultExt = defaultExt, Caption = caption, Filter = filter };
        }

        public static ISylarelVariable _Create_ISylarelVariable_ComboBoxSelectedIndex(string name, string description, List<string> items, int selectedIndex, VariableAttibutes attributes, string initString, bool a, bool b, bool c)
        {
            return new SylarelVariable(name, description, selectedIndex, attributes, VariableType.ComboIndex) { Items = items };
        }

        public static ISylarelWorkflow _CreateWorkflowFromFile(string fileName) { return SylarelWorkflow.Load(fileName); }
    }

    public enum CommandResult { Success, Cancel, InvalidParameter, InvalidFileFormat }

    public class SylarelCommandEventArgs : EventArgs
    {
        public SylarelCommandEventArgs(string commandText) { CommandText = commandText; }
        public string CommandText { get; }
    }

    public abstract class SylarelModuleCommand
    {
        private bool _registered;
        public abstract string Name { get; }
        protected abstract void OnRegisterArguments();
        protected abstract CommandResult OnExecute(SylarelCommandEventArgs e);

        public CommandResult Execute(SylarelCommandEventArgs e)
        {
            if (!_registered) { OnRegisterArguments(); _registered = true; }
            return OnExecute(e);
        }
    }
}

namespace Sylarel.Workflow.Variables
{
    public class ButtonVariable : SylarelVariable
    {
        public delegate void ButtonClickedEventHandler(ButtonVariable sender, int handle);

        public ButtonVariable(string name, string description, string value, VariableAttibutes attributes, VariableType type, bool readOnly, string initString, object tag)
            : base(name, description, value, attributes, type)
        {
            InitString = initString;
        }

        public event ButtonClickedEventHandler ButtonClicked;

        public void PerformClick(int handle) { ButtonClicked?.Invoke(this, handle); }
    }
}

namespace Sylarel.Workflow.Manager
{
    public class SylarelWorkflowManager
    {
        public List<ISylarelOperatorProvider> Providers { get; } = new List<ISylarelOperatorProvider>();

        public void RegisterOperatorProvider(ISylarelOperatorProvider provider) { Providers.Add(provider); }

        public ISylarelOperator FindOperator(string providerGuid, string guid)
        {
            ISylarelOperatorCollection operators = Providers.First(p => p.GUID == providerGuid).Operators;
            for (int i = 0; i < operators.Count; i++)
            {
                if (operators.GetItem(i).GUID == guid) return operators.GetItem(i);
            }
            throw new KeyNotFoundException(guid);
        }
    }
}
