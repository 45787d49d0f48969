/*
 * Lists name-value pairs for failure notifications. The Records property yields NotificationToken
 * keys paired with text about the machine, the account, the project and up to five error messages,
 * plus all errors serialized once as a JSON array and once as XML. It is an iterator, so values
 * such as the UTC timestamp are computed anew on each enumeration and nothing is cached between
 * passes. Records reads the ProjectPath, CommandLineArguments and Errors members of the same
 * partial class.
 */
using Renmerix.CSContracts.Errors;
using SolraBex.Common.RunOptions;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace SolraBex.Common.Services.Notifiers;

/// <summary>
/// Records yields pairs for twelve of these sixteen keys, always in the same order.
/// </summary>
public enum NotificationToken
{
    TimestampUTC,
    ComputerName,
    Account,
    ProjectPath,
    CommandLineArguments,
    ErrorsAsArray,
    ErrorsAsXmlArray,
    Error1,
    Error2,
    Error3,
    Error4,
    Error5,
    HostName,
    UserName,
    ErrorCount,
    ErrorsAsSingleLine
}

public partial class NotificationDigest
{
    // ReSharper disable once UnusedMember.Global - API
    public IEnumerable<Tuple<NotificationToken, string>> Records
    {
        get
        {
            // Invariant culture keeps the timestamp format independent of the machine's regional
            // settings.
            yield return Tuple.Create(NotificationToken.TimestampUTC, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
            yield return Tuple.Create(NotificationToken.ComputerName, Environment.MachineName);
            // The verbatim string keeps the backslash literal, so the value reads as domain,
            // backslash, user name.
            yield return Tuple.Create(NotificationToken.Account, $@"{Environment.UserDomainName}\{Environment.UserName}");
            yield return Tuple.Create(NotificationToken.ProjectPath, ProjectPath);
            yield return Tuple.Create(NotificationToken.CommandLineArguments, CommandLineArguments);
            NotificationToken[] itemNames = [NotificationToken.Error1, NotificationToken.Error2, NotificationToken.Error3, NotificationToken.Error4, NotificationToken.Error5];

            for (int i = 0; i < itemNames.Length; i++)
            {
                // Slots beyond the error count get an empty string, so all five tokens always
                // appear. With two errors, Error1 and Error2 carry messages and Error3 to Error5
                // are empty; errors past the fifth appear only in the arrays below.
                if (Errors.Count <= i)
                {
                    yield return Tuple.Create(itemNames[i], string.Empty);
                }
                else
                {
                    yield return Tuple.Create(itemNames[i], ((RuntimeEvent)Errors[i]).Message);
                }
            }

            {
                var errors = new JArray();
                // Each object holds the message and the location description, or a fixed fallback
                // when the location or its description is null; property names are decoded from
                // UTF-8 byte arrays.
                foreach (Error error in Errors)
                    errors.Add(new JObject
                    {
                        new JProperty(Encoding.UTF8.GetString(new byte[] {109, 101, 115, 115, 97, 103, 101}), (JToken)((RuntimeEvent)error).Message),
                        new JProperty(Encoding.UTF8.GetString(new byte[] {99, 111, 109, 112, 111, 110, 101, 110, 116}), ((RuntimeEvent)error).Location?.Description ?? Encoding.UTF8.GetString(new byte[] {85, 110})),
                    });
                yield return Tuple.Create(NotificationToken.ErrorsAsArray, errors.ToString());
            }

            // The XML holds the same content as the JSON array: one root element with an item
            // child per error, and with no errors the root element is empty.
            XElement xml = new XElement(Encoding.UTF8.GetString(new byte[] {69, 114, 114, 111, 114, 115}));
            foreach (Error error in Errors)
                xml.Add(new XElement(Encoding.UTF8.GetString(new byte[] {73, 116, 101, 109}),
                    new XElement(Encoding.UTF8.GetString(new byte[] {77, 101, 115, 115, 97, 103, 101}), ((RuntimeEvent)error).Message),
                    new XElement(Encoding.UTF8.GetString(new byte[] {67, 111, 109, 112, 111, 110, 101, 110, 116}), ((RuntimeEvent)error).Location?.Description ?? Encoding.UTF8.GetString(new byte[] {85, 110}))
                ));
            yield return Tuple.Create(NotificationToken.ErrorsAsXmlArray, xml.ToString());

        }
    }
}
