/*
 * Lists the PropertyTokenAttribute entries an object declares.
 */
using System.Collections.Generic;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IPropertyTokens
    {
        IEnumerable<PropertyTokenAttribute> GetPropertyTokens();
    }
}
