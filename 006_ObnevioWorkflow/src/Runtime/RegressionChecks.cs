/*
 * Checks that the workflow markup serializer round-trips each activity's property values.
 * RunAllChecks walks an activity and its composite children depth first and runs the per-activity
 * check on each. CouldThatNastySCRHappen serializes every non-null, non-event dependency property
 * value to XML, deserializes it, and serializes the result again. Whenever the two outputs differ,
 * it tracks an exception carrying both strings. Failures are reported through tracking rather than
 * thrown.
 */
using System;
using System.ComponentModel.Design;

using System.Text;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Xml;
using System.IO;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using DependencyObject = System.Workflow.ComponentModel.DependencyObject;

namespace Obnevio.Workflow.Runtime
{
    static class RegressionChecks
    {
        internal static void RunAllChecks(ActivityExecutionContext executionContext)
        {
            // Starts the walk at the context's own activity.
            RunAllChecks(executionContext, executionContext.Activity);
        }
        internal static void RunAllChecks(ActivityExecutionContext executionContext, Activity activity)
        {
            // Each call has its own catch, so an exception in one child's check skips that child's
            // descendants while its siblings still run. The Data entry records the context's
            // activity name, not the failing child's.
            try
            {
                RunActivityChecks(activity, executionContext);
                if (activity is CompositeActivity)
                {
                    foreach (Activity child in ((CompositeActivity)activity).Activities)
                    {
                        RunAllChecks(executionContext, child);
                    }
                }
            }
            catch (Exception e)
            {
                e.Data["Activity"] = executionContext.Activity.Name;
                executionContext.TrackData("{20}", e);
            }
        }

        internal static void RunActivityChecks(Activity activity, ActivityExecutionContext context)
        {
            // The boolean result is discarded here, so mismatches are visible only through
            // tracking.
            CouldThatNastySCRHappen(activity, context);
        }

        internal static bool CouldThatNastySCRHappen(Activity activity, ActivityExecutionContext context)
        {
            // One serializer instance is reused for every property of the activity.
            WorkflowMarkupSerializer serializer = new WorkflowMarkupSerializer();
            bool noErrors = true;

            // Walks the properties registered for the activity's runtime type; event properties
            // are excluded and null values are not serialized.
            foreach (DependencyProperty property in DependencyProperty.FromType(activity.GetType()))
            {
                if (!property.IsEvent)
                {
                    object val = activity.GetValue(property);
                    if (val != null)
                    {
                        StringBuilder actual = new StringBuilder();
                        StringBuilder expected = new StringBuilder();
                        using (var writer = System.Xml.XmlWriter.Create(actual))
                        {
                            serializer.Serialize(writer, val);
                        }

                        using (var stringReader = new StringReader(actual.ToString()))
                        using (var xmlReader = System.Xml.XmlReader.Create(stringReader))
                        {
                            // val is replaced by the deserialized copy, so everything below works
                            // on the round-tripped object rather than on the activity's value.
                            val = serializer.Deserialize(xmlReader);
                        }

                        // A value that deserializes to null is skipped without comment when the
                        // property's owner type name starts with "Obnevio"; otherwise it is still
                        // not compared, because the inner check also requires a value.
                        if (val != null || !property.OwnerType.AssemblyQualifiedName.StartsWith("Obnevio"))
                        {
                            if (val != null)
                            {
                                using (var writer = System.Xml.XmlWriter.Create(expected))
                                {
                                    serializer.Serialize(writer, val);
                                }
                                // Compares serialized text rather than objects: the first output
                                // against the output of the deserialized copy. Any textual
                                // difference counts as a mismatch.
                                bool matching = actual.ToString() == expected.ToString();
                                if (!matching)
                                {
                                    // The exception only carries the details and is tracked, not
                                    // thrown; Value1 holds the first serialization and Value2 the
                                    // second.
                                    var e = new Exception(string.Format("Activity {0}:{1}, property '{2}' values are not equal.", activity.GetType().Name, activity.Name, property.Name));
                                    e.Data["Activity"] = activity.QualifiedName;
                                    e.Data["PropertyName"] = property.Name;
                                    e.Data["Value1"] = actual.ToString();
                                    e.Data["Value2"] = expected.ToString();
                                    e.Data["Property"] = property.ToString();
                                    context.TrackData("{20}", e);
                                    noErrors = false;
                                }
                            }
                        }
                    }
                }
            }

            // True only when every compared property matched.
            return noErrors;
        }
    }
}
