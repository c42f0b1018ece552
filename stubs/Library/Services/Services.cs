// Stand-ins for outside services and helper libraries: the sign-in service (AuthorizationManager),
// the parameter server (ParameterManager), the translation library (MultiLang) and the UI helpers
// (NETUtils). Accounts and parameter values come from the host program's config file.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using AuthorizationManager.NCAuth;
using Sylarel.Interop;

namespace AuthorizationManager.NCAuth
{
    public class UserDetail
    {
        public string UserName { get; set; }
        public string SessionID { get; set; }
    }
}

namespace AuthorizationManager
{
    /// <summary>
    /// Sign-in stand-in: accounts are the "Accounts" setting ("user:password;..."), none built in.
    /// Sessions are kept for the process, so any instance finds them.
    /// </summary>
    public class Authorization
    {
        private static readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();

        public string ClientForceIP { get; set; }
        public bool FireExceptions { get; set; }
        public bool isLogined { get; private set; }
        public string SessionID { get; private set; }
        public object Tag { get; set; }
        public string ServiceRoot { get { return ConfigurationManager.AppSettings["AuthServiceRoot"]; } }

        public void Login(string userName, string password)
        {
            isLogined = (ConfigurationManager.AppSettings["Accounts"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(account => account == userName + ":" + password);
            SessionID = isLogined ? Guid.NewGuid().ToString("N") : null;
            if (isLogined)
            {
                lock (Sessions) Sessions[SessionID] = userName;
            }
        }

        public UserDetail GetUserDetail(string sessionId)
        {
            return new UserDetail { UserName = UserOf(sessionId), SessionID = sessionId };
        }

        public void RefreshSession(string sessionId, object options)
        {
            UserOf(sessionId);
        }

        private static string UserOf(string sessionId)
        {
            lock (Sessions)
            {
                string user;
                if (sessionId == null || !Sessions.TryGetValue(sessionId, out user)) throw new UnauthorizedAccessException("Oturum bulunamadı.");
                return user;
            }
        }
    }
}

namespace ParameterManager
{
    public class ParameterItem
    {
        private readonly string _value;
        internal ParameterItem(string value) { _value = value; }
        public bool IsDefined { get { return _value != null; } }
        public string GetString(string defaultValue) { return _value ?? defaultValue; }
    }

    /// <summary>Parameter-server stand-in: the value of "Group/Name" is the host config's setting of that key.</summary>
    public class Parameter
    {
        private readonly string _group;
        public Parameter(string group) { _group = group; }
        public IWebProxy Proxy { get; set; }
        public ParameterItem GetParam(string name) { return new ParameterItem(ConfigurationManager.AppSettings[_group + "/" + name]); }
    }
}

namespace MultiLang
{
    public static class ml
    {
        public static string ml_string(int id, string text) { return text; }
    }
}

namespace NETUtils.Threading
{
    public static class Utils
    {
        /// <summary>Runs the action on the main window's thread; waits for it unless async.</summary>
        public static void CallOnUIThread(Action action, bool async)
        {
            Control window = SylarelApplication.MainWindow;
            if (window == null || !window.InvokeRequired) action();
            else if (async) window.BeginInvoke(action);
            else window.Invoke(action);
        }
    }
}

namespace NETUtils.GUI.Utils.MessageBoxEx
{
    public enum MessageBoxExIcon { None, Question, Information, Warning, Error }

    public static class MessageBoxNET
    {
        public static DialogResult Show(IWin32Window owner, string caption, string text, MessageBoxButtons buttons, MessageBoxExIcon icon)
        {
            var icons = new[] { MessageBoxIcon.None, MessageBoxIcon.Question, MessageBoxIcon.Information, MessageBoxIcon.Warning, MessageBoxIcon.Error };
            return MessageBox.Show(owner, text, caption, buttons, icons[(int)icon]);
        }
    }
}
