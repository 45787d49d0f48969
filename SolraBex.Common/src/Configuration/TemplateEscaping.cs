/*
 * Escaping choices for template text: JSON, XML or none.
 */
namespace SolraBex.Common.Configuration;

public enum TemplateEscaping
{
    Json = 0,
    XML = 1,
    None = 2,
}
