/*
 * A DialogService subclass that adds nothing beyond the base constructor.
 */
using System.Windows;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Commands;
using Renmerix.CSContracts.Encryption;

internal sealed class StubParameterEditor : DialogService
{
    public StubParameterEditor() : base()
    {
    }
}
