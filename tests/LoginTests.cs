/*
 * Drives sign-in both through the login dialog and without it. Logining.Login with a window opens
 * a modal dialog, so it is started through Host.Begin without waiting, and SignIn then fills and
 * submits that dialog from the test thread. Every test begins and ends signed out with no
 * remembered-login file, so one test's saved user never fills another test's dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AuthorizationManager.NCAuth;
using DevExpress.XtraEditors;
using Login.Authentication;
using Sylarel.Modules.src.LogIn;
using Xunit;

namespace Tests
{
    public class LoginTests : IDisposable
    {
        /// <summary>
        /// The remember-me file, kept in roaming application data.
        /// </summary>
        private static readonly string Remembered = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sylarel", "ZenbeRex", "ZenbeRex.LoginAuthentication.xml");

        public LoginTests()
        {
            Logining.Logout();
            File.Delete(Remembered);
        }

        public void Dispose()
        {
            Logining.Logout();
            File.Delete(Remembered);
        }

        /// <summary>Fills the open login dialog and presses Connect.</summary>
        internal static Form SignIn(string user, string password, bool? remember = null)
        {
            // WaitForm polls every 100 ms for up to 20 seconds for a visible FrmLogIn.
            Form dialog = Host.WaitForm("FrmLogIn");
            Host.Ui(() =>
            {
                var login = Host.Control<UcLogIn>(dialog, "ucLogIn");
                login.UserName = user;
                login.Password = password;
                // Null leaves the checkbox as the dialog set it, which may be ticked from a
                // remembered login.
                if (remember.HasValue) Host.Control<CheckEdit>(dialog, "chkRememberMe").Checked = remember.Value;
                login.BtnConnect.PerformClick();
            });
            return dialog;
        }

        [Fact]
        public void DialogSignsIn()
        {
            var user = Host.Begin(() => Logining.Login(Host.Window));
            SignIn("demo", "demo");
            // Waiting first makes sure the dialog closed and Login returned before the user is
            // read.
            user.WaitResult();
            Assert.Equal("demo", user.WaitResult().UserName);
            Assert.False(string.IsNullOrEmpty(user.WaitResult().SessionID));
        }

        [Fact]
        public void SignInWithoutDialogAndSignOut()
        {
            string saved = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Login.Authentication", "Login.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(saved));
            // Puts a Login.xml in place that Logout must remove.
            File.WriteAllText(saved, "<Login />");
            // A wrong password without a dialog gives null rather than an exception.
            Assert.Null(Logining.Login("demo", "wrong"));
            UserDetail user = Logining.Login("demo", "demo");
            Assert.Same(user, Logining.AutUserData);
            Logining.Logout();
            Assert.Null(Logining.AutUserData);
            Assert.False(File.Exists(saved));
        }

        [Fact]
        public void WrongPasswordShowsTheLabelAndKeepsTheDialog()
        {
            var user = Host.Begin(() => Logining.Login(Host.Window));
            Form dialog = SignIn("demo", "wrong");
            // After a refused password the dialog stays open and shows its error label.
            Assert.True(Host.Ui(() => dialog.Visible && Host.Control<LabelControl>(dialog, "lblUserOrPasswordError").Visible));
            Assert.Null(Logining.AutUserData);
            Host.Ui(() => dialog.Close());
            // Closing the dialog ends Login with null.
            Assert.Null(user.WaitResult());
        }

        [Fact]
        public void RememberMeSavesAndFillsTheNextDialog()
        {
            var first = Host.Begin(() => Logining.Login(Host.Window));
            SignIn("ayse", "gizli", remember: true);
            first.WaitResult();
            Assert.Contains("<UserName>ayse</UserName>", File.ReadAllText(Remembered));
            // The file holds the user name but not the password's plain text.
            Assert.DoesNotContain("gizli", File.ReadAllText(Remembered));

            Logining.Logout();
            var second = Host.Begin(() => Logining.Login(Host.Window));
            Form dialog = Host.WaitForm("FrmLogIn");
            // The next dialog comes up with both user name and password filled in, though the file
            // lacks the password's plain text.
            Assert.Equal("ayse/gizli", Host.Ui(() => Host.Control<UcLogIn>(dialog, "ucLogIn").UserName + "/" + Host.Control<UcLogIn>(dialog, "ucLogIn").Password));
            // Unticking remember on this sign-in deletes the file.
            SignIn("ayse", "gizli", remember: false);
            Assert.Equal("ayse", second.WaitResult().UserName);
            Assert.False(File.Exists(Remembered));
        }

        [Fact]
        public void LaterCallsRefreshTheSessionAndAnUnknownSessionAsksAgain()
        {
            UserDetail user = Logining.Login("demo", "demo");
            // Host.Ui waits for Login directly, which works only because a live session returns at
            // once with the same session and opens no dialog.
            Assert.Equal(user.SessionID, Host.Ui(() => Logining.Login(Host.Window)).SessionID);

            // A session the server does not know makes the next Login open the dialog again and
            // end with a new session.
            Logining.AutUserData.SessionID = "unknown";
            var again = Host.Begin(() => Logining.Login(Host.Window));
            SignIn("demo", "demo");
            Assert.NotEqual("unknown", again.WaitResult().SessionID);
        }
    }
}
