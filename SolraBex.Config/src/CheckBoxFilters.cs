/// <summary>
/// Static class that declares no members and holds no state.
/// </summary>
internal static class CheckBoxFilters
{
}
