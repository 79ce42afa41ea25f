/*
 * Finds an installed program's executable by reading the default value of its App Paths key under
 * HKEY_LOCAL_MACHINE. Any failure becomes one exception that names the program in a readable form.
 */
using System;
using Microsoft.Win32;

namespace FilmConverter
{
    public static class AppPathHelper
    {
        public static string GetAppPath(string name, string friendlyName)
        {
            try
            {
                // RegistryView.Default follows the process bitness, so a 32-bit process reads the
                // 32-bit view of the registry.
                using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    var appKey = string.Format("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\{0}", name);

                    using (var key = hklm.OpenSubKey(appKey))
                    {
                        // An empty value name reads the key's default value. If the key is absent,
                        // OpenSubKey gives null and this call throws, which the catch wraps as
                        // well.
                        return (string)key.GetValue("");
                    }
                }
            }
            catch (Exception e)
            {
                throw new UnableToResolveAppPathException(friendlyName, e);
            }
        }

        public class UnableToResolveAppPathException : Exception
        {
            public UnableToResolveAppPathException(string name, Exception inner) 
                : base(string.Format("Unable to find app path for '{0}'. Please check that it is installed correctly.", name), inner)
            {

            }
        }
    }
}
