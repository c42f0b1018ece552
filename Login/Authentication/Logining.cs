/*
 * Authenticates a user against an Authorization service and caches the result in the static
 * AutUserData. The credential overload logs in directly. The dialog overloads all go through
 * mLogin and then UpdateSession: with no cached user it opens the login form, otherwise it
 * refreshes the cached session, and on any exception it clears the cache and opens the form. The
 * form logs in through the nested LoginInfo, and the typed password comes back to mLogin in
 * Authorization.Tag. Logout and the error log work in a per-app folder under ApplicationData named
 * by DefaultAppName.
 */
using AuthorizationManager;
using AuthorizationManager.NCAuth;
using Authorization = AuthorizationManager.Authorization;
using Login;
using Sylarel.Windows.Forms;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace Login.Authentication
{
    public class Logining
    {
        /// <summary>
        /// Shared mutable state: every overload given a non-empty appName overwrites this, so
        /// GetLogPath, Logout and the log file then use the folder of the most recently given name.
        /// </summary>
        private static string DefaultAppName = "Login.Authentication";
        private static string VarName = "SYLAREL_SESSIONID";
        /// <summary>
        /// Null means no logged-in user; set by both login paths and by a session refresh, and
        /// cleared by Logout or a failed refresh.
        /// </summary>
        internal static UserDetail AutUserData { get; private set; }

        /// <summary>
        /// Clearing the cache first makes the next dialog login open the form instead of
        /// refreshing. GetLogPath creates the folder if absent, so GetFiles does not fail; the
        /// exact name matches at most one file.
        /// </summary>
        public static void Logout()
        {
            AutUserData = null;
            DirectoryInfo directory = new DirectoryInfo(GetLogPath());

            foreach (var file in directory.GetFiles("Login.xml"))
            {
                file.Delete();
            }
        }

        /// <summary>
        /// Headless login with no dialog. When isLogined is false it returns null and leaves
        /// AutUserData untouched, so an earlier user stays cached.
        /// </summary>
        public static UserDetail Login(string Username, string Password)
        {

            // ClientForceIP is the first IPv4 address of the local host, or null through ?. when
            // the host has none.
            var auth = new Authorization()
            {
                ClientForceIP = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork)
                ?.ToString(),
                FireExceptions = true
            };

            auth.Login(Username, Password);
            UserDetail detail = null;
            if (auth.isLogined)
            {
                detail = auth.GetUserDetail(auth.SessionID);
                // The session id is stored on the detail because UpdateSession later refreshes
                // using AutUserData.SessionID.
                detail.SessionID = auth.SessionID;
                AutUserData = detail;
            }

            return detail;
        }
        public static UserDetail Login(IWin32Window Owner, bool rememberMeVisible)
        {
            return mLogin(Owner, rememberMeVisible, true, DefaultAppName, out _);
        }
        public static UserDetail Login(IWin32Window Owner, bool rememberMeVisible, bool rememberCheck)
        {
            return mLogin(Owner, rememberMeVisible, rememberCheck, DefaultAppName, out _);
        }
        /// <summary>
        /// The raw appName is still passed on, so Login(owner, "") opens the form with an empty
        /// name while DefaultAppName keeps its previous value.
        /// </summary>
        public static UserDetail Login(IWin32Window Owner, string appName)
        {
            if (!string.IsNullOrEmpty(appName)) DefaultAppName = appName;
            return mLogin(Owner, true, true, appName, out _);
        }
        public static UserDetail Login(IWin32Window Owner, string appName, bool rememberCheck)
        {
            if (!string.IsNullOrEmpty(appName)) DefaultAppName = appName;

            return mLogin(Owner, true, rememberCheck, appName, out _);
        }
        public static UserDetail Login(IWin32Window Owner, string appName, bool rememberMeVisible, bool rememberCheck)
        {
            if (!string.IsNullOrEmpty(appName)) DefaultAppName = appName;
            return mLogin(Owner, rememberMeVisible, rememberCheck, appName, out _);
        }

        /// <summary>
        /// The out password is what was typed into the dialog, or empty when the session was
        /// refreshed without showing it.
        /// </summary>
        public static UserDetail Login(IWin32Window Owner, string appName, out string password)
        {
            if (!string.IsNullOrEmpty(appName)) DefaultAppName = appName;
            return mLogin(Owner, true, true, appName, out password);
        }
        public static UserDetail Login(IWin32Window Owner, string appName, out string password, bool rememberCheck)
        {
            if (!string.IsNullOrEmpty(appName)) DefaultAppName = appName;
            return mLogin(Owner, true, rememberCheck, appName, out password);
        }
        public static UserDetail Login(IWin32Window Owner, string appName, out string password, bool rememberMeVisible, bool rememberCheck)
        {
            if (!string.IsNullOrEmpty(appName)) DefaultAppName = appName;
            return mLogin(Owner, rememberMeVisible, rememberCheck, appName, out password);
        }
        public static UserDetail Login(IWin32Window Owner)
        {
            return mLogin(Owner, true, true, DefaultAppName, out _);
        }
        /// <summary>
        /// The result is the cached AutUserData rather than anything on auth, so null means neither
        /// the refresh nor the form produced a logged-in user.
        /// </summary>
        private static UserDetail mLogin(IWin32Window Owner, bool rememberMeVisible, bool rememberCheck, string appName, out string password)
        {
            var auth = UpdateSession(Owner, rememberMeVisible, rememberCheck, appName);
            password = "";
            // Tag holds the password typed into the dialog; it stays null when the session was
            // refreshed without showing the form, so password is then empty.
            if (auth != null && auth.Tag != null)
            {
                password = auth.Tag.ToString();
            }

            return AutUserData;
        }
        public static void Initialize()
        {
            AddVariableIfNotExist();
        }
        private static Authorization UpdateSession(IWin32Window Owner, bool rememberMeVisible, bool rememberCheck, string appName)
        {
            var auth = new Authorization()
            {
                ClientForceIP = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork)?.ToString(),
                FireExceptions = true
            };

            try
            {

                if (AutUserData == null)
                {
                    OpenLoginForm(Owner, auth, rememberMeVisible, rememberCheck, appName);
                }
                else
                {
                    auth.RefreshSession(AutUserData.SessionID, null);

                    AutUserData = auth.GetUserDetail(AutUserData.SessionID);
                }
            }
            catch (Exception)
            {
                AutUserData = null;
                OpenLoginForm(Owner, auth, rememberMeVisible, rememberCheck, appName);
            }
            return auth;
        }


        private static void AddVariableIfNotExist()
        {
        }

        /// <summary>
        /// ILoginer handed to the form; it shares the Authorization instance with UpdateSession, so
        /// the session and Tag end up on the same object that mLogin reads. XmlIgnore keeps Auth
        /// out of XML serialization.
        /// </summary>
        private class LoginInfo : ILoginer
        {
            [XmlIgnore]
            internal Authorization Auth { get; private set; }
            /// <summary>
            /// Returns isLogined so the form can decide what to do; AutUserData is set only on
            /// success.
            /// </summary>
            public bool Login(string Username, string Password)
            {
                Auth.Login(Username, Password);

                if (Auth.isLogined)
                {
                    var detail = Auth.GetUserDetail(Auth.SessionID);

                    detail.SessionID = Auth.SessionID;
                    AutUserData = detail;
                }

                return Auth.isLogined;
            }

            public LoginInfo(Authorization auth)
            {
                Auth = auth;
            }
        }

        private static void OpenLoginForm(IWin32Window Owner, Authorization auth, bool rememberMeVisible, bool rememberCheck, string appName)
        {
            var frm = new Sylarel.Modules.src.LogIn.FrmLogIn(appName);
            frm.RememberMeVisibility = rememberMeVisible;
            frm.SecondaryText = auth.ServiceRoot;
            frm.PrimaryText = string.Empty;

            frm.Loginer = new LoginInfo(auth);

            // RememberCheck runs before the AutUserData test below, so anything it changes decides
            // whether the dialog is shown.
            if (rememberCheck)
                frm.RememberCheck();


            // If AutUserData is already set at this point, the dialog is skipped and only a
            // message goes to TexteYaz.
            if (AutUserData == null)
            {
                if (Owner != null)
                    frm.ShowDialog(Owner);
                else
                    frm.ShowDialog();

            }
            else
            {
                TexteYaz("Kullanıcı beni hatırla da kayıtlı bilgiler ile login oldu");
            }

            // Read in both branches; when the dialog was skipped this is whatever the form holds
            // without user input.
            auth.Tag = frm.Password;
        }
        private static void TexteYaz(string message)
        {
        }

        /// <summary>
        /// For example, with DefaultAppName "Login.Authentication" this is the ApplicationData
        /// folder plus "Login.Authentication", created on first use.
        /// </summary>
        private static string GetLogPath()
        {

            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DefaultAppName);
            DirectoryInfo di = new DirectoryInfo(path);


            if (!di.Exists)
            {
                di.Create();
            }

            return di.FullName;
        }
        /// <summary>
        /// Appends to Log.txt a timestamp, the full exception text, then each message down the
        /// InnerException chain. Because exc is reassigned, Source and StackTrace belong to the
        /// innermost exception. Any I/O error is swallowed so logging never throws.
        /// </summary>
        private static void TexteYaz(Exception exc)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(new FileStream(Path.Combine(GetLogPath(), "Log.txt"),
                       FileMode.Append,
                       FileAccess.Write)))
                {
                    sw.WriteLine(DateTime.Now);
                    sw.WriteLine(exc.ToString());
                    sw.WriteLine(exc.Message);
                    while (exc.InnerException != null)
                    {
                        exc = exc.InnerException;
                        sw.WriteLine(exc.Message);
                    }

                    sw.WriteLine("Source:" + exc.Source);
                    sw.WriteLine("StackTrace:" + exc.StackTrace);
                    sw.WriteLine("----------------------------------------");
                }
            }
            catch
            {
            }

        }

    }


}
