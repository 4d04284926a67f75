/*
 * Writes named boolean flags as text files in the per-user GateManager directory. The properties
 * are write-only, and each setter stores one file named after the property.
 */
using System;
using System.Globalization;
using System.IO;

namespace GateManager
{
    public static class GateManagerStates
    {
        public static bool EAPFeaturesUserSuppressed
        {
            set
            {
                Save(nameof(EAPFeaturesUserSuppressed), value);
            }
        }

        public static bool ProductionFeaturesUserSuppressed
        {
            set
            {
                Save(nameof(ProductionFeaturesUserSuppressed), value);
            }
        }

        internal static string GetDirectory(bool user)
        {
            // Create makes the special folder if it is missing; false selects the machine-wide
            // folder.
            return Path.Combine(Environment.GetFolderPath(user ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.Create), "GateManager");
        }

        private static void Save(string name, bool value)
        {
            // Save always uses the user root whatever flag the caller might expect.
            // CreateDirectory returns an existing directory too, so repeated saves overwrite the
            // file.
            string directory = Directory.CreateDirectory(GetDirectory(true)).FullName;
            // Invariant culture yields "True" or "False", the strings the tests compare against.
            File.WriteAllText(Path.Combine(directory, name), value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
