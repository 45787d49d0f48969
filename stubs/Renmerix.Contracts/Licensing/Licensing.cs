// Stand-in for the outside licensing service (Renmerix.Engine.Licensing and its types): a licence
// server cannot be had here, so this stand-in refuses every licence.
using System.Security.Cryptography;
using System.Text;
using Renmerix.CSContracts.LicensingTypes;
using Renmerix.FSContracts.LicensingTypes;

namespace Renmerix.CSContracts.LicensingTypes
{
    public partial class EnvironmentInfo
    {
        public EnvironmentInfo(string version, string productId, string machineName, string userName)
        {
            Version = version;
            ProductId = productId;
            MachineName = machineName;
            UserName = userName;
        }

        public string Version { get; }
        public string ProductId { get; }
        public string MachineName { get; }
        public string UserName { get; }
    }
}

namespace Renmerix.FSContracts.LicensingTypes
{
    public abstract partial class LicenseConfiguration
    {
        public static LicenseConfiguration NewKeyFilePath(string? item)
        {
            return new KeyFilePath(item);
        }

        public sealed class KeyFilePath : LicenseConfiguration
        {
            public KeyFilePath(string? item)
            {
                Item = item;
            }

            public string? Item { get; }
        }
    }

    public enum LicenseErrorReason
    {
        LicensingServiceUnavailable,
    }

    public abstract partial class LicenseResultForClients
    {
        public bool IsLicense => this is License;

        public sealed class License : LicenseResultForClients
        {
        }

        public sealed class Error : LicenseResultForClients
        {
            public Error(LicenseErrorReason item)
            {
                Item = item;
            }

            public LicenseErrorReason Item { get; }
        }
    }
}

namespace Renmerix.Engine.Licensing.Types
{
    public static partial class LicensingUtil
    {
        public static EnvironmentInfo GetCommandLineEnvironmentInfo(string version, string? productId)
        {
            return new EnvironmentInfo(version, productId, Environment.MachineName, Environment.UserName);
        }
    }
}

namespace Renmerix.Engine.Licensing
{
    public partial class LicensingService
    {
        private static LicensingService instance;

        private LicensingService(TimeSpan timeout, EnvironmentInfo environment)
        {
            Timeout = timeout;
            Environment = environment;
        }

        public TimeSpan Timeout { get; }

        public EnvironmentInfo Environment { get; }

        public static void Initialize(TimeSpan timeout, EnvironmentInfo environment)
        {
            instance = new LicensingService(timeout, environment);
        }

        public static LicensingService GetInstance()
        {
            return instance ?? throw new InvalidOperationException("The licensing service is not initialized");
        }

        /// <summary>
        /// No licence server can be reached, so every configuration is refused.
        /// </summary>
        public Task<Tuple<LicenseConfiguration, LicenseResultForClients>> ChangeConfigurationAsync(LicenseConfiguration configuration, CancellationToken token)
        {
            LicenseResultForClients result = new LicenseResultForClients.Error(LicenseErrorReason.LicensingServiceUnavailable);
            return Task.FromResult(Tuple.Create(configuration, result));
        }
    }

    public static partial class LicensingHelpers
    {
        public static string GetErrorMessage(LicenseErrorReason reason)
        {
            return reason switch
            {
                LicenseErrorReason.LicensingServiceUnavailable => "The licensing service is not available: no licence can be validated.",
                _ => reason.ToString(),
            };
        }
    }

    public static partial class Signature
    {
        /// <summary>
        /// A fingerprint of this machine and product, for the vendor to issue a licence key against.
        /// </summary>
        public static string Generate(EnvironmentInfo environment)
        {
            var text = $"{environment.MachineName}|{environment.UserName}|{environment.ProductId}|{environment.Version}";
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
