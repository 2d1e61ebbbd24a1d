// Does the host installer's part: runs RegReader before its page opens, with NAME=VALUE
// arguments as the page's parameters.
using System;
using System.Collections.Generic;
using ReadRegistry;
using VideoOS.Installer.Common;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (string arg in args)
            {
                string[] pair = arg.Split(new[] { '=' }, 2);
                parameters[pair[0]] = pair.Length > 1 ? pair[1] : "";
            }

            RegReader reader = new RegReader();
            bool opens = reader.BeforeActivatePage(parameters);
            Console.WriteLine("Page: " + reader.PageName);
            Console.WriteLine("Page opens: " + opens);
            Console.WriteLine("TARGETDIR: " + GlobalData.GetValue("TARGETDIR"));
        }
    }
}
