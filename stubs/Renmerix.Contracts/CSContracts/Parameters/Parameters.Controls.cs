// Stand-in for the outside Renmerix.CSContracts.Parameters types (module parameters and their kinds): called members only.
using Microsoft.FSharp.Core;
using Renmerix.FSContracts;
using System.Globalization;

namespace Renmerix.CSContracts.Parameters
{
    public partial class ParameterBase
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// The name shown to the user; the plain name when none was given.
        /// </summary>
        public string DisplayName
        {
            get => string.IsNullOrEmpty(_displayName) ? Name : _displayName;
            set => _displayName = value;
        }
        private string _displayName;

        public string Value { get; set; } = string.Empty;

        public string Note { get; set; } = string.Empty;

        public bool HasNote => !string.IsNullOrWhiteSpace(Note);

        /// <summary>
        /// The value the run evaluated for this parameter, if it was evaluated.
        /// </summary>
        public object EvaluatedValue { get; set; }

        public bool IsEvaluated { get; set; }

        public string EvaluatedValueToString()
        {
            return Convert.ToString(EvaluatedValue, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>
        /// The value a call passed in place of the parameter's own, if any.
        /// </summary>
        public FSharpOption<Cell> ResultOverride { get; set; } = FSharpOption<Cell>.None;
    }

    public partial class ParameterCollection : List<ParameterBase>
    {
    }

    public partial class CheckBoxParameter : ParameterBase
    {
        /// <summary>
        /// Reads a stored check box value; null when the text is no boolean.
        /// </summary>
        public static bool? SafeGetBooleanValue(string value)
        {
            return bool.TryParse(value?.Trim(), out bool result) ? result : null;
        }
    }

    public partial class DateParameter : ParameterBase
    {
        private const string DateFormat = "yyyy-MM-dd";

        public static string FormatDateValue(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString(DateFormat, CultureInfo.InvariantCulture) : string.Empty;
        }

        public static DateTime? GetDateValue(string value)
        {
            if (DateTime.TryParseExact(value?.Trim(), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                return date;
            }
            return DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) ? date : null;
        }
    }

    public partial class TextParameter : ParameterBase
    {
        public bool MultiLine { get; set; }
    }
}
