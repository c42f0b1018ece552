/*
 * A service-URL combo box whose items come from EntClUtils.GetServiceURLs, with two glyph buttons.
 * One button reloads that list. The other, or the Enter key, signs in to the selected service and
 * loads its projects into the static CmbProject.projects, clearing CmbTemplate.templates so no
 * template from an earlier service stays listed. The selected item, not typed text, picks the
 * service, so nothing happens until an item is chosen.
 */
using DevExpress.XtraEditors.Controls;
using Sylarel.Modules.Properties;
using ZenbeRex.DataTransfer;
using Sylarel.Modules.src.Utils;
using Sylarel.Modules.src.Operators;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Sylarel.Modules.src.Operators.CustomEditors
{
    class CmbService : CmbBaseEditor
    {
        private EditorButton btnGetProjectsAndTemplates;
        private EditorButton btnRefresh;
        private TextEditStyles _textEditStyle;

        public CmbService()
            : base()
        {
            this.KeyDown += CmbService_KeyDown;
            this.ButtonClick += CmbService_ButtonClick;
            this.btnGetProjectsAndTemplates = new EditorButton()
            {
                ToolTip = MultiLang.ml.ml_string(196, "Proje ve Şablonları Getir"),
                Image = Resources.GetProjectsAndTemplates_16x16,
                Kind = ButtonPredefines.Glyph
            };
            this.btnRefresh = new EditorButton()
            {
                ToolTip = MultiLang.ml.ml_string(45, "Servisleri Güncelle"),
                Image = Resources.database_refresh_16x16,
                Kind = ButtonPredefines.Glyph
            };

            this.Buttons.Add(btnGetProjectsAndTemplates);
            this.Buttons.Add(btnRefresh);

            // The list is filled once here and afterwards only when the refresh button is pressed.
            this.RefreshServices();
        }

        private void RefreshServices()
        {
            this.Items.Clear();

            foreach (string serviceURL in src.Utils.EntClUtils.GetServiceURLs())
            {
                this.Items.Add(serviceURL);
            }
        }

        void CmbService_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button == btnGetProjectsAndTemplates)
            {
                object selectedItem = ((ComboBoxEdit)sender).SelectedItem;
                if (selectedItem != null && !string.IsNullOrEmpty(selectedItem.ToString()))
                {
                    this.FillProjects(selectedItem.ToString());
                }
            }
            else if (e.Button == btnRefresh)
            {
                this.RefreshServices();
            }
        }

        private void FillProjects(string serviceUrl)
        {
            if(!string.IsNullOrEmpty(serviceUrl))
            {
                // The shared transfer object is pointed at this service before the login and the
                // project query run.
                EnterpriseClientOperatorBase.CvsDataTransfer.ServiceUrl = serviceUrl;
                var operatorUser = Login.Authentication.Logining.Login(Sylarel.Interop.SylarelApplication.MainWindow);

                // Projects are loaded only when login returns a user with a session ID; a
                // cancelled or failed login leaves both static lists untouched.
                if (operatorUser != null && !string.IsNullOrEmpty(operatorUser.SessionID))
                {
                    CmbProject.projects = null;
                    CmbTemplate.templates = null;

                    CmbProject.projects = EnterpriseClientOperatorBase.CvsDataTransfer.GetProjects("");
                }
            }
        }

        void CmbService_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                // Enter is marked as handled so the editor does not process the key further.
                e.Handled = true;

                object selectedItem = ((ComboBoxEdit)sender).SelectedItem;
                if (selectedItem != null && !string.IsNullOrEmpty(selectedItem.ToString()))
                {
                    this.FillProjects(selectedItem.ToString());
                }
            }
        }

        /// <summary>
        /// The value is kept in a private field; this override never passes it to the base editor.
        /// </summary>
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
