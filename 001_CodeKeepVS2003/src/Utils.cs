using System;
using System.Data;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;

using Microsoft.Office.Core;
using Microsoft.Win32;

using Microsoft.ApplicationBlocks.ExceptionManagement;

namespace CodeKeepVS2003Addin
{
	/// <summary>
	/// Various static utilities used throughout the app.
	/// </summary>
    public sealed class Utils
    {
        /// <summary>
        /// Static members only, so construction is blocked.
        /// </summary>
        private Utils()
        {
        }

        public static string HashIt(string valueToHash)
        {
            // Returns the SHA-1 digest as 40 uppercase hex characters.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(valueToHash, "sha1");
        }

        /// <summary>
        /// Retrieves the value from the specified registry value
        /// </summary>
        /// <param name="name">key of registry value</param>
        /// <returns></returns>
        public static object GetRegistryValue(string name)
        {
            // The key opens read-only and is null until something has been saved, so callers get
            // null.
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\CodeKeep");
            if (registryKey == null)
            {
                return null;
            }
            object value = registryKey.GetValue(name);
            registryKey.Close();
            return value;
        }

        /// <summary>
        /// Sets value of specified value and value name
        /// </summary>
        /// <param name="name">Name of the value inside the registry key</param>
        /// <param name="value">Value</param>
        public static void SetRegistryValue(string name, object value)
        {
            // CreateSubKey opens the key writable, creating it on first save.
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\CodeKeep");
            registryKey.SetValue(name, value);
            registryKey.Close();
        }

        /// <summary>
        /// Assess the current Internet Browser settings 
        /// and returns that configuration as a proxy object.
        /// </summary>
        /// <returns>Configured proxy object.</returns>
        public static WebProxy GetWebServiceProxy()
        {
            WebProxy proxy = null;
            string proxyAddress;
            // check for user's saved proxy settings
            string proxySetting = GetRegistryValue("ProxyUsage") as string;
            // A null or unrecognised setting matches no case and returns null, the same as "None".
            switch (proxySetting)
            {
                case "None" :
                    break;
                case "IE" :
                    proxy = WebProxy.GetDefaultProxy();
                    if (proxy != null)
                    {
                        // The current user's Windows credentials are sent to the
                        // browser-configured proxy.
                        proxy.Credentials = CredentialCache.DefaultCredentials;
                    }
                    break;
                case "Private" :
                    proxyAddress = GetRegistryValue("ProxyPrivateAddress") as string; 
                    object proxyPortSetting = GetRegistryValue("ProxyPrivatePort");
                    // A missing value yields null, which is not String.Empty, and
                    // Convert.ToInt32(null) gives 0. An empty string short-circuits to 0 instead
                    // of reaching Convert. Either way the port falls back to 80 below, so ""
                    // becomes 80 and "8080" stays 8080.
                    int proxyPort = proxyPortSetting as string == String.Empty ? 0 : Convert.ToInt32(proxyPortSetting);
                    if (proxyAddress.StartsWith("http://"))
                    {
                        // WebProxy(host, port) expects a bare host name, so the scheme prefix is
                        // removed before construction.
                        proxyAddress = proxyAddress.Replace("http://", "");
                    }
                    if (proxyPort < 1)
                    {
                        proxyPort = 80;
                    }
                    proxy = new WebProxy(proxyAddress, proxyPort);
                    // Convert.ToBoolean(null) is false, so with no saved flag no credentials are
                    // attached.
                    bool requiresAuthorization = Convert.ToBoolean(GetRegistryValue("ProxyRequiresAuthZ"));
                    if (requiresAuthorization)
                    {
                        string proxyUserName = GetRegistryValue("ProxyUserName") as string;
                        string proxyPassword = GetRegistryValue("ProxyPassword") as string;
                        proxy.Credentials = new NetworkCredential(proxyUserName, proxyPassword);
                    }
                    break;
            }
            return proxy;
        }

        /// <summary>
        /// Converts the name of a language from the form used in the database.
        /// </summary>
        /// <param name="name">Name of the language to convert.</param>
        /// <returns>Converted name.</returns>
        public static string ConvertLanguageFromDB(string name)
        {
            // Matching is case-insensitive, so the "CPP" and "CSharp" produced by
            // ConvertLanguageToDB map back to "C++" and "C#". Other names pass through unchanged.
            // name must be non-null.
            switch (name.ToLower())
            {
                case "cpp":
                    return "C++";
                case "csharp":
                    return "C#";
            }
            return name;
        }

        /// <summary>
        /// Converts the name of a language to the form used by CodeKeep.com.
        /// </summary>
        /// <param name="name">Name of the language to convert.</param>
        /// <returns>Converted name.</returns>
        public static string ConvertLanguageToDB(string name)
        {
            // Matching here is case-sensitive.
            switch (name)
            {
                case "C++":
                    return "CPP";
                case "C#":
                    return "CSharp";
            }
            return name;
        }

    }
}
