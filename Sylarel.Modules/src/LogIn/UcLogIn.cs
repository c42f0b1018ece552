/*
 * Login panel that exposes its user name and password text, its remember-me check box and its
 * Connect button as properties, so a hosting form such as FrmLogIn can fill the fields, handle the
 * button and report errors through SetError; the control runs no login itself.
 */
using System.Windows.Forms;
using Sylarel.Modules.src.Utils;
using DevExpress.XtraEditors;
using Sylarel.Modules.src.Operators;
using Sylarel.Modules.Properties;

namespace Sylarel.Modules.src.LogIn
{
    public partial class UcLogIn : UserControl
    {
        public UcLogIn()
        {
            InitializeComponent();
            // The error label starts hidden and appears only after SetError gets non-empty text.
            this.lblUserOrPasswordError.Visible = false;
        }

        public string UserName { get { return this.txtUserName.Text; } set { this.txtUserName.Text = value; } }
        public string Password { get { return this.txtPassword.Text; } set { this.txtPassword.Text = value; } }

        public SimpleButton BtnConnect
        {
            get
            {
                return this.btnConnect;
            }
        }

        public bool RememberPassword { get { return this.chkRememberMe.Checked; } set { this.chkRememberMe.Checked = value; } }

        /// <summary>
        /// Write-only; hiding the check box does not change RememberPassword, which still reports
        /// its checked state.
        /// </summary>
        public bool RememberMeVisible { set { this.chkRememberMe.Visible = value; } }

        /// <summary>
        /// A null or empty message hides the error label. Any other text shows it.
        /// </summary>
        public void SetError(string errorMessage)
        {
            this.lblUserOrPasswordError.Visible = !string.IsNullOrEmpty(errorMessage);
            this.lblUserOrPasswordError.Text = errorMessage;
        }
    }
}
