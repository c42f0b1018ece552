/*
 * Gathers the web service addresses the module can query and holds a few shared helpers.
 * GetServiceURLs builds the address list from a semicolon-separated server list read through
 * GetServerURLs, then adds profile history entries that are not already present, and uses the
 * ServiceURL app setting only when nothing was found. CvsDataTransfer lazily creates one shared
 * SylarelDataTransfer, and ValidateResponse turns a non-empty "exception" response header into an
 * Exception.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Linq;

using Sylarel.Topology;
using Sylarel.Core;



using ZenbeRex.DataTransfer;
using ParameterManager;


namespace Sylarel.Modules.src.Utils
{
    class EntClUtils
    {
        public static string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Static field initializers run in declaration order, so BaseDirectory is already set when
        /// this concatenation runs.
        /// </summary>
        public static string EntClDirectory = BaseDirectory + @"MODUL\ZenbeRex\";

        static SylarelDataTransfer _cvsDataTransfer = null;
        public static SylarelDataTransfer CvsDataTransfer
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_cvsDataTransfer == null)
                {
                    _cvsDataTransfer = new SylarelDataTransfer();
                }
                return _cvsDataTransfer;
            }
        }

        /// <summary>
        /// Read once per process and cached, even when empty. Parameter changes are picked up only
        /// after a restart; a lookup that throws caches nothing.
        /// </summary>
        static List<string> _serverURLs = null;

        private static string[] GetServerURLs()
        {
            if (_serverURLs == null)
            {
                var serverURLs = new List<string>();

                Parameter p = new Parameter("CVS_SERVISLERI");
                // Get Default Proxy
                var proxy = WebProxy.GetDefaultProxy();
                // The default proxy carries the process's default credentials and is handed to the
                // parameter object before the lookup.
                proxy.Credentials = CredentialCache.DefaultCredentials;
                p.Proxy = proxy;

                ParameterItem parameterItem = p.GetParam("Sunucu Listesi");
                if (parameterItem.IsDefined)
                {
                    serverURLs.AddRange(parameterItem.GetString(string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }
                _serverURLs = serverURLs;
            }

            // ToArray returns a new array, so callers cannot change the cached list through it.
            return _serverURLs.ToArray();
        }

        public static List<string> GetServiceURLs()
        {
            List<string> list = new List<string>();

            try
            {
                foreach (var item in GetServerURLs())
                {
                    list.Add(item + (item.EndsWith("/") ? "" : "/") + "NCWebgisService.asmx");
                }

                // History entries are added as stored, without the service suffix, and only when
                // an identical string is not already in the list.
                List<string> profileUrls = SylarelHistory.Get("EntCl.ServiceUrl");

                foreach (var item in profileUrls)
                {
                    if (!list.Contains(item))
                    {
                        list.Add(item);
                    }
                }
            }
            catch
            {
            }

            // An exception from the server list or the history is swallowed, and whatever was
            // added before it is kept. The config value is used only when the list ended up empty.
            if (list.Count == 0 && !string.IsNullOrEmpty(ConfigurationSettings.AppSettings["ServiceURL"]))
            {
                list.Add(ConfigurationSettings.AppSettings["ServiceURL"]);
            }

            return list;
        }

        internal static bool ValidateResponse(WebClient c, out Exception error)
        {
            // A null client or missing headers count as valid. Only a non-empty "exception" header
            // makes the response invalid, with its text as the error message.
            if (c != null && c.ResponseHeaders != null)
            {
                string errorMsg = c.ResponseHeaders["exception"];
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    error = new Exception(errorMsg);
                    return false;
                }
            }

            error = null;
            return true;
        }

        internal class SylarelDataType
        {
            internal const string SYLAREL_VOID_DATATYPE = "Sylarel Void";  

            internal static string SYLAREL_SPATIAL_TABLE
            {
                get
                {
                    return "413c145c-8ec8-4efb-8abb-bf8d67284dc9";
                }
            }
        }
    }
}
