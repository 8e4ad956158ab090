/*
 * Declares activity hooks for custom tokens: try to get a value for a parser match, and adjust a
 * binding path.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ICustomTokenActivity
    {
        bool TryGetTokenValue( TokenParserMatch match, out Object value );

        bool ModifyBindingPath( TokenParserMatch match, Obnevio.Workflow.Activities.RuntimeTokenBindingPath path );
    }
}
