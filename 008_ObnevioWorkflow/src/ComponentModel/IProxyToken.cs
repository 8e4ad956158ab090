/*
 * A token as proxies see it: a name, a global flag, meta types and a Guid identity.
 */
using System;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IProxyToken
    {
        string Name { get; }

        bool GlobalToken { get; }

        TokenMetaTypes MetaTypes { get; }

        Guid TokenId { get; }
    }
}
