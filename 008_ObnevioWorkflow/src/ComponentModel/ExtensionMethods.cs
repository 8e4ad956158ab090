using System;
using System.Collections.Generic;
using Obnevio.Workflow;


namespace Obnevio.Workflow.ComponentModel
{
    public static class ExtensionMethods
    {
        public static string ReplaceEmptyWithBlank(this string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                // Null and empty text are both shown as the Blank string in angle brackets.
                return String.Format("<{0}>", CommonWorkflowStrings.Blank);
            }
            
            return text;
        }

        public static string ReplaceEmptyWithNone(this string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return String.Format("<{0}>", CommonWorkflowStrings.None);
            }

            return text;
        }
        
        /// <summary>
        /// A null collection makes ExtractInputParameters return null, so this call throws
        /// NullReferenceException.
        /// </summary>
        public static bool HasInputParameters(this System.Collections.ObjectModel.ReadOnlyCollection<IWorkflowParameter> parameters, bool includeFromWorkflow = true, bool includeFromFields = true)
        {
            return parameters.ExtractInputParameters(includeFromWorkflow, includeFromFields).Count > 0;
        }

        /// <summary>
        /// Extracts parameters that can be used as input (from fields or from workflow) and returns them as a ReadOnlyCollection
        /// </summary>
        /// <param name="parameters">The parameters to filter.</param>
        /// <param name="includeFromWorkflow">True to include parameters taken from the workflow.</param>
        /// <param name="includeFromFields">True to include parameters taken from fields.</param>
        /// <returns>The input parameters, or null if no parameters were given.</returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<IWorkflowParameter> ExtractInputParameters(this System.Collections.ObjectModel.ReadOnlyCollection<IWorkflowParameter> parameters, bool includeFromWorkflow = true, bool includeFromFields = true)
        {
            if (parameters != null)
            {
                List<IWorkflowParameter> list = new List<IWorkflowParameter>();
                foreach (IWorkflowParameter param in parameters)
                {
                    // A parameter is kept when its style is enabled by the matching flag, and the
                    // original order is preserved.
                    if ((includeFromFields && param.Style == ParameterStyle.InputFromField) ||
                        (includeFromWorkflow && param.Style == ParameterStyle.InputFromWorkflow))
                    {
                        list.Add(param);
                    }
                }

                return list.AsReadOnly();
            }

            // Null input returns null rather than an empty collection, so callers must check for
            // null.
            return null;
        }
        
        /// <summary>
        /// Extracts parameters in a ReadOnlyCollection that can be used as output (to fields or to workflow) and returns them as a ReadOnlyCollection
        /// </summary>
        /// <param name="parameters">The parameters to filter.</param>
        /// <returns>The output parameters, or null if no parameters were given.</returns>
        public static System.Collections.ObjectModel.ReadOnlyCollection<IWorkflowParameter> ExtractOutputParameters(this System.Collections.ObjectModel.ReadOnlyCollection<IWorkflowParameter> parameters)
        {
            if (parameters != null)
            {
                List<IWorkflowParameter> list = new List<IWorkflowParameter>();
                foreach (IWorkflowParameter param in parameters)
                {
                    // Only parameters that come from the activity count as output.
                    if (param.Style == ParameterStyle.Output)
                    {
                        list.Add(param);
                    }
                }

                return list.AsReadOnly();
            }

            return null;
        }

        public static Token GenerateInputToken(this IWorkflowParameter parameter, string activitySafeName)
        {
            // Input tokens carry the input-parameter flag and output tokens below the
            // output-parameter flag, so the token lists group them with the parameters.
            TokenMetaFlags flags = TokenMetaFlags.InputParameter |
                (parameter.IsMultivalued ? TokenMetaFlags.Multivalued : 0);
            Token token = new Token(activitySafeName, parameter.TokenName,
                typeof(string), default(string), true, parameter.TokenTags, flags);

            return token;
        }

        public static Token GenerateOutputToken(this IWorkflowParameter parameter, string activitySafeName)
        {
            TokenMetaFlags flags = TokenMetaFlags.OutputParameter
                | (parameter.IsMultivalued ? TokenMetaFlags.Multivalued : 0);
            Token token = new Token(activitySafeName, parameter.TokenName,
                typeof(string), default(string), true, parameter.TokenTags, flags);

            return token;
        }
    }
}
