/*
 * Lists the properties whose bindings need validating, and for each such property gives its
 * bindings and binding types.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportBindingValidation
    {
        string[] GetPropertiesWithBindingsToValidate();

        ActivityBindingProxy[] GetBindings(string property);

        Type[] GetBindingTypes(string property);
    }
}
