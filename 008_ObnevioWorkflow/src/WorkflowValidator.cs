/*
 * Validates a sequential workflow tree and reports errors into a ValidationForm. Validate first
 * synchronizes the root's attached property collections, then walks the tree once for design
 * checks and, if asked, again for metadata checks, and finally reports synchronization exceptions.
 * RecursiveCheckActivities does the per-activity work, building validators from attributes and
 * recursing into children; GetProfile finds the profile a metadata check needs. A static set of
 * error keys suppresses repeats within one run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Obnevio.Project;

namespace Obnevio.Workflow
{
    public static class WorkflowValidator
    {
        /// <summary>
        /// Returns whether the design pass found no blocking errors; metadata and synchronization
        /// errors are shown on the form but do not change the result. A root that is not an
        /// LfSequentialWorkflowProxy gives false with nothing reported.
        /// </summary>
        public static bool Validate(ComponentModel.ICompositeActivityProxyEx root, ValidationForm form, bool validateMetadata, bool validateDesign)
        {
            // One cache shared by every validator context in both passes.
            Collections.PropertyBag validationCache = new Collections.PropertyBag();

            // Reset so duplicate suppression covers only this run.
            errorsToOnlyShowOnce.Clear();

            Activities.Proxies.LfSequentialWorkflowProxy p = root as Activities.Proxies.LfSequentialWorkflowProxy;

            if (p == null)
            {
                return false;
            }

            List<Exception> exceptions = new List<Exception>();

            ComponentModel.IAttachedPropertyContainer apc = p;

            if (apc != null)
            {
                ComponentModel.AttachedPropertyCollectionDesigner designer;
                ComponentModel.AttachedProperties.PropertyDesignerOptions options;
                Exception validateException;

                // A WorkflowServerNotFoundException, returned or thrown, ends the loop, so later
                // collections are not synchronized.
                foreach (ComponentModel.AttachedProperties.IAttachedPropertyCollection propertyCollection in apc.Collections)
                {
                    try
                    {
                        designer = apc.CreateDesigner(propertyCollection);

                        // Only designers flagged SupportsSynchronize run; each gets fresh options
                        // with the form and the root as context activity.
                        if (designer.HasFlag(ComponentModel.AttachedProperties.AttachedPropertyDesignerFlags.SupportsSynchronize))
                        {
                            options = new ComponentModel.AttachedProperties.PropertyDesignerOptions(form);
                            options.ContextActivity = root;
                            validateException = designer.Synchronize(options);
                            if (validateException != null)
                            {
                                exceptions.Add(validateException);
                            }

                            if (validateException is WorkflowServerNotFoundException)
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Thrown exceptions are kept and logged, then reported with the returned
                        // ones at the end.
                        exceptions.Add(e);
                        ExceptionHandler.DiagnosticException(e);
                        if (e is WorkflowServerNotFoundException)
                            break;
                    }
                }
            }

            MetadataValidationError error;

            // Design pass: validateMetadata is false, so designer errors are collected, and
            // validator design checks run only when validateDesign is set. Only this pass decides
            // publishing and the return value.
            bool valid = RecursiveCheckActivities(root, validationCache, form, false, validateDesign);

            if (valid)
            {
                form.AllowPublishing();
            }

            if (validateMetadata)
            {
                RecursiveCheckActivities(root, validationCache, form, true, false);
            }

            // Each synchronization exception becomes an Error-level entry on the root, added after
            // the activity errors and skipped if the same level and message was already shown.
            foreach (Exception excepion in exceptions)
            {
                error = new MetadataValidationError(excepion.Message, p, ErrorLevel.Error, null);

                if (ProcessUniqueError(error, errorsToOnlyShowOnce))
                {
                    form.AddError(error);
                }
            }

            return valid;
        }

        /// <summary>
        /// Validates one proxy and its subtree, returning false if any enabled activity produced a
        /// non-warning designer error or a shown validator error with IsError set; in the metadata
        /// pass only validator errors count.
        /// </summary>
        static bool RecursiveCheckActivities(ComponentModel.IActivityProxyEx proxy, Collections.PropertyBag cache, ValidationForm form, bool validateMetadata, bool validateDesign)
        {
            bool valid = true;

            if (form != null)
            {
                // A closed form stops the walk; true is returned so the early exit adds no
                // failure.
                if (form.IsClosed)
                {
                    return true;
                }

                form.SetActivityName(proxy.DisplayName);
                form.SetActionString(Resources.Validation_ValidatingActivity);
            }

            // A disabled activity is skipped with its whole subtree and gets no progress step.
            if (!proxy.Enabled)
            {
                return true;
            }

            // Errors are refreshed per property, then the remaining checks, so ValidationErrors is
            // current when read below.
            foreach (string propertyName in proxy.GetPropertyNames())
            {
                proxy.RefreshPropertyValidationErrors(propertyName);
            }

            proxy.RefreshOtherValidationErrors();

            // Designer errors are reported only in the design pass, so they are not listed twice;
            // warnings are shown without failing.
            if (!validateMetadata && proxy.ValidationErrors.Count > 0)
            {
                foreach (System.Workflow.ComponentModel.Compiler.ValidationError designerError in proxy.ValidationErrors)
                {
                    form.AddError(new MetadataValidationError(designerError, proxy));

                    if (!designerError.IsWarning)
                    {
                        valid = false;
                    }
                }
            }
            if (validateMetadata || validateDesign)
            {
                // Designer attributes tied to LFValidatorBase name the validators to create.
                DesignerAttribute[] designerAttributes = AttributeHelper.GetDesigners(proxy.GetType(), typeof(LFValidatorBase));
                List<LFValidatorBase> validators = new List<LFValidatorBase>();

                foreach (DesignerAttribute designerAttribute in designerAttributes)
                {
                    try
                    {
                        Type type = Type.GetType(designerAttribute.DesignerTypeName);
                        bool isSubclass = false;

                        // With several attributes, a type is dropped when another attribute names
                        // a subclass of it, so only the most derived validator runs; for A and B
                        // where B derives from A, only B is created.
                        if (designerAttributes.Length > 1)
                        {
                            foreach (DesignerAttribute otherAttribute in designerAttributes)
                            {
                                if (designerAttribute != otherAttribute)
                                {
                                    Type otherType = Type.GetType(otherAttribute.DesignerTypeName);
                                    if (otherType.IsSubclassOf(type))
                                    {
                                        isSubclass = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!isSubclass)
                        {
                            LFValidatorBase validator = (LFValidatorBase)Activator.CreateInstance(type);
                            validators.Add(validator);
                        }
                    }
                    catch (Exception e)
                    {
                        // A validator type that fails to load or create is shown to the user and
                        // skipped; the rest still run.
                        BaseProject.ShowErrorMessage(e);
                    }
                }

                // Validators from LFActivityValidatorAttribute are added as well, without the
                // subclass filter.
                ComponentModel.LFActivityValidatorAttribute[] validatorAttributes = AttributeHelper.GetAttributes<ComponentModel.LFActivityValidatorAttribute>(proxy.GetType());

                foreach (ComponentModel.LFActivityValidatorAttribute validatorAttribute in validatorAttributes)
                {
                    if (validatorAttribute != null)
                    {
                        LFValidatorBase validator = (LFValidatorBase)Activator.CreateInstance(validatorAttribute.Type);
                        validators.Add(validator);
                    }
                }

                foreach (LFValidatorBase validator in validators)
                {
                    ComponentModel.IWorkflowProfile profile = null;
                    // Only the metadata pass looks up a profile, and only for validators that need
                    // one; such a validator is skipped when no profile is found.
                    if (validateMetadata && validator.RequiresProfile(proxy))
                    {
                        profile = GetProfile(proxy);
                        if (profile == null) //Possible in the case of script tasks, which don't have any usename/password/workflow server to check
                        {
                            continue;
                        }
                    }

                    ValidationContext context = new ValidationContext(cache, proxy, profile, form);
                    validator.Context = context;

                    if (validateMetadata)
                    {
                        validator.Validate(context);
                    }
                    else
                    {
                        validator.ValidateDesign(context);
                    }

                    if (context.Errors.Count > 0)
                    {
                        foreach (MetadataValidationError error in context.Errors)
                        {
                            // Errors marked OnlyShowOnce pass through the run-wide set, so a
                            // repeat with the same level and message is neither shown nor counted.
                            if (!error.OnlyShowOnce || ProcessUniqueError(error, errorsToOnlyShowOnce))
                            {
                                form.AddError(error);
                                if (error.IsError)
                                    valid = false;
                            }
                        }
                    }
                }
            }

            if (proxy is ComponentModel.ICompositeActivityProxyEx)
            {
                ComponentModel.ICompositeActivityProxyEx composite = proxy as ComponentModel.ICompositeActivityProxyEx;
                foreach (ComponentModel.IActivityProxyEx childProxy in composite.Children)
                {
                    // &= evaluates every child call, so all children are still validated after one
                    // fails.
                    valid &= RecursiveCheckActivities(childProxy, cache, form, validateMetadata, validateDesign);
                }
            }

            // Progress advances once per visited enabled activity, after its subtree.
            if (form != null)
            {
                form.IncrementProgress();
            }

            return valid;
        }

        /// <summary>
        /// Returns the proxy itself if it is a profile, else the nearest ancestor up the Parent
        /// chain that is one, or null when none is found.
        /// </summary>
        static ComponentModel.IWorkflowProfile GetProfile(ComponentModel.IActivityProxyEx proxy)
        {
            ComponentModel.IWorkflowProfile profile = null;

            if (proxy is ComponentModel.IWorkflowProfile)
            {
                profile = proxy as ComponentModel.IWorkflowProfile;
            }
            else
            {
                ComponentModel.IActivityProxyEx current = proxy.Parent;

                while (current != null)
                {
                    if (current is ComponentModel.IWorkflowProfile)
                    {
                        profile = current as ComponentModel.IWorkflowProfile;
                        break;
                    }

                    current = current.Parent;
                }
            }

            return profile;
        }

        /// <summary>
        /// Returns true and records the key the first time it is seen, false on repeats. The key
        /// joins the level name and message, so Error with message "Missing" gives "ErrorMissing".
        /// </summary>
        static bool ProcessUniqueError(MetadataValidationError error, HashSet<string> uniqueErrors)
        {
            if (uniqueErrors.Contains(error.ErrorLevel.ToString() + error.Error.Message))
            {
                return false;
            }
            uniqueErrors.Add(error.ErrorLevel.ToString() + error.Error.Message);
            return true;
        }

        /// <summary>
        /// Holds keys built by ProcessUniqueError; being static, it outlives each call.
        /// </summary>
        static HashSet<string> errorsToOnlyShowOnce = new HashSet<string>();
    }
}
