/*
 * Shows a login dialog built on a UcLogIn control and fills it in from a remembered-credentials
 * XML file. When Connect is pressed, the assigned Loginer is asked to sign in. A successful login
 * either rewrites that file, with the password encrypted by the Windows data protection API at
 * machine scope, or deletes it when remember-me is off, then closes with DialogResult.OK. Loginer
 * must be set before Connect is pressed, and callers read UserName and Password afterwards.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Sylarel.Modules.Properties;
using System.IO;
using Login;
using Sylarel.Modules.src.Utils;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml;
using Sylarel.Windows.Forms;

namespace Sylarel.Modules.src.LogIn
{
    public partial class FrmLogIn : SylarelForm
    {
        /// <summary>
        /// Remembered credentials are kept under roaming AppData, as
        /// Sylarel\ZenbeRex\ZenbeRex.LoginAuthentication.xml.
        /// </summary>
        string _entClAuthenticationFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar + "Sylarel" + Path.DirectorySeparatorChar + "ZenbeRex" + Path.DirectorySeparatorChar + "ZenbeRex.LoginAuthentication.xml";

        public FrmLogIn(string appName)
        {
            InitializeComponent();
            this.Text = appName;
            this.Footer.Visible = false;
            this.BannerLogo = Resources.Logo;
            this.PrimaryText = MultiLang.ml.ml_string(79, "Kullanıcı Girişi");
            this.SecondaryText = MultiLang.ml.ml_string(81, "Bağlanmak istediğiniz hesap bilgilerini giriniz.");
            this.ucLogIn.BtnConnect.Click += BtnConnect_Click;
            // Any failure while reading the file is ignored so the dialog still opens; a field
            // filled before the failure keeps its value.
            try
            {
                LoadAuthentication();
            }
            catch { }
        }
        private void LoadAuthentication()
        {
            if (File.Exists(_entClAuthenticationFilePath))
            {
                XmlDocument xmlDocument = new XmlDocument();
                // A null resolver stops the loader from fetching any external DTD or entity that
                // the file refers to.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(_entClAuthenticationFilePath);
                // The root element's name is not checked, only its Authentication/UserName and
                // Password children. A missing element makes the indexer return null, this line
                // throws, and the constructor swallows the exception.
                string userName = xmlDocument.DocumentElement["Authentication"]["UserName"].InnerText;
                string password = xmlDocument.DocumentElement["Authentication"]["Password"].InnerText;

                this.ucLogIn.UserName = userName;
                if (!string.IsNullOrEmpty(password))
                {
                    try
                    {
                        // Reverses SaveAuthentication: Base64 text to bytes, unprotected at
                        // LocalMachine scope, then decoded as UTF-16. If this fails, for instance
                        // for a file written on another machine, the password field stays empty.
                        this.ucLogIn.Password = Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(password), null, DataProtectionScope.LocalMachine));
                    }
                    catch { }
                }
            }
        }
        private void SaveAuthentication(string savedPath)
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlNode ncxmlNode = xmlDocument.CreateElement("NCXML");
            //new attribute
            XmlAttribute attribute = xmlDocument.CreateAttribute("NCOwner");
            attribute.Value = "ZenbeRex";
            ncxmlNode.Attributes.Append(attribute);
            xmlDocument.AppendChild(ncxmlNode);

            XmlNode authenticationNode = xmlDocument.CreateElement("Authentication");
            ncxmlNode.AppendChild(authenticationNode);

            XmlNode userNameNode = xmlDocument.CreateElement("UserName");
            userNameNode.AppendChild(xmlDocument.CreateTextNode(this.ucLogIn.UserName));
            authenticationNode.AppendChild(userNameNode);

            // An empty password is stored as an empty element rather than encrypted, and
            // LoadAuthentication skips decryption for it.
            string encodedPassword = "";
            if (!string.IsNullOrEmpty(this.ucLogIn.Password))
            {
                encodedPassword = Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(this.ucLogIn.Password), null, DataProtectionScope.LocalMachine));
            }

            XmlNode passwordNode = xmlDocument.CreateElement("Password");
            passwordNode.AppendChild(xmlDocument.CreateTextNode(encodedPassword));
            authenticationNode.AppendChild(passwordNode);

            string directory = Path.GetDirectoryName(savedPath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // InnerXml carries no XML declaration, and each save overwrites the whole file.
            File.WriteAllText(savedPath, xmlDocument.InnerXml);
        }

        void BtnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                // A false result shows the error label and keeps the dialog open. Exceptions,
                // including the one from an unset Loginer, appear in a message box and also leave
                // it open.
                bool loginResult = Loginer.Login(ucLogIn.UserName, ucLogIn.Password);
                if (!loginResult)
                {
                    ucLogIn.SetError(MultiLang.ml.ml_string(82, "Kullanıcı adı ya da şifre hatalı"));
                    return;
                }

                // The file is saved or removed only after a successful login, so a failed attempt
                // never changes it.
                if (this.ucLogIn.RememberPassword)
                {
                    this.SaveAuthentication(_entClAuthenticationFilePath);
                }
                else if (File.Exists(_entClAuthenticationFilePath))
                {
                    File.Delete(_entClAuthenticationFilePath);
                }

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch(Exception ex)
            {
                FormMessage.Show(ex);
            }
        }

        /// <summary>Signs the user in when Connect is pressed.</summary>
        public ILoginer Loginer { get; set; }

        public bool RememberMeVisibility { set { this.ucLogIn.RememberMeVisible = value; } }

        public void RememberCheck()
        {
            this.ucLogIn.RememberPassword = true;
        }

        public string UserName { get { return this.ucLogIn.UserName; } }

        public string Password { get { return this.ucLogIn.Password; } }
    }
}
