/*
 * Before the page named here is activated, reads an install path from the local machine registry
 * and, when one is found, stores it as TARGETDIR in GlobalData. The IsXPCO parameter picks which
 * product's keys are read. For each key, the Wow6432Node location is tried first and the native
 * location second. When no path is found, TARGETDIR is left untouched.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using VideoOS.Installer.UI.Framework;
using VideoOS.Installer.Common;
using VideoOS.Installer.Logging;


namespace ReadRegistry
{
    public class RegReader : PageSetupActionsBase
    {
        public override string PageName
        {
            get { return "EulaPage"; }
        }

        /// <summary>
        /// Returns the path value as a string, or null if neither key location exists or the value
        /// is absent. Example: with isXPCO false and ProxySupport "yes", the result is
        /// DeviceDrivers\XpeInstallPath rather than SurveillanceSystem\InstallPath.
        /// </summary>
        private string ReadRegistryKey(bool isXPCO)
        {
            RegistryKey rk = Registry.LocalMachine;
            object keyValue = null;

            try
            {
                if (isXPCO)
                {
                    LogManager.Write("ReadRegistryKey, XPCO");
                    rk = rk.OpenSubKey("SOFTWARE\\Wow6432Node\\VideoOS\\DeviceDrivers");

                    if (rk == null)
                    {
                        rk = Registry.LocalMachine;
                        rk = rk.OpenSubKey("SOFTWARE\\VideoOS\\DeviceDrivers");
                    }

                    if (rk != null)
                    {
                        keyValue = rk.GetValue("InstallPath");
                    }
                }
                else
                {
                    LogManager.Write("ReadRegistryKey, XPE");
                    rk = rk.OpenSubKey("SOFTWARE\\Wow6432Node\\SurveillanceSystem");

                    if (rk == null)
                    {
                        rk = Registry.LocalMachine;
                        rk = rk.OpenSubKey("SOFTWARE\\SurveillanceSystem");
                    }

                    if (rk != null)
                    {
                        keyValue = rk.GetValue("ProxySupport");

                        // Exact, case-sensitive match, so "Yes" or a missing value falls back to
                        // the older InstallPath under SurveillanceSystem.
                        if ((String)keyValue == "yes")
                        {
                            LogManager.Write("ReadRegistryKey, XPE with proxy support");

                            // Closes the SurveillanceSystem key before rk is reassigned, because
                            // the finally block only closes whichever key rk holds last.
                            rk.Close();
                            rk = Registry.LocalMachine;
                            rk = rk.OpenSubKey("SOFTWARE\\Wow6432Node\\VideoOS\\DeviceDrivers");

                            if (rk == null)
                            {
                                rk = Registry.LocalMachine;
                                rk = rk.OpenSubKey("SOFTWARE\\VideoOS\\DeviceDrivers");
                            }

                            if (rk != null)
                            {
                                keyValue = rk.GetValue("XpeInstallPath");
                            }
                            else
                            {
                                // Null, as not found, so TARGETDIR keeps its default.
                                keyValue = null;
                            }
                        }
                        else
                        {
                            LogManager.Write("ReadRegistryKey, XPE old way");
                            keyValue = rk.GetValue("InstallPath");
                        }
                    }
                }
            }
            catch
            {

            }
            finally
            {
                if (rk != null)
                {
                    rk.Close();
                }
            }

            LogManager.Write("ReadRegistryKey, InstallPath = " + (String)keyValue);
            return (String)keyValue;
        }

        public override bool BeforeActivatePage(Dictionary<string, string> parameters)
        {
            LogManager.Write("ReadRegistry: BeforeActivatePage");
            // The indexer throws if IsXPCO is absent, and only "true", in any case, selects the
            // XPCO keys.
            String isXpcoString = parameters["IsXPCO"];
            string installPath = ReadRegistryKey(isXpcoString.Equals("true", StringComparison.OrdinalIgnoreCase));
            if (installPath != null)
            {
                LogManager.Write("ReadRegistry: Path found, setting value");
                GlobalData.SetValue("TARGETDIR", installPath, "RegReader:BeforeActivatePage()"); 
            }
            else
            {
                LogManager.Write("ReadRegistry: Path not found");
            }


            // Activation proceeds whether or not a path was found.
            return true;
        }
    }
}
