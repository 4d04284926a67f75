/*
 * Tests the utilities against an isolated data root. Each test instance creates a temp directory
 * and points XDG_DATA_HOME at it, so the per-user GateManager directory and the files ReadState
 * opens resolve inside it. The tests cover running the installed utility as a separate process,
 * merging feature overrides, writing suppression flags and command-line parsing.
 */
using GateManagerManaged;
using System;
using System.Diagnostics;
using System.IO;
using Utilities;
using Xunit;

namespace GateManager.Utilities.Tests
{
    public class UtilitiesTests
    {
        private readonly string _dataHome = Directory.CreateTempSubdirectory().FullName;

        public UtilitiesTests()
        {
            // The variable is process-wide and is inherited by the process the install test
            // starts, so that process writes into the same temp root.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
        }

        private string ReadState(string name)
        {
            return File.ReadAllText(Path.Combine(_dataHome, "GateManager", name));
        }

        [Fact]
        public void InstalledUtilitySuppressesEAPFeatures()
        {
            string utilities = Directory.CreateDirectory(Path.Combine(_dataHome, "Utilities")).FullName;
            // The runtime config lets dotnet host the utility. The managed library is placed one
            // level up, in the data root itself, but is copied from the test output by file name
            // alone.
            foreach (string file in new[] { "GateManager.Utilities.dll", "GateManager.Utilities.runtimeconfig.json", "../GateManagerManaged.dll" })
            {
                File.Copy(Path.Combine(AppContext.BaseDirectory, Path.GetFileName(file)), Path.Combine(utilities, file));
            }

            Process process = Process.Start("dotnet", Path.Combine(utilities, "GateManager.Utilities.dll"));
            process.WaitForExit();

            Assert.Equal(0, process.ExitCode);
            Assert.Equal("True", ReadState("EAPFeaturesUserSuppressed"));
        }

        [Fact]
        public void OverrideFeatureAddsAGateBesideOneItChanges()
        {
            Version version = new Version(1, 2);
            UtilitiesHelper.OverrideFeature("Product", version, "Changed", true);
            UtilitiesHelper.OverrideFeature("Product", version, "Added", true);
            // Changing a gate after another was added checks that a later override keeps gates
            // already in the file.
            UtilitiesHelper.OverrideFeature("Product", version, "Changed", false);

            FeatureGateSettings settings = FeatureGateSettingsFactory.Instance.Load("Product", version, true);
            Assert.False(settings.FeatureGates["Changed"].UserEnabled);
            Assert.True(settings.FeatureGates["Added"].UserEnabled);
        }

        [Fact]
        public void ProductionSuppressionKeepsTheEAPOne()
        {
            UtilitiesHelper.EAPFeaturesUserSuppressed = true;
            UtilitiesHelper.ProductionFeaturesUserSuppressed = false;

            Assert.Equal("True", ReadState("EAPFeaturesUserSuppressed"));
            Assert.Equal("False", ReadState("ProductionFeaturesUserSuppressed"));
        }

        [Fact]
        public void ParseCommandLineArgsReadsTheThreeValues()
        {
            Assert.True(UtilitiesHelper.ParseCommandLineArgs(new[] { "Product", "1.2", "Gate" }, out var product, out var version, out var featureId));
            // "1.2" is expected to parse as Version(1, 2), and tuple equality compares all three
            // outputs at once.
            Assert.Equal(("Product", new Version(1, 2), "Gate"), (product, version, featureId));
        }

        [Theory]
        [InlineData("Product", "1.2")]
        [InlineData("Product", "1.2", " ")]
        [InlineData("Product", "one", "Gate")]
        public void ParseCommandLineArgsRejects(params string[] args)
        {
            // The rejected inputs are two arguments only, a whitespace-only gate and a version
            // string that does not parse.
            Assert.False(UtilitiesHelper.ParseCommandLineArgs(args, out _, out _, out _));
        }
    }
}
