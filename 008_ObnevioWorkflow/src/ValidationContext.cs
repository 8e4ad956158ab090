/*
 * Carries the inputs for validating one activity (the cached property bag, the activity proxy, the
 * connection profile and the form) plus the errors found. Every value is fixed at construction;
 * only the contents of the error list change.
 */
using System.Collections.Generic;

using Obnevio.Collections;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow
{
    public class ValidationContext
    {
        PropertyBag cache;
        IActivityProxyEx proxy;
        List<MetadataValidationError> errors;
        IWorkflowProfile profile;
        ValidationForm form;

        public ValidationContext(PropertyBag cache, IActivityProxyEx proxy, IWorkflowProfile profile, ValidationForm form)
        {
            this.cache = cache;
            this.proxy = proxy;
            this.profile = profile;
            this.form = form;
            this.errors = new List<MetadataValidationError>();
        }

        public PropertyBag Cache
        {
            get { return this.cache; }
        }

        public IActivityProxyEx Proxy
        {
            get { return this.proxy; }
        }

        public IWorkflowProfile ConnectionProfile
        {
            get { return this.profile; }
        }

        public List<MetadataValidationError> Errors
        {
            // Returns the live list, which starts empty, so validators add errors to it directly.
            get { return this.errors; }
        }

        public ValidationForm Form
        {
            get { return this.form; }
        }

    }
}
