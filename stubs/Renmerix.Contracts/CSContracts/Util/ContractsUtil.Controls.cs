// Stand-in for the outside Renmerix.CSContracts.Util.ContractsUtil (helpers over the contract types): the members the control library calls.
using Renmerix.FSContracts;

namespace Renmerix.CSContracts.Util
{
    public static partial class ContractsUtil
    {
        /// <summary>
        /// Marks a name whose item no longer exists.
        /// </summary>
        public static string FormatAsMissing(string text, bool isMissing)
        {
            return isMissing ? text + " (missing)" : text;
        }

        /// <summary>
        /// A parameter name as shown in messages.
        /// </summary>
        public static string ParameterName(string name)
        {
            return name;
        }

        public static bool ColumnExists(string columnName, Dataset dataset)
        {
            return dataset != null && dataset.ColumnNames.Any(c => string.Equals(c, columnName, StringComparison.OrdinalIgnoreCase));
        }

        public static bool AreDecimalAndThousandSeparatorsEqual(DecimalSeparator decimalSeparator, ThousandSeparator thousandSeparator)
        {
            return decimalSeparator.ToString() == thousandSeparator.ToString();
        }
    }
}
