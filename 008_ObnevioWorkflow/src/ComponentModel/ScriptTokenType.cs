/*
 * Data types a script token can hold, each labelled through CommonWorkflowDisplayName. Values are
 * implicit and run from 0 for Bool to 10 for Object, so inserting a member shifts every later
 * value.
 */
using System;
using System.Drawing.Design;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    public enum ScriptTokenType
    {
        [CommonWorkflowDisplayName("Boolean")]
        Bool,
        [CommonWorkflowDisplayName("String")]
        String,
        [CommonWorkflowDisplayName("Integer")]
        Int,
        [CommonWorkflowDisplayName("Long")]
        Long,
        [CommonWorkflowDisplayName("Short")]
        Short,
        [CommonWorkflowDisplayName("Byte")]
        Byte,
        [CommonWorkflowDisplayName("Float")]
        Float,
        [CommonWorkflowDisplayName("Double")]
        Double,
        /// <summary>
        /// Decimal is labelled "Number" rather than by its own type name.
        /// </summary>
        [CommonWorkflowDisplayName("Number")]
        Decimal,
        [CommonWorkflowDisplayName("DateTime")]
        DateTime,
        [CommonWorkflowDisplayName("Object")]
        Object
    }

}
