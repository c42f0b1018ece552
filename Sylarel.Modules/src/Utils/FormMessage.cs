/*
 * Shows a modal message window with an icon, for either plain text or an exception. The static
 * Show helpers create the form, show it over the application's main window and dispose it. Every
 * public constructor funnels into the protected one, which logs any exception, picks the text to
 * display and sets the image from the icon.
 */
using System;
using System.Windows.Forms;
using Sylarel.Interop;
using Sylarel.Windows.Forms;
namespace Sylarel.Modules.src.Utils
{
    internal partial class FormMessage : SylarelForm
    {
        private string cvMessage;
        private CVSMessageIcon cvIcon;
        internal static void Show(Exception e)
        {
            Show(null, e, CVSMessageIcon.Warning);
        }

        internal static void Show(string message, CVSMessageIcon icon)
        {
            Show(message, null, icon);
        }

        private static void Show(string message, Exception e, CVSMessageIcon icon)
        {
            // The using block disposes the form once the modal dialog returns.
            using(FormMessage form = new FormMessage(message,e,icon))
            {
                form.ShowDialog(SylarelApplication.MainWindow);
            }
        }

        public FormMessage(string message)
            : this(message, null, CVSMessageIcon.Information)
        {
        }

        public FormMessage(string message, CVSMessageIcon icon)
            : this(message, null, icon)
        {
        }

        public FormMessage(Exception e)
            : this(null, e, CVSMessageIcon.Warning)
        {
        }

        public FormMessage(Exception e , CVSMessageIcon icon)
            : this(null, e, icon)
        {
        }

        protected FormMessage(string message,Exception e , CVSMessageIcon icon)
        {
            InitializeComponent();
            // The footer shows the Cancel button; clicking it closes the dialog with
            // DialogResult.OK.
            Footer[FormFooterPanel.ButtonType.Cancel].DialogResult = DialogResult.OK;
            cvMessage = message;
            if (e != null)
            {
                UserHelper.WriteToLog(e);
                Logs.WriteEntry(e);

                // The innermost exception's message replaces any given text: an outer exception
                // wrapping one whose message is "File not found" displays "File not found".
                Exception ex = e;
                while (ex.InnerException != null)
                ex = ex.InnerException;
                cvMessage = ex.Message;
            }

            cvIcon = icon;
            txtMessage.Text = cvMessage;

            // Icon values outside these three cases leave the image from the designer resources.
            switch (cvIcon)
            {
                case CVSMessageIcon.Error:
                    cntImage.Image = Properties.Resources.error;
                    break;
                case CVSMessageIcon.Warning:
                    cntImage.Image = Properties.Resources.warning;
                    break;
                case CVSMessageIcon.Information:
                    cntImage.Image = Properties.Resources.information;
                    break;
            }
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
