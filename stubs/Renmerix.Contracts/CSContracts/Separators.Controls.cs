// Stand-in for the outside Renmerix.CSContracts separator enums (number formats of text data): called members only.
using System.ComponentModel;

namespace Renmerix.CSContracts
{
    public enum DecimalSeparator
    {
        [Description("Period")]
        Period,
        [Description("Comma")]
        Comma
    }

    public enum ThousandSeparator
    {
        [Description("None")]
        None,
        [Description("Period")]
        Period,
        [Description("Comma")]
        Comma,
        [Description("Space")]
        Space
    }
}
