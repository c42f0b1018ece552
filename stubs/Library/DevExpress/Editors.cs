// Stand-in for the DevExpress WinForms editors (XtraEditors): plain Windows Forms controls
// with only the members that the module uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    public class TextOptions
    {
        /// <summary>
        /// Only stored in this stub, where nothing reads it, whereas DevExpress aligns the
        /// control's text by it.
        /// </summary>
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseFont { get; set; }
    }

    /// <summary>Colours and font of one control, written straight to it.</summary>
    public class AppearanceObject
    {
        private readonly Control _owner;
        public AppearanceObject(Control owner) { _owner = owner; }
        public TextOptions TextOptions { get; } = new TextOptions();
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public Color ForeColor { get { return _owner.ForeColor; } set { _owner.ForeColor = value; } }
        public Color BackColor { get { return _owner.BackColor; } set { _owner.BackColor = value; } }
        public Font Font { get { return _owner.Font; } set { _owner.Font = value; } }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        /// <summary>
        /// Only stored in this stub, where no skin is applied, unlike DevExpress, where the skin
        /// name changes how the control is painted.
        /// </summary>
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Combo, Glyph, Delete, OK, Close }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
        public string ToolTip { get; set; }
        public Image Image { get; set; }
        // A button without a caption is known by its kind alone, so two glyph buttons give the same text.
        public override string ToString() { return Kind.ToString(); }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event EventHandler Changed;
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int index, EditorButton item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class ComboBoxItemCollection : Collection<object>
    {
        internal event EventHandler Changed;
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        internal Control OwnerEdit;
        /// <summary>
        /// Empty in this stub, unlike DevExpress, which holds back property-change updates between
        /// BeginInit and EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public string Caption { get { return OwnerEdit.Text; } set { OwnerEdit.Text = value; } }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private char _passwordChar;
        public char PasswordChar
        {
            get { return _passwordChar; }
            set { _passwordChar = value; if (OwnerEdit is TextEdit t && t.Editor is TextBox box) box.PasswordChar = value; }
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        /// <summary>
        /// Starts empty in this stub, while a new DevExpress RepositoryItemButtonEdit already holds
        /// one ellipsis button, so here every button has to be added.
        /// </summary>
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public event ButtonPressedEventHandler ButtonClick;
        public event KeyEventHandler KeyDown;
        public virtual TextEditStyles TextEditStyle { get; set; }
        internal void RaiseButtonClick(object edit, ButtonPressedEventArgs e) { ButtonClick?.Invoke(edit, e); }
        internal void RaiseKeyDown(object edit, KeyEventArgs e) { KeyDown?.Invoke(edit, e); }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        private readonly ComboBoxItemCollection _items = new ComboBoxItemCollection();
        public virtual ComboBoxItemCollection Items { get { return _items; } }
        internal ComboBoxItemCollection ItemsCore { get { return _items; } }
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl { }

    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; Appearance = new AppearanceObject(this); }
        public AppearanceObject Appearance { get; }
    }

    public class SimpleButton : Button { }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        public LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new LookAndFeel.UserLookAndFeel();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit() { Properties = new RepositoryItemCheckEdit { OwnerEdit = this }; AutoSize = true; }
        public RepositoryItemCheckEdit Properties { get; }
    }

    /// <summary>A text box; its Text is the inner editor's.</summary>
    public class TextEdit : UserControl
    {
        internal readonly Control Editor;
        private readonly RepositoryItemTextEdit _properties;

        public TextEdit() : this(new RepositoryItemTextEdit(), new TextBox()) { }

        protected TextEdit(RepositoryItemTextEdit properties, Control editor)
        {
            Height = 21;
            _properties = properties;
            _properties.OwnerEdit = this;
            Editor = editor;
            Editor.Dock = DockStyle.Fill;
            Editor.KeyDown += (s, e) => OnKeyDown(e);
            Editor.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(Editor);
        }

        public RepositoryItemTextEdit Properties { get { return _properties; } }

        [Browsable(true)]
        public override string Text { get { return Editor.Text; } set { Editor.Text = value; } }
    }

    /// <summary>A text box with a small button for each of its EditorButtons.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty };

        public ButtonEdit() : this(new RepositoryItemButtonEdit(), new TextBox()) { }

        protected ButtonEdit(RepositoryItemButtonEdit properties, Control editor) : base(properties, editor)
        {
            Controls.Add(_buttonPanel);
            properties.Buttons.Changed += (s, e) => BuildButtons();
            BuildButtons();
        }

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }

        public event ButtonPressedEventHandler ButtonClick;

        /// <summary>Whether the edit shows the button; a combo box's own drop-down stands for its Combo button.</summary>
        protected virtual bool Shows(EditorButton button) { return true; }

        private void BuildButtons()
        {
            _buttonPanel.Controls.Clear();
            foreach (EditorButton editorButton in Properties.Buttons)
            {
                if (!Shows(editorButton)) continue;
                // In this stub a button without an image shows three dots whatever its Kind,
                // whereas DevExpress draws the glyph of the kind, such as a cross for Delete.
                var button = new Button { Width = 24, Height = 21, Margin = Padding.Empty, Image = editorButton.Image, Text = editorButton.Image == null ? "..." : "", Tag = editorButton };
                button.Click += (s, e) => PerformClick(editorButton);
                _toolTip.SetToolTip(button, editorButton.ToolTip);
                _buttonPanel.Controls.Add(button);
            }
        }

        /// <summary>Raises ButtonClick, with the edit as sender, on the edit and on its repository item.</summary>
        public void PerformClick(EditorButton button)
        {
            var args = new ButtonPressedEventArgs(button);
            ButtonClick?.Invoke(this, args);
            Properties.RaiseButtonClick(this, args);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Properties.RaiseKeyDown(this, e);
        }
    }

    /// <summary>
    /// A combo box showing Properties.Items; the list is read again each time the box is entered,
    /// clicked or dropped down, so a repository item that rebuilds its Items on each read fills it.
    /// With DisableTextEditor it shows its text but takes no typing; HideTextEditor only picks.
    /// </summary>
    public class ComboBoxEdit : ButtonEdit
    {
        private bool _syncing;

        public ComboBoxEdit() : this(new RepositoryItemComboBox()) { }

        public ComboBoxEdit(RepositoryItemComboBox properties) : base(properties, new ComboBox())
        {
            Combo.SelectedIndexChanged += (s, e) => { if (!_syncing) SelectedIndexChanged?.Invoke(this, e); };
            Combo.DropDown += (s, e) => ReadItems();
            Combo.Enter += (s, e) => ReadItems();
            Combo.MouseDown += (s, e) => ReadItems();
            Combo.KeyPress += (s, e) => e.Handled |= Properties.TextEditStyle == TextEditStyles.DisableTextEditor;
            properties.ItemsCore.Changed += (s, e) => SyncItems();
            SyncItems();
        }

        private ComboBox Combo { get { return (ComboBox)Editor; } }

        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }

        protected override bool Shows(EditorButton button) { return button.Kind != ButtonPredefines.Combo; }

        public event EventHandler SelectedIndexChanged;

        public object SelectedItem { get { return Combo.SelectedItem; } set { Combo.SelectedItem = value; } }

        public int SelectedIndex { get { return Combo.SelectedIndex; } set { Combo.SelectedIndex = value; } }

        /// <summary>Reads Properties.Items again, which a repository item may rebuild on each read.</summary>
        private void ReadItems()
        {
            var items = Properties.Items;
            SyncItems();
        }

        private void SyncItems()
        {
            if (_syncing) return;
            _syncing = true;
            try
            {
                // The style is applied only when the items are synced, so in this stub a
                // TextEditStyle change shows after the next sync, whereas DevExpress applies it at
                // once.
                Combo.DropDownStyle = Properties.TextEditStyle == TextEditStyles.HideTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
                object selected = Combo.SelectedItem;
                string text = Combo.Text;
                Combo.Items.Clear();
                foreach (object item in Properties.ItemsCore)
                {
                    Combo.Items.Add(item);
                }
                int index = selected == null ? -1 : Combo.Items.IndexOf(selected);
                if (index >= 0) Combo.SelectedIndex = index;
                else if (Combo.DropDownStyle == ComboBoxStyle.DropDown) Combo.Text = text;
            }
            finally
            {
                _syncing = false;
            }
        }
    }
}

namespace DevExpress.XtraWaitForm
{
    /// <summary>A caption and a description, one above the other.</summary>
    public class ProgressPanel : Panel
    {
        private readonly Label _caption = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label _description = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.TopCenter };

        /// <summary>
        /// In this stub the panel is only two labels, without the animated wait indicator that
        /// DevExpress draws beside the caption.
        /// </summary>
        public ProgressPanel()
        {
            Controls.Add(_description);
            Controls.Add(_caption);
            Appearance = new AppearanceObject(this);
            AppearanceCaption = new AppearanceObject(_caption);
            AppearanceDescription = new AppearanceObject(_description);
        }

        public AppearanceObject Appearance { get; }
        public AppearanceObject AppearanceCaption { get; }
        public AppearanceObject AppearanceDescription { get; }
        public string Caption { get { return _caption.Text; } set { _caption.Text = value; } }
        public string Description { get { return _description.Text; } set { _description.Text = value; } }
    }
}
