/*
 * Exposes the executing assembly's version as a "major.minor.build.revision" string and falls back
 * to Version.ToString if formatting throws.
 */
using System;
using System.Reflection;

namespace MELDADEX.APP.Core
{
    public static class SharedData
    {
        public static string Version
        {
            get
            {
                // GetExecutingAssembly is the assembly holding this code, not necessarily the host
                // application.
                var ver = Assembly.GetExecutingAssembly().GetName().Version;

                string version;
                try
                {
                    version = string.Format("{0}.{1}.{2}.{3}", ver.Major, ver.Minor, ver.Build, ver.Revision);
                }
                catch
                {
                    version = ver.ToString();
                }
                return version;
            }
        }
    }
}
