/*
 * A MenuEntry subclass that adds nothing beyond its base constructor.
 */
using Renmerix.CSContracts.Parameters;
using Renmerix.Wpf.Common.UndoRedo;

internal sealed class StubValueEditor : MenuEntry
{
    public StubValueEditor() : base()
    {
    }
}
