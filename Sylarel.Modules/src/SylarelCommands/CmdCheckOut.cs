/*
 * Runs the ENTERPRISE CLIENT CHECKOUT command. It takes a file path from the command text, has the
 * host scan that file, and for a ZenbeRex property found there rebuilds the client settings and
 * performs a checkout through ClientOperations.
 */
using System;
using ZenbeRex.DataTransfer;
using ZenbeRex.DataTransfer.src;
using Sylarel.Interop;
using Sylarel.Modules.src.Operators;
using Sylarel.Interop.NcApi;
using Sylarel.Modules.src.Utils;
using System.IO;
using System.Runtime.InteropServices;
using Sylarel.Workflow;

namespace Sylarel.Modules.src.SylarelCommands
{
    class CmdCheckOut : SylarelModuleCommand
    {
        const string _name = "ENTERPRISE CLIENT CHECKOUT";
        public const string CommandParserSyntax = "ENTERPRISE CLIENT CHECKOUT <Şablon Dosyası Konumu:TemplateFilePath:filename>|";

        public override string Name
        {
            get { return _name; }
        }

        protected override void OnRegisterArguments()
        {
            return;
        }

        protected override CommandResult OnExecute(SylarelCommandEventArgs e)
        {
            string scanFilePath = "";
            // Removes the command name, trims and splits on "|". For example, "ENTERPRISE CLIENT
            // CHECKOUT C:\a.ncz|" gives ["C:\a.ncz", ""], and the first part is used as the path.
            string[] split = e.CommandText.Replace(_name, "").Trim().Split(new string[] { "|" }, StringSplitOptions.None);
            if (split.Length > 0)
            {
                scanFilePath = split[0];
                if (!File.Exists(scanFilePath))
                {
                    return CommandResult.InvalidFileFormat;
                }
                else
                {
                    SylarelScanLoaderCallBack scanloaderCallBack = new SylarelScanLoaderCallBack();
                    scanloaderCallBack.PropertyFounded += new SylarelScanLoaderCallBack.NCZPropertyFoundHandler(callBack_PropertyFounded);
                    SylarelApplication.Current.Sylarel.ScanFile(scanFilePath, scanloaderCallBack);
                    // Success is returned whether or not a ZenbeRex property was found or the
                    // checkout worked; checkout failures surface only as a message box from the
                    // callback.
                    return CommandResult.Success;
                }
            }

            return CommandResult.InvalidParameter;
        }

        /// <summary>
        /// Called for each property found in the scanned file. Only "ZENBEREX", matched
        /// case-insensitively, starts a checkout.
        /// </summary>
        private bool callBack_PropertyFounded(string name, int size, IntPtr p)
        {
            if (name.ToUpper() == "ZENBEREX")
            {
                // The value is read as size ANSI bytes and parsed as settings XML. Its service URL
                // is copied to the shared transfer object, and the template's BaseMap is cleared
                // before the checkout runs.
                string value = Marshal.PtrToStringAnsi(p, size);
                EntClUtils.CvsDataTransfer.Settings = EntClSettings.GetFromXML(value);
                EntClUtils.CvsDataTransfer.ServiceUrl = EntClUtils.CvsDataTransfer.Settings.ServiceURL;
                EntClUtils.CvsDataTransfer.Settings.Template.BaseMap = null;
                ISylarelRunResult result = ClientOperations.DoCheckout(EntClUtils.CvsDataTransfer, false);
                // A failed checkout with an empty message shows nothing.
                if (!result.Success && !string.IsNullOrEmpty(result.Message))
                {
                    FormMessage.Show(result.Message, CVSMessageIcon.Error);
                }
            }
            return false;
        }
    }
}
