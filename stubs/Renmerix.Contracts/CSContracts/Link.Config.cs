// Stand-in for the outside Renmerix.CSContracts.Link (a link shown with a note): called members only.
namespace Renmerix.CSContracts
{
    public partial class Link
    {
        public string Url { get; set; }
    }
}
