/*
 * Updates the token names in a condition from a RenamedToken and returns a bool.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ITokenNameDependentCondition : IActivityNameDependent
    {
        bool UpdateTokenNames(IActivityProxyEx contextActivity, RenamedToken tokenDefinition);
    }
}
