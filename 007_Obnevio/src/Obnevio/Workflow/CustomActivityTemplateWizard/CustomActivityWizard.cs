using System.Collections.Generic;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

namespace Obnevio.Workflow.CustomActivityTemplateWizard
{
    /// <summary>
    /// The wizard Visual Studio runs for the custom-activity project templates: it asks for the
    /// activity with UserInputForm and fills the templates' placeholders with its code.
    /// </summary>
    public class CustomActivityWizard : IWizard
    {
        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
        {
            using (UserInputForm form = new UserInputForm())
            {
                form.DefaultProjectName = replacementsDictionary["$safeprojectname$"];
                form.ShowDialog();
                if (!form.Accepted)
                {
                    // Back to Visual Studio's New Project dialog, nothing created.
                    throw new WizardBackoutException();
                }

                // The Visual Basic template names its language in the custom parameter $language$.
                string language;
                replacementsDictionary.TryGetValue("$language$", out language);
                TemplateCodeStringGetter code = language == "VisualBasic" ? (TemplateCodeStringGetter)new CodeStringsVB() : new CodeStringsCS();

                replacementsDictionary["$activityclassname$"] = form.ClassName;
                replacementsDictionary["$baseactivity$"] = form.BaseActivity;
                replacementsDictionary["$lfsousing$"] = code.GetLFSOUsingByLFSOType(form.LFSOSupportType);
                replacementsDictionary["$activitycode$"] = code.GetActivityCode(form.ClassName, form.LFSOSupportType, form.LegacyStyle, form.IsTask);
                replacementsDictionary["$modulecode$"] = code.GetModuleCode(form.ClassName, form.LFSOSupportType, form.IsTask);
            }
        }

        public void ProjectFinishedGenerating(Project project)
        {
            // The placed code keeps the indentation of its fragments: have Visual Studio format
            // each code file.
            foreach (ProjectItem item in project.ProjectItems)
            {
                if (item.Name.EndsWith(".cs") || item.Name.EndsWith(".vb"))
                {
                    Window window = item.Open();
                    window.Visible = true;
                    window.DTE.ExecuteCommand("Edit.FormatDocument");
                }
            }
        }

        public void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
        }

        public bool ShouldAddProjectItem(string filePath)
        {
            return true;
        }

        public void BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        public void RunFinished()
        {
        }
    }
}
