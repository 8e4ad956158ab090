/*
 * Declares the read-only identity of a token: name, global flag, meta-type flags and Guid.
 */
using System;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IProxyTokenBase
    {
        string Name { get; }
        bool GlobalToken { get; }
        TokenMetaTypes MetaTypes { get; }
        Guid TokenId { get; }
    }
}
