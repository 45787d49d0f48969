/*
 * Gathers what a failure notification reports: the project file, the parent command line and the
 * errors. Its static factories build a digest from a run's error collection, a single load-error
 * text or an exception. Notifiers read its token pairs from SubstituteTokens and Records and swap
 * each pair's GetTokenId placeholder for its value.
 */
using Renmerix.CSContracts.Errors;
using SolraBex.Common.CommandLine;
using SolraBex.Common.RunOptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SolraBex.Common.Services.Notifiers
{
    public partial class NotificationDigest
    {
        private readonly string projectPath;
        private readonly string commandLineArguments;
        private readonly ErrorCollection errors;

        public NotificationDigest(ErrorCollection errors, string projectPath, string commandLineArguments)
        {
            this.projectPath = projectPath;
            this.commandLineArguments = commandLineArguments;
            // A null collection becomes an empty one, so Errors is never null and ErrorCount
            // renders as "0".
            this.errors = errors ?? new ErrorCollection();
        }

        public string ProjectPath => projectPath;
        public string CommandLineArguments => commandLineArguments;
        public ErrorCollection Errors => errors;

        public static NotificationDigest FromRunResult(ErrorCollection errors, RunProjectOptions options)
        {
            return new NotificationDigest(errors, options.ProjectFilename, CommandLineParser.GetParentCommandLine(Environment.CommandLine));
        }

        /// <summary>
        /// Wraps a plain message as the only error, so ErrorCount renders as "1".
        /// </summary>
        public static NotificationDigest FromProjectLoadError(string errorText, RunProjectOptions options)
        {
            var errors = new ErrorCollection();
            errors.AddError(new Error(errorText));

            return new NotificationDigest(errors, options.ProjectFilename, CommandLineParser.GetParentCommandLine(Environment.CommandLine));
        }

        public static NotificationDigest FromException(Exception exception, RunProjectOptions options)
        {
            var errors = new ErrorCollection();
            errors.AddError(new Error(exception));

            return new NotificationDigest(errors, options.ProjectFilename, CommandLineParser.GetParentCommandLine(Environment.CommandLine));
        }

        /// <summary>
        /// This is a lazy iterator, so host name, user name and error summaries are read each time
        /// it is enumerated, not when the digest is built.
        /// </summary>
        public IEnumerable<Tuple<NotificationToken, string>> SubstituteTokens()
        {
            yield return Tuple.Create(NotificationToken.ProjectPath, ProjectPath);
            yield return Tuple.Create(NotificationToken.CommandLineArguments, CommandLineArguments);
            yield return Tuple.Create(NotificationToken.HostName, Environment.MachineName);
            yield return Tuple.Create(NotificationToken.UserName, Environment.UserName);
            yield return Tuple.Create(NotificationToken.ErrorCount, errors.Count.ToString());
            yield return Tuple.Create(NotificationToken.ErrorsAsSingleLine, errors.GetSummaryAsSingleLine());
            yield return Tuple.Create(NotificationToken.ErrorsAsArray, errors.GetSummaryAsJsonArray());
            yield return Tuple.Create(NotificationToken.ErrorsAsXmlArray, errors.GetSummaryAsXmlArray());
        }

        /// <summary>
        /// Builds the placeholder text matched in templates. For example, ComputerName becomes snake
        /// case "computer_name", upper-cased, giving "{COMPUTER_NAME}".
        /// </summary>
        public static string GetTokenId(NotificationToken token)
        {
            var snakeToken = new SnakeCaseNamingStrategy().GetPropertyName(token.ToString(), false);
            return "{" + snakeToken.ToUpperInvariant() + "}";
        }
    }
}
