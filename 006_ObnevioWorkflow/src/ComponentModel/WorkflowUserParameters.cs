/*
 * Holds a list of workflow parameters and moves values between them, the token service and an XML
 * form. SetActualValuesAsTokens is the main input path. It seeds tokens with resolved defaults,
 * then matches incoming values by token name, then by source name, passes the rest through as ad
 * hoc tokens, and finally builds a Parameters XML string with CreateXmlDocument.
 * ParseXmlDocumentForDownload turns that XML back into key/value items. The SetOutputParameters
 * overloads push output values into tokens and report missing and unexpected names.
 * PopulateParameterMap and the two name tests are the helpers these paths share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Workflow.Activities;
using Activity = System.Workflow.ComponentModel.Activity;
using ActivityExecutionContext = System.Workflow.ComponentModel.ActivityExecutionContext;
using Obnevio.Workflow.ComponentModel.DataContracts;
using Obnevio.Serialization;
using Specialized = Obnevio.Workflow.CommonWorkflowSR.Specialized;

namespace Obnevio.Workflow.ComponentModel
{
    [Serializable]
    public class WorkflowUserParameters : List<WorkflowUserParameter>
    {
        /// <summary>
        /// Selects which names PopulateParameterMap adds as keys: token names, source names, or
        /// both.
        /// </summary>
        public enum PopulateStyle
        {
            SourceNamesOnly,
            DirectNamesOnly,
            Both,
        }

        /// <summary>
        /// Null, a few fixed names and prefixes, and any name starting with "$" all count as system
        /// parameters. Such inputs are not matched to user parameters and, by default, are not
        /// passed through as tokens. The fixed names and prefixes are compared without regard to
        /// case.
        /// </summary>
        public static bool IsSystemParameter(string parameterName)
        {
            if (parameterName == null
                || StringComparer.OrdinalIgnoreCase.Equals(parameterName, "workflowstartedmorethanonce")
                || parameterName.StartsWith("lfuser", StringComparison.OrdinalIgnoreCase)
                || parameterName.StartsWith("lfentry", StringComparison.OrdinalIgnoreCase)
                || parameterName.Equals("Date", StringComparison.OrdinalIgnoreCase)
                || parameterName.Equals("DateTime", StringComparison.OrdinalIgnoreCase)
                || parameterName.Equals("Time", StringComparison.OrdinalIgnoreCase)
                || (parameterName != null && parameterName.StartsWith("$"))
            )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Tests a fixed list of names without regard to case; null gives false. Matching names are
        /// still set as tokens but get no parameter entry, so they are left out of the XML built
        /// later.
        /// </summary>
        public static bool IsSystemToken(string parameterName)
        {
            if (StringComparer.OrdinalIgnoreCase.Equals(parameterName, "WorkflowName")
                || string.Equals(parameterName, "RuleName", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "InvokeWorkflowID", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "InvokeWorkflowName", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "WorkflowId", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "DisplayName", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "WorkflowVersion", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "LFServer", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "LFRepository", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "LfRepositoryGuid", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "LfBusinessProcessId", StringComparison.OrdinalIgnoreCase)
                || string.Equals(parameterName, "starting datetime", StringComparison.OrdinalIgnoreCase)
            )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Adds entries without clearing the map first. In the token-name pass, a later parameter
        /// with the same name replaces an earlier one. In the source-name pass, existing keys are
        /// kept, so with Both a token name wins over an equal source name, and the first parameter
        /// claims a shared source name.
        /// </summary>
        public void PopulateParameterMap(IDictionary<string, WorkflowUserParameter> userParameterMap, ParameterStyle parameterType, PopulateStyle style)
        {
            if (style != PopulateStyle.SourceNamesOnly)
            {
                foreach (WorkflowUserParameter parameter in this)
                {
                    if (parameter.Style == parameterType && parameter.TokenName != null)
                    {
                        userParameterMap[parameter.TokenName] = parameter;
                    }
                }
            }

            if (style != PopulateStyle.DirectNamesOnly)
            {
                foreach (WorkflowUserParameter parameter in this)
                {
                    if (parameter.Style == parameterType && parameter.SourceNames != null)
                    {
                        foreach (var sourceName in parameter.SourceNames)
                        {
                            if (sourceName != null && !userParameterMap.ContainsKey(sourceName))
                            {
                                userParameterMap[sourceName] = parameter;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves tokens in each value against the current activity before use. Because the Value
        /// getter never returns an empty array, a single-valued parameter always has at least one
        /// resolved value, and only the first is used.
        /// </summary>
        internal void SetDefaultValuesAsTokens(ActivityExecutionContext context, ITokenService tokenService, ParameterStyle style, IDictionary<string, object> values)
        {            
            foreach (WorkflowUserParameter parameter in this)
            {
                if (style == parameter.Style && parameter.TokenName != null)
                {
                    List<string> resolvedValues = new List<string>();
                    if (parameter.Value != null)
                    {
                        foreach (string value in parameter.Value)
                        {                            
                            resolvedValues.Add(tokenService.ResolveTokens(context.Activity, value));
                        }
                    }
                    // Multivalued tokens get a string array and single-valued ones a string, and
                    // the same object is stored in values.
                    if (parameter.IsMultivalued)
                    {
                        var resolvedValuesArray = resolvedValues.ToArray();
                        values[parameter.TokenName] = resolvedValuesArray;
                        tokenService.SetTokenValue(parameter.TokenName, resolvedValuesArray);
                    }
                    else
                    {
                        string resolvedValue = resolvedValues.Count > 0 ? resolvedValues[0] : string.Empty;
                        tokenService.SetTokenValue(parameter.TokenName, resolvedValue);
                        values[parameter.TokenName] = resolvedValue;
                    }
                }
            }
        }
        /// <summary>
        /// Fills in stored defaults only for system-named workflow inputs that are not already
        /// present. It stores the whole Value array, even for a single-valued parameter.
        /// </summary>
        internal static void SetUpDefaultSystemParameterValues(WorkflowUserParameters userParameters, IDictionary<string, object> values)
        {
            if (userParameters != null && values != null)
            {
                foreach (WorkflowUserParameter parameter in userParameters)
                {
                    if (ParameterStyle.InputFromWorkflow == parameter.Style && parameter.TokenName != null)
                    {
                        if (WorkflowUserParameters.IsSystemParameter(parameter.TokenName) && !values.ContainsKey(parameter.TokenName))
                        {
                            values[parameter.TokenName] = parameter.Value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the XML for the matched parameters, or null when no values were collected; all
        /// names compare without regard to case.
        /// </summary>
        internal static string SetActualValuesAsTokens(ActivityExecutionContext context, ITokenService tokenService, WorkflowUserParameters userParameters, IDictionary<string, object> values, WorkflowDebuggingInformation debuggingInformation)
        {
            // allValues collects what goes into the XML, allParameters holds the parameter
            // describing each such name, and coveredNames holds every name already handled so
            // later passes skip it.
            var allValues = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
            Dictionary<string, WorkflowUserParameter> parameterMap = new Dictionary<string, WorkflowUserParameter>(System.StringComparer.OrdinalIgnoreCase);
            Dictionary<string, WorkflowUserParameter> sourceNameMap = new Dictionary<string, WorkflowUserParameter>(System.StringComparer.OrdinalIgnoreCase);
            Dictionary<string, WorkflowUserParameter> allParameters = new Dictionary<string, WorkflowUserParameter>(System.StringComparer.OrdinalIgnoreCase);
            if (userParameters != null)
            {
                userParameters.PopulateParameterMap(parameterMap, ParameterStyle.InputFromWorkflow, PopulateStyle.DirectNamesOnly);
                userParameters.PopulateParameterMap(sourceNameMap, ParameterStyle.InputFromWorkflow, PopulateStyle.SourceNamesOnly);
                // Defaults are set first so that actual inputs below overwrite them. They go only
                // into allValues, not allParameters, so a parameter with no actual input is left
                // out of the XML.
                userParameters.SetDefaultValuesAsTokens(context, tokenService, ParameterStyle.InputFromWorkflow, allValues);
            }
            HashSet<string> coveredNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (KeyValuePair<string, object> input in values)
            {
                WorkflowUserParameter paramPair;

                // First pass, direct token-name matches. Claiming a parameter also covers all its
                // source names, so a later source-name input for the same parameter is ignored.
                if (!IsSystemParameter(input.Key) && parameterMap.TryGetValue(input.Key, out paramPair))
                {
                    // The token is set under the incoming key's spelling, while the result maps
                    // are keyed by the parameter's own name.
                    tokenService.SetTokenValue(input.Key, input.Value);
                    allValues[paramPair.TokenName] = input.Value;
                    allParameters[paramPair.TokenName] = paramPair;
                    coveredNames.Add(paramPair.TokenName);
                    if (paramPair.SourceNames != null)
                    {
                        coveredNames.UnionWith(paramPair.SourceNames);
                    }
                }
                else if (input.Key.StartsWith("$CWT_"))
                {
                    int prefixLength = "$CWT_".Length;
                    string tokenName = input.Key.Substring(prefixLength);
                    tokenService.SetTokenValue(Obnevio.Workflow.CommonWorkflowTokens.ResourceManager, tokenName, input.Value);
                }
            }

            foreach (KeyValuePair<string, object> input in values)
            {
                WorkflowUserParameter paramPair;
                // Second pass, source-name matches. Both Add calls must succeed, so neither the
                // input name nor the parameter's token name may already be claimed. For example,
                // take parameter Amount with source names Total and Sum, and inputs Total=5 and
                // Sum=7: when Total comes first, it sets Amount to 5 and covers Sum, so Sum is
                // skipped. If only the first Add succeeds, the input name stays covered and the
                // third pass skips it.
                if (!IsSystemParameter(input.Key) && sourceNameMap.TryGetValue(input.Key, out paramPair) && coveredNames.Add(input.Key) && coveredNames.Add(paramPair.TokenName))
                {
                    tokenService.SetTokenValue(paramPair.TokenName, input.Value);
                    allValues[paramPair.TokenName] = input.Value;
                    allParameters[paramPair.TokenName] = paramPair;
                    if (paramPair.SourceNames != null)
                    {
                        coveredNames.UnionWith(paramPair.SourceNames);
                    }
                }
            }

            foreach (KeyValuePair<string, object> input in values)
            {
                // Third pass, leftovers. System parameters are skipped unless the debugging
                // information asks to show them, and any name still uncovered is set as a token
                // under its own name.
                bool isSystemParameter = IsSystemParameter(input.Key);
                if (debuggingInformation != null && debuggingInformation.ShowSystemParameters)
                {
                    isSystemParameter = false;
                }
                if (!isSystemParameter && coveredNames.Add(input.Key))
                {
                    tokenService.SetTokenValue(input.Key, input.Value);
                        allValues[input.Key] = input.Value;
                        // Names that are not system tokens get a synthesized parameter so they
                        // appear in the XML. It is multivalued when the value is an ICollection,
                        // which a plain string is not.
                        if (!IsSystemToken(input.Key))
                        {
                            var userParameter = new WorkflowUserParameter();
                            userParameter.TokenName = input.Key;
                            userParameter.Style = ParameterStyle.InputFromWorkflow;
                            userParameter.IsMultivalued = input.Value is System.Collections.ICollection;
                            userParameter.Value = new string[0];
                            userParameter.TokenTags = Activities.TokenMetaTypes.String | Activities.TokenMetaTypes.Advanced;
                            allParameters[input.Key] = userParameter;
                        }
                }
            }

            if (allValues.Count > 0)
            {
                // allValues may hold only defaults, or names without a parameter entry; in that
                // case CreateXmlDocument itself returns null.
                return WorkflowUserParameters.CreateXmlDocument(allParameters, allValues);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a Parameters element with one Parameter per value whose key has a map entry, each
        /// carrying Style, Name and Multivalued attributes and a Values child. Keys without an
        /// entry are skipped. Returns the serialized string, or null when nothing matched.
        /// </summary>
        public static string CreateXmlDocument(Dictionary<string, WorkflowUserParameter> userParameterMap
            , Dictionary<string, object> actualValues
            )
        {
            var parametersDocument = new XmlDocument();
            var rootElement = parametersDocument.CreateElement("Parameters");
            parametersDocument.AppendChild(rootElement);
            bool hasValues = false;

            foreach (var actualPair in actualValues)
            {
                WorkflowUserParameter param;
                if (userParameterMap.TryGetValue(actualPair.Key, out param))
                {
                    hasValues = true;
                    var xmlParam = XmlUtility.AppendElement(rootElement, "Parameter");
                    XmlUtility.SetAttribute(xmlParam, "Style", param.Style);
                    // The name is taken from the parameter rather than from the value's key, so it
                    // is written with the parameter's own spelling.
                    xmlParam.SetAttribute("Name", param.TokenName);
                    XmlUtility.SetAttribute(xmlParam, "Multivalued", param.IsMultivalued);

                    object value = actualPair.Value;
                    var xmlValues = XmlUtility.AppendElement(xmlParam, "Values");
                    Specialized.WriteStandardValuesXml(xmlValues, value);
                }
            }

            if (hasValues)
            {
                var outputSettings = new System.Text.StringBuilder();
                using (var writer = XmlUtility.CreateXmlWriter(outputSettings, false))
                {
                    parametersDocument.Save(writer);
                }

                string parameterDocumentStr = outputSettings.ToString();

                return parameterDocumentStr;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reverses CreateXmlDocument's layout into items. Name becomes Key, the Multivalued flag
        /// becomes a Type of "Multivalued" or empty, and the Values element is kept as raw XML in
        /// Value. A document without a Parameters root adds nothing, and malformed XML makes
        /// LoadXml throw.
        /// </summary>
        public static void ParseXmlDocumentForDownload(string parameterXml
            , List<ServerDataItem> parameters
            )
        {
            var paramDocument = new XmlDocument();
            paramDocument.LoadXml(parameterXml);

            var rootElem = paramDocument["Parameters"];
            if (rootElem != null)
            {
                // GetElementsByTagName finds Parameter elements at any depth below the root, not
                // only direct children.
                foreach (XmlElement paramElem in rootElem.GetElementsByTagName("Parameter"))
                {
                    ServerDataItem newItem = new ServerDataItem();
                    newItem.Key = paramElem.GetAttribute("Name");
                    newItem.Type = XmlUtility.GetAttributeAsBoolean(paramElem, "Multivalued", false) ? "Multivalued" : string.Empty;

                    XmlElement valuesElement = paramElem["Values"];
                    // An item is still added when it has no Values element; its Value is then left
                    // unset.
                    if (valuesElement != null)
                    {
                        newItem.Value = valuesElement.OuterXml;
                    }
                    parameters.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Sets each output-style parameter's token from its stored value through the Value getter,
        /// so a single-valued output passes a one-element array.
        /// </summary>
        public static void SetOutputParameters(ActivityExecutionContext context, ITokenService tokenService, WorkflowUserParameters parameters)
        {
            if (parameters != null)
            {
                foreach (WorkflowUserParameter parameter in parameters)
                {
                    if (parameter.Style == ParameterStyle.Output)
                    {
                        tokenService.SetTokenValue(context.Activity, parameter.TokenName, parameter.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns returned output values to tokens, accepting either a parameter's token name or
        /// one of its source names. It then tracks which expected names got no value and which
        /// returned names matched nothing. A null parameter list or empty XML is treated as empty,
        /// so in the first case every returned name is reported as unmatched.
        /// </summary>
        public static void SetOutputParameters(ActivityExecutionContext context, ITokenService tokenService, WorkflowUserParameters parameters, string outputParameterXml)
        {         
            if (parameters == null)
            {
                parameters = new WorkflowUserParameters();
            }

            Dictionary<string, object> returnValues = null;

            if (!string.IsNullOrEmpty(outputParameterXml))
            {
                returnValues = Specialized.ParseParameterValues(outputParameterXml, true);
            }
            else
            {
                returnValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }

            Dictionary<string, WorkflowUserParameter> outputParameters = new Dictionary<string, WorkflowUserParameter>(StringComparer.OrdinalIgnoreCase);
            parameters.PopulateParameterMap(outputParameters, ParameterStyle.Output, PopulateStyle.Both);

            // Names are removed from both sets as values are assigned, and whatever remains
            // afterwards is reported.
            HashSet<string> returnedParameterNames = new HashSet<string>(returnValues.Keys, StringComparer.OrdinalIgnoreCase);
            HashSet<string> expectedOutputParameterNames = new HashSet<string>(outputParameters.Keys, StringComparer.OrdinalIgnoreCase);                        

            if (outputParameters.Count > 0)
            {
                // An exception stops the loop and is logged and tracked; the remaining returned
                // values stay unassigned and show up in the reports below.
                try
                {
                    foreach (KeyValuePair<string, object> pair in returnValues)
                    {
                        WorkflowUserParameter outputParamPair;
                        if (outputParameters.TryGetValue(pair.Key, out outputParamPair))
                        {
                            // The token is set under the parameter's own name, whichever name the
                            // value was returned under.
                            tokenService.SetTokenValue(context.Activity, outputParamPair.TokenName, pair.Value);
                            expectedOutputParameterNames.Remove(pair.Key);
                            returnedParameterNames.Remove(pair.Key);
                        }
                    }
                }
                catch (Exception e)
                {
                    WfLog.TraceActivity(e.ToString());
                    context.TrackData("{21}", e);
                }
            }

            if (expectedOutputParameterNames.Count > 0)
            {
                context.TrackData("{21}", WER.FormatTrackingMessage(699, string.Join(", ", expectedOutputParameterNames)));
            }

            if (returnedParameterNames.Count > 0)
            {
                context.TrackData("{22}", WER.FormatTrackingMessage(692, string.Join(", ", returnedParameterNames)));
            }
        }
    }
}
