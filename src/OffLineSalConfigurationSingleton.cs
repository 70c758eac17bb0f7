using System;
using System.Collections.Generic;
using System.IO;
using Rendario.Common.Metadata;

namespace Rendario.Applications.SAL.Infrastructure
{
    /// <summary>
    /// The one offline SAL configuration, read once from OffLineSalConfiguration.ini beside the assembly.
    /// </summary>
    public sealed class OffLineSalConfigurationSingleton : ISALConfiguration
    {
        private const string ConfigurationFileName = "OffLineSalConfiguration.ini";

        private static readonly Lazy<OffLineSalConfigurationSingleton> Instance =
            new Lazy<OffLineSalConfigurationSingleton>(ReadConfiguration);

        private OffLineSalConfigurationSingleton(IList<DetectorType> detectors)
        {
            this.Detectors = detectors;
        }

        /// <summary>
        /// The fitted detector types in file order; a type listed twice is kept twice.
        /// </summary>
        public IList<DetectorType> Detectors { get; private set; }

        public static OffLineSalConfigurationSingleton GetConfiguration()
        {
            return Instance.Value;
        }

        private static OffLineSalConfigurationSingleton ReadConfiguration()
        {
            // CodeBase is where the assembly was loaded from, also when a test runner shadow-copies it.
            var folder = Path.GetDirectoryName(new Uri(typeof(OffLineSalConfigurationSingleton).Assembly.CodeBase).LocalPath);
            var detectors = new List<DetectorType>();
            foreach (var line in File.ReadAllLines(Path.Combine(folder, ConfigurationFileName)))
            {
                var parts = line.Split(new[] { '=' }, 2);
                if (parts.Length == 2 && parts[0].Trim() == "Detector")
                {
                    detectors.Add((DetectorType)Enum.Parse(typeof(DetectorType), parts[1].Trim()));
                }
            }

            return new OffLineSalConfigurationSingleton(detectors.AsReadOnly());
        }
    }
}
