/*
 * A template combo box whose items mirror the static templates array, which is shared by every
 * instance and filled elsewhere.
 */
using Sylarel.Modules.src.Operators;
using DevExpress.XtraEditors.Controls;
using Sylarel.Modules.src.Utils;

namespace Sylarel.Modules.src.Operators.CustomEditors
{
    class CmbTemplate : CmbBaseEditor
    {
        public CmbTemplate()
            : base()
        {
            // The style goes into this class's own field through the overridden property below.
            this.TextEditStyle = TextEditStyles.Standard;
        }

        public static ZenbeRex.DataTransfer.Template[] templates;

        private TextEditStyles _textEditStyle;

        public override ComboBoxItemCollection Items
        {
            get
            {
                // Each read clears the list and rebuilds it from templates, with one
                // SylarelListItem per template showing its Name. A null array yields an empty
                // list, so items added directly are lost on the next read.
                base.Items.Clear();

                if (templates != null)
                {
                    foreach (ZenbeRex.DataTransfer.Template template in templates)
                    {
                        base.Items.Add(new SylarelListItem(template, template.Name));
                    }
                }

                return base.Items;
            }
        }

        public override TextEditStyles TextEditStyle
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
