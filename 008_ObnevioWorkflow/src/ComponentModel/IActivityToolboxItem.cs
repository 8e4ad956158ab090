/*
 * Toolbox item for an activity, disposable, carrying a set of metadata strings.
 */
using System;
using System.Collections.Generic;
using Obnevio.Collections;
using Obnevio.UI;
using Obnevio.UI.Toolbox2;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IActivityToolboxItem : IToolboxItem, IToolboxMember, IDisposable
    {
        HashSet<string> Metadata { get; }
    }
}
