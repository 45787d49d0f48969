// Stand-in for the outside Renmerix.CSContracts.Util.ValidationUtil (name checks): called members only.
namespace Renmerix.CSContracts.Util
{
    public static partial class ValidationUtil
    {
        /// <summary>
        /// A column name is valid when it is not blank, has no surrounding spaces and no control characters.
        /// </summary>
        public static bool IsValidColumnName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.Trim() == name && !name.Any(char.IsControl);
        }
    }
}
