// Stand-in for the outside Renmerix.CSContracts.Localization.Localizer (UI text localisation): called members only, text returned unlocalised.
namespace Renmerix.CSContracts.Localization
{
    public static partial class Localizer
    {
        public static string Localize(string text)
        {
            return text;
        }

        public static string Localize(object owner, string text)
        {
            return text;
        }

        public static string Localize<T>(string text)
        {
            return text;
        }
    }
}
