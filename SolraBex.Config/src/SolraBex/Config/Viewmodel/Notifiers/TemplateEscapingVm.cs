/*
 * Pairs a TemplateEscaping value with the label shown for it, so escaping modes can be offered in
 * a selector.
 */
using SolraBex.Common.Configuration;

namespace SolraBex.Config.Viewmodel.Notifiers
{
    public class TemplateEscapingVm
    {
        public TemplateEscaping Escaping { get; }
        public string VisibleName { get; }

        public TemplateEscapingVm(TemplateEscaping escaping, string visibleName)
        {
            Escaping = escaping;
            VisibleName = visibleName;
        }
    }
}
