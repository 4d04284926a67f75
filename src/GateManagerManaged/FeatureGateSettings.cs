/*
 * Stores feature gate settings as a JSON file per product and version, under a per-user or
 * machine-wide GateManager root chosen by the user flag. Load and Save both build their path
 * through GetPath, so equal arguments address the same file. A missing file loads as an empty gate
 * map.
 */
using GateManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GateManagerManaged
{
    public class FeatureGateSetting
    {
        public bool UserEnabled { get; set; }
    }

    public class FeatureGateSettings
    {
        public Dictionary<string, FeatureGateSetting> FeatureGates { get; set; } = new Dictionary<string, FeatureGateSetting>();
    }

    public class FeatureGateSettingsFactory
    {
        public static FeatureGateSettingsFactory Instance { get; } = new FeatureGateSettingsFactory();

        public FeatureGateSettings Load(string product, Version version, bool user)
        {
            string path = GetPath(product, version, user);
            return File.Exists(path) ? JsonSerializer.Deserialize<FeatureGateSettings>(File.ReadAllText(path)) : new FeatureGateSettings();
        }

        public void Save(string product, Version version, bool user, FeatureGateSettings settings)
        {
            string path = GetPath(product, version, user);
            // WriteAllText does not create folders, so the product and version folders are created
            // first.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(settings));
        }

        private static string GetPath(string product, Version version, bool user)
        {
            // For product "Product", version 1.2 and user true, this gives <local app
            // data>/GateManager/Product/1.2/FeatureGates.json.
            return Path.Combine(GateManagerStates.GetDirectory(user), product, version.ToString(), "FeatureGates.json");
        }
    }
}
