// Stand-in for the host program's workflow window: operators from the registered providers are
// added to a list, their shown variables edited (with the editor a variable names), run in order,
// and saved to or opened from a workflow file (.NWFX).
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Sylarel.Workflow;
using Sylarel.Workflow.Variables;

namespace Sylarel.Host
{
    public class WorkflowWindow : Form
    {
        private readonly ListBox _operators = new ListBox { Dock = DockStyle.Fill, Name = "lstOperators" };
        private readonly ComboBox _available = new ComboBox { Width = 320, DropDownStyle = ComboBoxStyle.DropDownList };

        public WorkflowWindow(string fileName)
        {
            Text = "İş Akışı";
            Size = new System.Drawing.Size(640, 400);
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            foreach (var provider in SylarelWorkflowFactory._WorkflowManager.Providers)
            {
                for (int i = 0; i < provider.Operators.Count; i++) _available.Items.Add(new Item(provider.Operators.GetItem(i)));
            }
            bar.Controls.Add(_available);
            AddButton(bar, "Ekle", () => Add(((Item)_available.SelectedItem).Operator.Clone()));
            AddButton(bar, "Değişkenler", () => { if (_operators.SelectedItem != null) new VariablesDialog(((Item)_operators.SelectedItem).Operator).ShowDialog(this); });
            AddButton(bar, "Çalıştır", () => { ISylarelRunResult r = Workflow.Run(Handle.ToInt32(), true, false, false); MessageBox.Show(this, r.Success ? "OK" : r.Message, Text); });
            AddButton(bar, "Kaydet", () => { using (var d = new SaveFileDialog { Filter = "NWFX|*.NWFX", DefaultExt = "NWFX" }) if (d.ShowDialog(this) == DialogResult.OK) Workflow.Save(d.FileName); });
            AddButton(bar, "Aç", () => { using (var d = new OpenFileDialog { Filter = "NWFX|*.NWFX" }) if (d.ShowDialog(this) == DialogResult.OK) Open(d.FileName); });
            Controls.Add(_operators);
            Controls.Add(bar);
            if (!string.IsNullOrEmpty(fileName)) Open(fileName);
        }

        public SylarelWorkflow Workflow { get; private set; } = new SylarelWorkflow();

        public void Add(ISylarelOperator op)
        {
            Workflow.Operators.Add(op);
            _operators.Items.Add(new Item(op));
        }

        public void Open(string fileName)
        {
            Workflow = new SylarelWorkflow();
            _operators.Items.Clear();
            SylarelWorkflow.Load(fileName).Operators.ForEach(Add);
        }

        private static void AddButton(Control bar, string text, Action click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            bar.Controls.Add(button);
        }

        private class Item
        {
            public Item(ISylarelOperator op) { Operator = op; }
            public ISylarelOperator Operator { get; }
            public override string ToString() { return Operator.Style.Caption; }
        }
    }

    /// <summary>An operator's shown variables, each with its editor; a change sets the value and calls the variable's handler.</summary>
    public class VariablesDialog : Form
    {
        public VariablesDialog(ISylarelOperator op)
        {
            Text = op.Style.Caption;
            Size = new System.Drawing.Size(560, 420);
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            foreach (SylarelVariable variable in op.Variables.Where(v => v.Attributes != VariableAttibutes.EnterpriseVariableNotShow))
            {
                table.Controls.Add(new Label { Text = variable.Name, AutoSize = true });
                Control editor = Editor(variable);
                editor.Name = "var" + table.Controls.Count / 2;
                editor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                table.Controls.Add(editor);
            }
            var close = new Button { Text = "Tamam", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(table);
            Controls.Add(close);
        }

        private static Control Editor(SylarelVariable variable)
        {
            Action<object> set = value => { variable.Value = value; variable.RaiseChanged(); };
            switch (variable.Type)
            {
                case VariableType.Boolean:
                    var check = new CheckBox { Checked = Convert.ToBoolean(variable.Value) };
                    check.CheckedChanged += (s, e) => set(check.Checked);
                    return check;
                case VariableType.ComboIndex:
                    var list = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                    list.Items.AddRange(variable.Items.ToArray());
                    list.SelectedIndex = Convert.ToInt32(variable.Value);
                    list.SelectedIndexChanged += (s, e) => set(list.SelectedIndex);
                    return list;
            }
            if (variable.EditorType != null)
            {
                var item = (RepositoryItemComboBox)Activator.CreateInstance(Type.GetType(variable.EditorType, true), true);
                string[] init = (variable.InitString ?? "").Split(new[] { '=' }, 2);
                if (init.Length == 2) item.GetType().GetProperty(init[0]).SetValue(item, init[1]);
                var combo = new ComboBoxEdit(item) { Text = Convert.ToString(variable.Value) };
                combo.SelectedIndexChanged += (s, e) => set(combo.SelectedItem != null ? combo.SelectedItem.ToString() : combo.Text);
                combo.Leave += (s, e) => { if (combo.Text != Convert.ToString(variable.Value)) set(combo.Text); };
                return combo;
            }
            if (!(variable is ButtonVariable) && variable.Type != VariableType.FileOpen && variable.Type != VariableType.FileSave)
            {
                var text = new TextBox { Text = Convert.ToString(variable.Value) };
                text.Leave += (s, e) => set(text.Text);
                return text;
            }
            var edit = new ButtonEdit { Text = Convert.ToString(variable.Value) };
            edit.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton());
            edit.Leave += (s, e) => set(edit.Text);
            edit.ButtonClick += (s, e) =>
            {
                if (variable is ButtonVariable button)
                {
                    button.PerformClick(edit.Handle.ToInt32());
                    edit.Text = Convert.ToString(variable.Value);
                    return;
                }
                FileDialog dialog = variable.Type == VariableType.FileSave ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
                dialog.Filter = variable.Filter;
                dialog.DefaultExt = variable.DefaultExt;
                dialog.Title = variable.Caption;
                if (dialog.ShowDialog() == DialogResult.OK) set(edit.Text = dialog.FileName);
            };
            return edit;
        }
    }
}
