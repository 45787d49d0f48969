/*
 * Ways a project failure can be reported: none, email or webhook.
 */
namespace SolraBex.Common.Configuration;

public enum ProjectFailureNotifierType
{
    None = 0,
    Email = 1,
    Webhook = 2,
}
