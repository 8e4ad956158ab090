// Stands in for Microsoft.VisualStudio.TemplateWizard.WizardBackoutException (Visual Studio's
// template wizard interface): thrown by a wizard to go back to the New Project dialog.
using System;

namespace Microsoft.VisualStudio.TemplateWizard
{
    public class WizardBackoutException : Exception
    {
    }
}
