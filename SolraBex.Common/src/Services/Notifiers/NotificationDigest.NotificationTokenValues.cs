/*
 * Builds the substitution pairs for a failure notification. These are machine and run details,
 * then the first five error messages as separate tokens, then every error serialized once as a
 * JSON array and once as XML. Values are recomputed on each enumeration, and each pass yields
 * exactly twelve pairs in the same token order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Renmerix.CSContracts.Errors;
using Renmerix.CSContracts.Execution;
using Newtonsoft.Json.Linq;

namespace SolraBex.Common.Services.Notifiers
{
    /// <summary>
    /// Represents the information needed to describe a failed project run.
    /// </summary>
    public partial class NotificationDigest
    {
        /// <summary>
        /// Enumerates the substitution values for the notification
        /// </summary>
        public IEnumerable<Tuple<NotificationToken, string>> NotificationTokenValues
        {
            get
            {
                // The time is read when enumeration reaches this pair, not when the digest was
                // built. Invariant culture keeps the text format independent of the machine's
                // regional settings.
                yield return Tuple.Create(NotificationToken.TimestampUTC, DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture));
                yield return Tuple.Create(NotificationToken.ComputerName, System.Environment.MachineName);
                yield return Tuple.Create(NotificationToken.Account, System.Environment.UserDomainName + @"\" + System.Environment.UserName);
                yield return Tuple.Create(NotificationToken.ProjectPath, ProjectPath);
                yield return Tuple.Create(NotificationToken.CommandLineArguments, CommandLineArguments);
                var errorTokens = new [] { NotificationToken.Error1, NotificationToken.Error2, NotificationToken.Error3, NotificationToken.Error4, NotificationToken.Error5 };
                // All five error tokens are always yielded. With two errors, Error1 and Error2
                // carry messages and Error3 to Error5 get empty strings. Errors past the fifth
                // appear only in the JSON and XML forms.
                for (int i = 0; i < errorTokens.Length; i++)
                {
                    if (this.Errors.Count <= i)
                    {
                        yield return Tuple.Create(errorTokens[i], string.Empty);
                        continue;
                    }
                    yield return Tuple.Create(errorTokens[i], this.Errors[i].Message);
                }
                {
                    // Each entry holds the message and the location description, with
                    // "unspecified" used when the error has no location or the location has no
                    // description.
                    var jarray = new JArray();
                    foreach (var error in this.Errors)
                    {
                        jarray.Add(new JObject()
                        {
                            { JSON_KEY_MESSAGE, error.Message },
                            { JSON_KEY_LOCATION, error.Location?.Description ?? "unspecified"},
                        });
                    }
                    yield return Tuple.Create(NotificationToken.ErrorsAsArray, jarray.ToString());
                }
                {
                    // This carries the same content as the JSON form, with one entry element per
                    // error under a single root, so an empty error list gives just an empty root
                    // element.
                    XElement root = new XElement(XML_ROOT_KEY);
                    foreach (var error in this.Errors)
                    {
                        root.Add(new XElement(XML_ENTRY_KEY, new XElement(XML_ENTRY_SUBKEY_MESSAGE, error.Message),
                            new XElement(XML_ENTRY_SUBKEY_LOCATION, error.Location?.Description ?? "unspecified")
                        ));
                    }
                    yield return Tuple.Create(NotificationToken.ErrorsAsXmlArray, root.ToString());
                }
            }
        }
    }
}
