/*
 * Lists four conditions an assertion can check, valued 0 through 3.
 */
namespace SolraBex.Config.Annotations
{
    public enum AssertionConditionType
    { 
        IS_TRUE,
        IS_FALSE, 
        IS_NULL, 
        IS_NOT_NULL
    }
}
