/*
 * Rule manager operation kinds, valued implicitly 0 to 6, with single and plural forms listed
 * separately.
 */
namespace Obnevio.Workflow.UI
{
    public enum RuleManagerOperation
    {
        RuleAdded,
        RulesAdded,
        RuleDeleted,
        RulesDeleted,
        RuleChanged,
        RulesEnabled,
        RulesDisabled
    }
}
