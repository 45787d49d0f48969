// Stand-in for the outside Renmerix.CSContracts.Errors and .Locations types: called members only.
using System.Collections;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Renmerix.CSContracts.Locations;

namespace Renmerix.CSContracts.Locations
{
    public partial class Location
    {
        public Location(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}

namespace Renmerix.CSContracts.Errors
{
    public partial class RuntimeEvent
    {
        public RuntimeEvent(string message, Location location = null)
        {
            Message = message;
            Location = location;
        }

        public string Message { get; }

        public Location Location { get; }

        public override string ToString()
        {
            return Location == null ? Message : $"{Message} at {Location.Description}";
        }
    }

    public partial class Warning : RuntimeEvent
    {
        public Warning(string message, Location location = null)
            : base(message, location)
        {
        }
    }

    public partial class Error : RuntimeEvent
    {
        public Error(string message, Location location = null)
            : base(message, location)
        {
        }

        public Error(Exception exception)
            : base(exception.Message)
        {
            Exception = exception;
            InnerMessages = exception.InnerException == null ? null : new[] { exception.InnerException.Message };
        }

        public Exception Exception { get; }

        public string[] InnerMessages { get; set; }
    }

    public partial class ErrorCollection : IEnumerable<Error>
    {
        private readonly List<Error> errors = new List<Error>();

        public ErrorCollection()
        {
        }

        public ErrorCollection(IEnumerable<Error> errors)
        {
            this.errors.AddRange(errors);
        }

        public int Count => errors.Count;

        public bool IsSuccess => errors.Count == 0;

        public Error this[int index] => errors[index];

        public void AddError(Error error)
        {
            errors.Add(error);
        }

        public void Add(string message)
        {
            errors.Add(new Error(message));
        }

        public string GetSummaryAsSingleLine()
        {
            return string.Join("; ", errors.Select(e => e.ToString()));
        }

        public string GetSummaryAsJsonArray()
        {
            return new JArray(errors.Select(e => new JObject { ["message"] = e.Message, ["location"] = e.Location?.Description })).ToString();
        }

        public string GetSummaryAsXmlArray()
        {
            return new XElement("errors", errors.Select(e => new XElement("error", new XElement("message", e.Message), new XElement("location", e.Location?.Description)))).ToString();
        }

        public IEnumerator<Error> GetEnumerator()
        {
            return errors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
