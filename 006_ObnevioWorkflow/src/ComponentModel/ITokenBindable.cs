/*
 * Declares a string binding path and a flag saying whether to use it.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ITokenBindable
    {
        String BindingPath { get; set; }
        Boolean UseBinding { get; set; }
    }
}
