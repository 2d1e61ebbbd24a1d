/*
 * Tests RegReader against a Mono registry kept in a fresh temp folder. The static constructor
 * points Mono at that folder, and each test's constructor clears HKLM\SOFTWARE and resets
 * TARGETDIR, so every test starts from the same state. Each test writes keys with SetKey, calls
 * the page action through Run with an IsXPCO value, and then checks TARGETDIR in GlobalData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using ReadRegistry;
using VideoOS.Installer.Common;
using Xunit;

namespace ReadRegistry.Tests
{
    public class RegReaderTests
    {
        static RegReaderTests()
        {
            // Mono keeps HKLM under this folder and reads it once, at the first registry use.
            string folder = Path.Combine(Path.GetTempPath(), "regreader-tests-" + Guid.NewGuid());
            // A static constructor runs before any instance constructor, so this is set before the
            // first registry access. The new Guid keeps separate runs from sharing keys.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", folder);
        }

        public RegReaderTests()
        {
            // Passing false means no exception is thrown when SOFTWARE does not exist yet.
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
            // The "unset" marker lets a test tell whether TARGETDIR was kept or overwritten.
            GlobalData.SetValue("TARGETDIR", "unset", "test");
        }

        private static void SetKey(string key, string name, string value)
        {
            // CreateSubKey opens the key if it already exists, so repeated calls add values to the
            // same key.
            Registry.LocalMachine.CreateSubKey(key).SetValue(name, value);
        }

        private static bool Run(string isXpco)
        {
            return new RegReader().BeforeActivatePage(new Dictionary<string, string> { { "IsXPCO", isXpco } });
        }

        [Fact]
        public void XpcoTakesInstallPathOfTheWow6432NodeDriverKeyFirst()
        {
            SetKey(@"SOFTWARE\VideoOS\DeviceDrivers", "InstallPath", @"D:\Native");
            Run("TRUE");
            Assert.Equal(@"D:\Native", GlobalData.GetValue("TARGETDIR"));

            // Once both keys exist, the Wow6432Node value is expected to win. The lowercase "true"
            // checks that IsXPCO is matched regardless of case.
            SetKey(@"SOFTWARE\Wow6432Node\VideoOS\DeviceDrivers", "InstallPath", @"D:\Wow");
            Run("true");
            Assert.Equal(@"D:\Wow", GlobalData.GetValue("TARGETDIR"));
        }

        [Fact]
        public void XpeTakesInstallPathOfTheSurveillanceSystemKey()
        {
            SetKey(@"SOFTWARE\SurveillanceSystem", "InstallPath", @"E:\Xpe");
            SetKey(@"SOFTWARE\VideoOS\DeviceDrivers", "InstallPath", @"D:\Drivers");
            Run("false");
            Assert.Equal(@"E:\Xpe", GlobalData.GetValue("TARGETDIR"));
        }

        [Fact]
        public void XpeWithProxySupportTakesXpeInstallPathOrKeepsTargetDirWithoutDriverKey()
        {
            SetKey(@"SOFTWARE\Wow6432Node\SurveillanceSystem", "ProxySupport", "yes");
            SetKey(@"SOFTWARE\Wow6432Node\SurveillanceSystem", "InstallPath", @"E:\Xpe");
            // ProxySupport is set but the driver key is missing, so InstallPath is expected to be
            // ignored.
            Run("false");
            Assert.Equal("unset", GlobalData.GetValue("TARGETDIR"));

            SetKey(@"SOFTWARE\VideoOS\DeviceDrivers", "XpeInstallPath", @"D:\Proxy");
            Run("false");
            Assert.Equal(@"D:\Proxy", GlobalData.GetValue("TARGETDIR"));
        }

        [Fact]
        public void NoKeyLeavesTargetDirAloneAndOpensThePage()
        {
            Assert.True(Run("true"));
            Assert.True(Run("false"));
            Assert.Equal("unset", GlobalData.GetValue("TARGETDIR"));
        }

        [Fact]
        public void AbsentIsXpcoThrows()
        {
            Assert.Throws<KeyNotFoundException>(() => new RegReader().BeforeActivatePage(new Dictionary<string, string>()));
        }
    }
}
