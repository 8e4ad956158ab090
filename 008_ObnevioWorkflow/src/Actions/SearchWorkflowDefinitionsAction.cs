using System;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    /// <summary>Perform a workflow search</summary>
    public class SearchWorkflowDefinitionsAction : DesignerAction
    {
        /// <summary>Gets or sets the search query.</summary>
        public string SearchQuery { get; set; }

        /// <summary>Perform a workflow search</summary>
        public SearchWorkflowDefinitionsAction()
        {
        }

        /// <summary>Perform a workflow search given a search query</summary>
        /// <param name="searchQuery">The query to be used during the search</param>
        public SearchWorkflowDefinitionsAction(string searchQuery)            
        {
            SearchQuery = searchQuery;
        }

        /// <summary>Performs the search using the SearchQuery property</summary>
        protected internal override DesignerNotification Execute()
        {
            // A null or empty query returns Empty without opening a connection.
            if (string.IsNullOrEmpty(SearchQuery))
                return DesignerNotification.Empty;
            
            try
            {
                using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
                {
                    RuleManager ruleManager = DUIManagerBase.Instance.RuleManager;
                    WorkflowDefinitionSearchResults results = connection.Database.SearchWorkflowDefinitions(SearchQuery);   
                    // Results are passed to the rule manager instead of being returned in the
                    // notification.
                    ruleManager.AddSearchResults(results);
                }
            }
            catch (Exception ex)
            {
               // Errors are logged for diagnostics and returned in the notification instead of
               // being shown in a dialog.
               Obnevio.ExceptionHandler.DiagnosticException(ex);              
               return DesignerNotification.ReportError(ex);
            }

            return DesignerNotification.Empty;
        }
    }
}
