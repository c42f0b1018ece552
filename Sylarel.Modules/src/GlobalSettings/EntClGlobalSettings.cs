/*
 * Supplies an options page to the host through ISylarelOptionsCallback. CreateForm builds a
 * UcGlobalSettings control and puts it inside the native window the host passes, and Resize keeps
 * it filling that window. FreeForm either writes the chosen service, project, template and file
 * options into the active drawing or clears them, then disposes the control. Resize and FreeForm
 * use the field that CreateForm sets, so they must be called after it, and FreeForm ends the
 * page's life.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZenbeRex.DataTransfer;
using ZenbeRex.DataTransfer.src;
using Sylarel.Modules.src.Utils;
using Sylarel.Interop.Extensions.NcApi;
using Sylarel.Core.Win32;
using Sylarel.Interop.NcApi;
using Sylarel.Interop;

namespace Sylarel.Modules.src.GlobalSettings
{
	public class EntClGlobalSettings : ISylarelOptionsCallback
	{
        /// <summary>
        /// The localized page title is the two localized strings joined by a backslash, computed
        /// once when the class is first used.
        /// </summary>
        static internal string PARAM_TITLE = MultiLang.ml.ml_string(46, "Aktif Proje") + @"\" + MultiLang.ml.ml_string(47, "Enterprise Client Ayarları");
        private UcGlobalSettings ucGlobalSettings = null;

        #region ISylarelOptionsCallback Members

        /// <summary>
        /// SetParent embeds the managed control in the host's window by handle. Reading Handle
        /// creates the control's window if it does not exist yet.
        /// </summary>
        public void CreateForm(IntPtr WND)
        {
            ucGlobalSettings = new UcGlobalSettings();
            ucGlobalSettings.Dock = DockStyle.Fill;
            User32.SetParent(ucGlobalSettings.Handle, WND);
        }

        public IntPtr DLLInstance()
        {
            return Marshal.GetHINSTANCE(this.GetType().Module);
        }

        public void DoHelp()
        {
            return;
        }

        public int FreeForm(int modalresult)
        {
            // Only a result of 1 writes anything; any other result drops the edits and leaves the
            // drawing's settings as they were.
            if (modalresult == 1)
            {
                // Settings are saved only when service, project and template are all set (the page
                // gives an unnamed project or template when none is selected). Otherwise the
                // drawing's "ZenbeRex" property, the one CmdCheckOut reads, is overwritten with an
                // empty value.
                if (!string.IsNullOrEmpty(ucGlobalSettings.ServiceUrl) && !string.IsNullOrEmpty(ucGlobalSettings.Project.Name) && !string.IsNullOrEmpty(ucGlobalSettings.Template.Name))
                {
                    EntClSettings.SaveToActiveNCZ(new EntClSettings(this.ucGlobalSettings.ServiceUrl, ucGlobalSettings.Project, this.ucGlobalSettings.Template) { FileAfterCheckOut = ucGlobalSettings.FileAfterCheckOut, FileBeforeCheckIn = ucGlobalSettings.FileBeforeCheckIn });
                }
                else
                {
                    SylarelApplication.Current.Sylarel.SetProp("ZenbeRex", "");
                }
            }
            // The page is made again by the next CreateForm.
            ucGlobalSettings.Dispose();
            ucGlobalSettings = null;
            return 0;
        }

        public int GetParam(int ParamCode, ref string Value, IntPtr p)
        {
            return 0;
        }

        public void Resize(int W, int H)
        {
            ucGlobalSettings.SetBounds(0, 0, W, H);
        }

        public DelphiReturnString ResourceBMPName()
        {
            return "ENTCLSETTINGS_16x16";
        }

        public int SetParam(int ParamCode, string Value, IntPtr p)
        {
            return 0;
        }

        public string Title()
        {
            return PARAM_TITLE;
        }
        #endregion ISylarelOptionsCallback Members
    }
}
