// Stand-in for the host installer's types that RegReader uses. The host installer is another
// program; this holds only the members that RegReader and the example call.
using System;
using System.Collections.Generic;

namespace VideoOS.Installer.UI.Framework
{
    /// <summary>
    /// A setup action that the host runs for the page it names.
    /// </summary>
    public abstract class PageSetupActionsBase
    {
        public abstract string PageName { get; }

        public abstract bool BeforeActivatePage(Dictionary<string, string> parameters);
    }
}

namespace VideoOS.Installer.Common
{
    /// <summary>
    /// The installer's values, kept by name.
    /// </summary>
    public static class GlobalData
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetValue(string name, string value, string setBy)
        {
            values[name] = value;
        }

        public static string GetValue(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }
    }
}

namespace VideoOS.Installer.Logging
{
    /// <summary>
    /// The installer's log, written here as one console line a message.
    /// </summary>
    public static class LogManager
    {
        public static void Write(string message)
        {
            Console.WriteLine(message);
        }
    }
}
