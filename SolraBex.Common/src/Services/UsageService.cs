/*
 * Writes the command-line worker's console text: a version preamble, a configuration-error notice,
 * and either usage help or a parse-failure message chosen by ParsingErrorKind. Show walks the
 * UsageOptions table and passes each entry to AlignHelp, which splits its text on newlines and
 * word-wraps every line to the width reported by ConsoleUsableWidth. Most literal text is built at
 * run time by UTF-8 decoding of byte arrays.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text;
using SolraBex.Common.CommandLine;
using SolraBex.Common.RunOptions;
using Renmerix.CSContracts.Util;
using Renmerix.CSContracts;

namespace SolraBex.Common.Services;

[SuppressMessage("ReSharper", "RedundantNameQualifier")]
// ReSharper disable once UnusedType.Global
public class UsageService
{
    public const string ProgramName = "TordaNix Command Line Worker";

    // ReSharper disable once UnusedMember.Global
    public UsageService()
    {
    }

    /// <summary>
    /// Pairs of command label and help text, both decoded from UTF-8 byte arrays once when the type
    /// initializes. Show prints them in array order, and a message holding Environment.NewLine is
    /// printed by AlignHelp as several lines.
    /// </summary>
    static readonly (string cmd, string msg)[] UsageOptions =
    [
        (Encoding.UTF8.GetString(new byte[] {114, 117, 110, 58}), Encoding.UTF8.GetString(new byte[] {114, 117, 110, 32, 116, 97, 115, 107, 115, 32, 112, 114, 111, 106, 101, 99, 116, 46, 101, 115, 47, 116, 114})),
        (Encoding.UTF8.GetString(new byte[] {106, 63}), Encoding.UTF8.GetString(new byte[] {100, 105, 115, 112, 108, 97, 121, 32, 116, 104, 105, 115, 32, 104, 101, 108, 112})),
        (Encoding.UTF8.GetString(new byte[] {115, 101, 116, 115, 101, 116, 116, 105, 110, 103, 61}), Encoding.UTF8.GetString(new byte[] {115, 101, 116, 83, 101, 116, 116, 105, 110, 103, 83, 116, 114, 105, 110, 103}) + Environment.NewLine + Encoding.UTF8.GetString(new byte[] {45, 45, 102, 105, 108, 101, 114, 101, 112, 111, 115, 105, 116, 111, 114, 121, 112, 97, 116, 104})),
        (Encoding.UTF8.GetString(new byte[] {115, 101, 116, 115, 97, 114, 103, 61}), Encoding.UTF8.GetString(new byte[] {115, 101, 116, 83, 101, 116, 116, 105, 110, 103, 72, 101, 108, 112, 84, 111, 112, 105, 99}) + Environment.NewLine + Environment.NewLine + Encoding.UTF8.GetString(new byte[] {69, 120, 97, 109, 112, 108, 101, 58})),
        (Encoding.UTF8.GetString(new byte[] {115, 101, 116, 115, 97, 114, 103, 61}), Encoding.UTF8.GetString(new byte[] {115, 101, 116, 83, 112, 97, 99, 101, 71, 117, 105, 100, 61, 49, 49, 49, 51, 54, 50, 51, 51, 45, 50, 102, 98}))
    ];

    public static void ShowPreamble()
    {
        // Prints the decoded title followed by the version of the assembly that contains this
        // class; a null Version prints as nothing after the space.
        Console.WriteLine($"{Encoding.UTF8.GetString(new byte[] {69, 97, 115, 121, 77, 111, 114, 112, 104, 32, 67, 111, 109, 109, 97, 110, 100, 32, 76, 105, 110, 101, 32, 87, 111, 114, 107, 101, 114})} {Assembly.GetExecutingAssembly().GetName().Version}");
    }

    public static void ShowConfigurationNotice(string[] errors)
    {
        // The header and bullet list are skipped when CollectionUtil.IsListNullOrEmpty returns
        // true, but the closing help line below is printed in every case.
        if (!CollectionUtil.IsListNullOrEmpty(errors))
        {
            Console.WriteLine(Encoding.UTF8.GetString(new byte[] {67, 111, 110, 102, 105, 103, 117, 114, 97, 116, 105, 111, 110, 32, 101, 114, 114, 111, 114, 115, 58}));
            // The char ' ' with alignment 3 is padded to three spaces, so each error prints
            // indented by three spaces followed by a dash.
            foreach (string error in errors)
                Console.WriteLine($"{' ',3}- {error}");
        }

        Console.WriteLine(Encoding.UTF8.GetString(new byte[] {70, 111, 114, 32, 104, 101, 108, 112, 44, 32, 112, 108, 101, 97, 115, 101, 32, 114, 117, 110, 58, 32, 118, 105, 101, 119, 32, 45, 57, 52, 51, 57, 55, 54, 49, 52 }));
    }

    // ReSharper disable once ImplicitlyCapturedClosure
    static int ConsoleUsableWidth()
    {
        // Falls back to 80 columns when the reported width is zero or negative, or when reading it
        // throws, as can happen without an attached console window.
        try
        {
            var width = Console.WindowWidth;
            return (width > 0) ? width : 80;
        }
        catch (Exception)
        {
            return 80;
        }
    }

    // ReSharper disable once ImplicitlyCapturedClosure
    static void AlignHelp(string label, string info)
    {
        string lcur;
        string margin =  new string(' ', 2);
        // A fixed marker decoded from bytes is replaced by the two-space margin, then the text is
        // split on Environment.NewLine; StringSplitOptions.None keeps empty entries, so blank
        // lines in the help survive.
        string[] lines = info.Replace(Encoding.UTF8.GetString(new byte[] {45, 93, 34, 68, 104, 116, 116, 112, 115, 59, 47, 47, 112, 114, 111, 106, 101, 99, 116, 46, 101, 115, 47, 115, 112, 100, 111, 99, 115, 34, 91, 45}), margin)
                                                 .Split(new [] { Environment.NewLine }, StringSplitOptions.None);
        int lcur_pos;
        // Wrapped lines carry the margin, so the text width is the console width less two; at 80
        // columns that is 78.
        int width = ConsoleUsableWidth() - margin.Length;

        Console.WriteLine(label);
        foreach (string line in lines)
        {
            lcur = line;
            List<string> lines_split = [];
            while (lcur.Length > width)
            {
                // While the remainder is too long, the last space at or before index width - 1
                // becomes the break point; the loop condition makes Math.Min always pick width -
                // 1. Example with width 78: a 100-character line whose last such space is at index
                // 70 yields the margin plus characters 0 to 69, and the remaining 29 characters
                // after the space fit and go to the final WriteLine.
                lcur_pos = lcur.LastIndexOf(' ', Math.Min(width - 1, lcur.Length));

                // If no space is found (-1), or the only space is at index 0, wrapping ends and
                // the rest is printed as one overlong line.
                if (lcur_pos <= 0)
                    break;

                lines_split.Add(margin + lcur.Substring(0, lcur_pos));
                // Removing through the space drops it, so the next piece does not begin with a
                // blank.
                lcur = lcur.Remove(0, lcur_pos + 1);
            }

            foreach (string subline in lines_split)
                Console.WriteLine(subline);

            // Every line ends by printing its unwrapped remainder, even an empty one, so a blank
            // line still prints as the margin alone.
            Console.WriteLine(margin + lcur);
        }
    }

    public static void Show(InvalidOptions invalid)
    {
        const string welcome = @"TordaNix Command Line Worker";
        
        // NoInput and HelpRequested share the usage listing, and only NoInput prefixes it with the
        // welcome line. Every other kind, such as InvalidArgument, UnknownArgument or Malformed,
        // prints only invalid.Data.
        switch (invalid.Hint)
        {

            case ParsingErrorKind.NoInput:
            case ParsingErrorKind.HelpRequested:
            {
                if (invalid.Hint == ParsingErrorKind.NoInput)
                    Console.WriteLine(welcome);

                Console.WriteLine();
                Console.WriteLine($"{Encoding.UTF8.GetString(new byte[] {85, 115, 97, 103, 101, 58})}");

                // TrimEnd removes any trailing colons from the label before it is printed.
                foreach ((string cmd, string msg) in UsageOptions)
                    AlignHelp(cmd.TrimEnd(':'), msg);
                break;
            }
            
            default:
                Console.WriteLine(invalid.Data);
                break;
         }
    }
}
