/*
 * Holds the criteria for listing starting rules: a workflow name, rule name and description text,
 * and include switches for enabled or disabled state and for conditions, schedules and client
 * rules. The text setters lower-case their input and turn null into an empty string, so the
 * default state is all text empty and all switches on, which IsDefault checks.
 * GetSummaryComponents turns each non-default criterion into a phrase from the resources.
 * GetPrintSummary lists those phrases as indented bullet lines under a server heading, while
 * GetSummary joins them on one line after first reporting switch combinations that exclude every
 * rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Filter settings for starting rules.
    /// </summary>
    public class StartingRulesFilter
    {
        /// <summary>
        /// The initial values are the default state: empty texts and every switch on, so a newly
        /// built filter reports IsDefault as true.
        /// </summary>
        private string workflow = string.Empty;
        private bool includeEnabled = true;
        private bool includeDisabled = true;
        private bool includeConditions = true;
        private bool includeSchedules = true;
        private bool includeClientRules = true;

        private string ruleName = string.Empty;
        private string ruleDescription = string.Empty;

        /// <summary>
        /// Constructs the filter
        /// </summary>
        public StartingRulesFilter()
        {
        }

        /// <summary>
        /// Gets or sets the workflow name
        /// </summary>
        public string Workflow
        {
            get { return workflow; }
            // Lower-casing on assignment makes later comparisons ignore the caller's casing, so
            // "Approval" and "APPROVAL" are both stored as "approval". Null becomes empty, so the
            // getter never returns null.
            set { workflow = value != null ? value.ToLower() : string.Empty; }
        }

        /// <summary>
        /// Gets or sets whether enabled rules should be included
        /// </summary>
        public bool IncludeEnabled
        {
            get { return includeEnabled; }
            set { includeEnabled = value; }
        }

        /// <summary>
        /// Gets or sets whether disabled rules should be included
        /// </summary>
        public bool IncludeDisabled
        {
            get { return includeDisabled; }
            set { includeDisabled = value; }
        }

        /// <summary>
        /// Gets or sets whether conditions should be included
        /// </summary>
        public bool IncludeConditions
        {
            get { return includeConditions; }
            set { includeConditions = value; }
        }

        /// <summary>
        /// Gets or sets whether schedules should be included
        /// </summary>
        public bool IncludeSchedules
        {
            get { return includeSchedules; }
            set { includeSchedules = value; }
        }

        /// <summary>
        /// Gets or sets whether client rules should be included
        /// </summary>
        public bool IncludeClientRules
        {
            get { return includeClientRules; }
            set { includeClientRules = value; }
        }

        /// <summary>
        /// Gets or sets rule names that should be included
        /// </summary>
        public string RuleName
        {
            get { return ruleName; }
            // Stored lower-cased and never null, as with Workflow, so an empty name means no name
            // criterion.
            set { ruleName = value != null ? value.ToLower() : string.Empty; }
        }

        /// <summary>
        /// Gets or sets rule descriptions that should be included
        /// </summary>
        public string RuleDescription
        {
            get { return ruleDescription; }
            // Stored lower-cased and never null, so an empty description means no description
            // criterion.
            set { ruleDescription = value != null ? value.ToLower() : string.Empty; }
        }

        /// <summary>
        /// Determines whether the filter has not been specified
        /// </summary>
        public bool IsDefault
        {
            get
            {
                // True only when nothing narrows the results; clearing any switch or setting any
                // non-empty text makes it false, and both summary methods branch on this.
                return this.Workflow == string.Empty &&
                    this.IncludeEnabled &&
                    this.IncludeDisabled &&
                    this.IncludeClientRules &&
                    this.IncludeConditions &&
                    this.IncludeSchedules &&
                    this.RuleName == string.Empty &&
                    this.RuleDescription == string.Empty;
            }
        }

        /// <summary>
        /// Determines whether the two filters are the same
        /// </summary>
        public static bool IsEqual(StartingRulesFilter filter1, StartingRulesFilter filter2)
        {
            // The same reference, including both arguments being null, counts as equal.
            if (ReferenceEquals(filter1, filter2))
            {
                return true;
            }
            else if (filter1 == null || filter2 == null)
            {
                // Reached only when exactly one argument is null.
                return false;
            }
            else
            {
                // The texts are compared in their stored lower-case form, so filters whose texts
                // were set with different casing compare equal.
                return filter1.Workflow == filter2.Workflow &&
                       filter1.IncludeEnabled == filter2.IncludeEnabled &&
                       filter1.IncludeDisabled == filter2.IncludeDisabled &&
                       filter1.IncludeConditions == filter2.IncludeConditions &&
                       filter1.IncludeSchedules == filter2.IncludeSchedules &&
                       filter1.includeClientRules == filter2.includeClientRules &&
                       filter1.RuleName == filter2.RuleName &&
                       filter1.RuleDescription == filter2.RuleDescription;
            }
        }

        /// <summary>
        /// Gets a string to summarize the filter
        /// </summary>
        /// <param name="serverName">The server of the rules</param>
        public string GetPrintSummary(string serverName)
        {
            // A default filter has no components to list, so it falls back to the no-filter text,
            // which still receives the server name.
            if (!this.IsDefault)
            {
                StringBuilder buffer = new StringBuilder();

                // The server name fills the heading's format placeholder; the bullet lines follow
                // it without a trailing newline.
                buffer.AppendFormat(
                    Resources.RuleManager_FilterSummaryWithServer,
                    serverName);

                // Each component starts on a new line after eight spaces and a bullet, so the
                // components read as an indented list under the heading.
                string indent = new string(' ', 8) + "• ";
                foreach (string component in this.GetSummaryComponents())
                {
                    buffer.AppendLine();
                    buffer.Append(indent);
                    buffer.Append(component);
                }
                return buffer.ToString();
            }
            else
            {
                return string.Format(Resources.RuleManager_FilterSummary_NoFilter, serverName);
            }
        }

        /// <summary>
        /// Gets a string to summarize the filter
        /// </summary>
        public string GetSummary()
        {
            if (!this.IsDefault)
            {
                string[] filters = this.GetSummaryComponents();

                // With both state switches off, no rule can match, so this message is returned in
                // place of the component list.
                if (!this.IncludeEnabled && !this.IncludeDisabled)
                {
                    return Resources.RuleManager_FilterSummary_InvalidState;
                }
                else if (!this.IncludeConditions && !this.IncludeSchedules && !this.IncludeClientRules)
                {
                    // With every rule type excluded, no rule can match either; this check runs
                    // only once the state switches allow at least one state.
                    return Resources.RuleManager_FilterSummary_InvalidType;
                }
                else if (filters.Length > 0)
                {
                    StringBuilder buffer = new StringBuilder();
                    buffer.Append(Resources.RuleManager_FilterSummary);
                    buffer.Append(" ");

                    for (int i = 0; i < filters.Length; i++)
                    {
                        if (i > 0)
                        {
                            buffer.Append(", ");
                        }
                        // Components are lower-cased to fit after the leading summary text, e.g. a
                        // workflow filter and "Enabled" become "<summary> <workflow text>,
                        // enabled".
                        buffer.Append(filters[i].ToLower());
                    }
                    return buffer.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds phrases in a fixed order: workflow, state, rule types, name, then description.
        /// Criteria still at their defaults add nothing, so a default filter yields an empty array.
        /// </summary>
        private string[] GetSummaryComponents()
        {
            List<string> components = new List<string>();

            if (this.Workflow != string.Empty)
            {
                components.Add(string.Format(
                        Resources.RuleManager_Filter_Workflow,
                        this.Workflow
                    ));
            }

            // A state phrase is added only when exactly one state is included. Both on is no
            // restriction, and both off adds nothing here; GetSummary reports that case
            // separately.
            if (this.IncludeEnabled && !this.IncludeDisabled)
            {
                components.Add(Resources.RuleManager_Filter_Enabled);
            }
            else if (!this.IncludeEnabled && this.IncludeDisabled)
            {
                components.Add(Resources.RuleManager_Filter_Disabled);
            }

            // The included types are listed only when at least one type is excluded. For example,
            // with conditions off and the other two types on, this adds the schedules and client
            // phrases. With all three off, it adds nothing.
            if (!this.IncludeClientRules || !this.IncludeSchedules || !this.IncludeConditions)
            {
                if (this.IncludeConditions)
                {
                    components.Add(Resources.RuleManager_Filter_Conditions);
                }
                if (this.IncludeSchedules)
                {
                    components.Add(Resources.RuleManager_Filter_Schedules);
                }
                if (this.IncludeClientRules)
                {
                    components.Add(Resources.RuleManager_Filter_Client);
                }
            }

            // The name and description phrases embed the stored lower-case text through each
            // resource's format placeholder.
            if (this.RuleName != string.Empty)
            {
                components.Add( string.Format(
                        Resources.RuleManager_Filter_Name,
                        this.RuleName
                    ));
            }
            if (this.RuleDescription != string.Empty)
            {
                components.Add(string.Format(
                        Resources.RuleManager_Filter_Description,
                        this.RuleDescription
                    ));
            }

            return components.ToArray();
        }
    }
}
