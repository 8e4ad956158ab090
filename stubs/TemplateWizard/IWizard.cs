// Stands in for Microsoft.VisualStudio.TemplateWizard.IWizard (Visual Studio's template wizard
// interface): the calls Visual Studio makes on a template's wizard while it creates a project.
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    public interface IWizard
    {
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);
        void ProjectFinishedGenerating(Project project);
        void ProjectItemFinishedGenerating(ProjectItem projectItem);
        bool ShouldAddProjectItem(string filePath);
        void BeforeOpeningFile(ProjectItem projectItem);
        void RunFinished();
    }
}
