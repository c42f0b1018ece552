/*
 * Combo-box repository items: a base item whose entries can be read or added as one pipe-separated
 * string, and a project picker that rebuilds its entries from a shared static array every time
 * `Items` is read.
 */
using Sylarel.Modules.src.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Sylarel.Data;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Sylarel.Windows.Forms;

namespace Sylarel.Modules.src.Operators.CustomEditors
{
    internal class CmbBaseEditor : RepositoryItemComboBox
    {
        /// <summary>
        /// Reading adds "|" after each entry, so entries "A" and "B" give "A|B|". Setting splits on
        /// "|", skips empty pieces and appends without clearing, so assigning "A||B" to a list
        /// holding "X" leaves "X", "A", "B".
        /// </summary>
        public string ItemsText
        {
            get
            {
                string value = "";
                foreach (string item in this.Items)
                {
                    value += item + "|";
                }
                return value;
            }
            set
            {
                foreach (string item in value.Split(new[] {"|"}, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    this.Items.Add(item);
                }
            }
        }
    }

    internal class CmbProject : CmbBaseEditor
    {
        /// <summary>
        /// One static array shared by every `CmbProject`; the `Items` getter reads it, so a change
        /// shows at the next read.
        /// </summary>
        public static ZenbeRex.DataTransfer.Project[] projects;

        TextEditStyles _textEditStyle;

        public CmbProject()
        {
            this.TextEditStyle = TextEditStyles.DisableTextEditor;
        }

        public override DevExpress.XtraEditors.Controls.ComboBoxItemCollection Items
        {
            get
            {
                // The list is cleared and refilled on each read, so anything added through the
                // returned collection is gone at the next read. Each entry pairs the project
                // object with its `Name`.
                base.Items.Clear();
                if (projects != null)
                {
                    foreach (var proje in projects)
                    {
                        base.Items.Add(new SylarelListItem(proje, proje.Name));
                    }
                }
                return base.Items;
            }
        }

        /// <summary>
        /// Keeps the style in this class's own field instead of passing it to the base property.
        /// </summary>
        public override DevExpress.XtraEditors.Controls.TextEditStyles TextEditStyle
        {
            get
            {
                return _textEditStyle;
            }

            set
            {
                _textEditStyle = value;
            }
        }
    }
}
