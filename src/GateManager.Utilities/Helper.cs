/*
 * Command-line helpers for a feature gate utility. They parse a product, version and feature ID
 * triple and override one feature gate's user flag in saved settings. They also pass suppression
 * flags on to GateManager.GateManagerStates. Process-wide hooks print unhandled exceptions to the
 * console and resolve missing assemblies from the folder above the one holding this assembly.
 */
using GateManagerManaged;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Utilities
{
    class UtilitiesHelper
    {
        /// <summary>
        /// Parent of the folder holding this assembly: an assembly in C:\gm\bin gives C:\gm.
        /// </summary>
        private static string _gateManagerDirectory = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        
        public static void OverrideFeature(string product, Version version, string featureId, bool enabled)
        {
            FeatureGateSettings settings = FeatureGateSettingsFactory.Instance.Load(product, version, true);
            // A missing featureId first gets a default entry, so the indexer below cannot throw.
            // Only UserEnabled is changed, and then the whole settings object is saved with the
            // same arguments it was loaded with.
            if (!settings.FeatureGates.ContainsKey(featureId))
            {
                settings.FeatureGates.Add(featureId, new FeatureGateSetting());
            }
            settings.FeatureGates[featureId].UserEnabled = enabled;

            FeatureGateSettingsFactory.Instance.Save(product, version, true, settings);
        }

        /// <summary>
        /// Write-only: the value goes straight to GateManagerStates.
        /// </summary>
        public static bool EAPFeaturesUserSuppressed
        {
            set
            {
                GateManager.GateManagerStates.EAPFeaturesUserSuppressed = value;
            }
        }

        public static bool ProductionFeaturesUserSuppressed
        {
            set
            {
                GateManager.GateManagerStates.ProductionFeaturesUserSuppressed = value;
            }
        }

        /// <summary>
        /// Succeeds only when the first three arguments are non-blank and the second parses as a
        /// Version. Extra arguments are ignored, and on failure the outputs keep their empty
        /// defaults. For example, Foo 1.2 bar gives product Foo, version 1.2 and feature bar.
        /// </summary>
        public static bool ParseCommandLineArgs(string[] args, out string product, out Version version, out string featureId)
        {
            product = string.Empty;
            version = new Version();
            featureId = string.Empty;

            if (args.Length < 3)
            {
                return false;
            }

            for (int i = 0; i < 3; i++)
            {
                if (string.IsNullOrWhiteSpace(args[i]))
                {
                    return false;
                }
            }
            if (!Version.TryParse(args[1], out var parsedVersion))
            {
                return false;
            }
            version = parsedVersion;
            product = args[0];
            featureId = args[2];
            return true;
        }

        public static void RegisterUnhandledExceptionHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
        }

        private static void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Console.WriteLine(e.ExceptionObject.ToString());
        }

        public static void RegisterAssemblyResolver()
        {
            // Note that this must be triggered before any other GateManager APIs are triggered, in order for the AssemblyResolve
            // event to trigger properly, as managed assemblies are loaded on demand.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
        }

        private static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            // Parse out name by removing anything after the comma
            string name = args.Name.Substring(0, args.Name.IndexOf(",", StringComparison.Ordinal));

            return Assembly.LoadFrom(string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}.dll", _gateManagerDirectory, Path.DirectorySeparatorChar, name));
        }
    }
}
