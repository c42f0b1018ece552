// Stand-in for the host program's options dialog: each registered options page in a tab, created
// into the tab's handle; OK frees the pages with 1, Cancel with 2.
using System.Linq;
using System.Windows.Forms;
using Sylarel.Interop;
using Sylarel.Interop.Extensions.NcApi;

namespace Sylarel.Host
{
    public class OptionsDialog : Form
    {
        public OptionsDialog()
        {
            Text = "Seçenekler";
            Size = new System.Drawing.Size(640, 420);
            var tabs = new TabControl { Dock = DockStyle.Fill };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            var ok = new Button { Text = "Tamam", DialogResult = DialogResult.OK, Name = "btnOK" };
            var cancel = new Button { Text = "İptal", DialogResult = DialogResult.Cancel, Name = "btnCancel" };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(tabs);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            var pages = SylarelApplication.Current.OptionsPages.ToList();
            foreach (ISylarelOptionsCallback page in pages)
            {
                tabs.TabPages.Add(new TabPage(page.Title()));
            }
            Load += (s, e) =>
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    ISylarelOptionsCallback page = pages[i];
                    TabPage tab = tabs.TabPages[i];
                    page.CreateForm(tab.Handle);
                    page.Resize(tab.ClientSize.Width, tab.ClientSize.Height);
                    tab.Resize += (o, a) => page.Resize(tab.ClientSize.Width, tab.ClientSize.Height);
                }
            };
            FormClosed += (s, e) => pages.ForEach(p => p.FreeForm(DialogResult == DialogResult.OK ? 1 : 2));
        }
    }
}
