/*
 * A predicate over tokens that returns a bool for each token.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ITokenFilter
    {
        bool FilterToken(Token token);
    }
}
