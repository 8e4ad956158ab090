using Obnevio.ComponentModel;
using System;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Represents an attribute that specifies keywords for <see cref="Obnevio.Workflow.ComponentModel.IActivityProxy"/> class.
    /// </summary>
    public class ActivityKeywordsAttribute : MetadataAttribute
    {

        #region Constructor

        /// <summary>
        /// Represents an attribute that specifies keywords for <see cref="Obnevio.Workflow.ComponentModel.IActivityProxy"/> class.
        /// </summary>
        public ActivityKeywordsAttribute()
        {
        }

        /// <summary>
        /// Represents an attribute that specifies keywords for <see cref="Obnevio.Workflow.ComponentModel.IActivityProxy"/> class.
        /// </summary>
        /// <param name="keywords">Keywords to use as meta-data.</param>
        public ActivityKeywordsAttribute(params string[] keywords)
            : base(keywords)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value that indicates whether to localize the values use in the <see cref="File"/> property.
        /// </summary>
        /// <value>
        /// True if localize; otherwise, False.
        /// </value>
        public bool Localize
        {
            get
            {
                return this.localize;
            }
            set
            {
                // Enabling Localize after File is set replaces File with its resource lookup only
                // once. Turning Localize off later does not restore the original value.
                if (this.localize != value)
                {
                    this.localize = value;

                    if (this.localize)
                    {
                        if (!string.IsNullOrEmpty(this.File) && !this.replaced)
                        {
                            // The as cast gives null when the resource is missing or is not a
                            // string.
                            base.File = SR.GetObject(this.File) as string;
                            this.replaced = true;
                        }
                    }
                  
                }
            }
        }

        /// <summary>
        /// Gets the path to a text file containing keyword values.
        /// </summary>
        /// <value>
        /// The path to a text file containing keyword values.
        /// </value>
        public override string File
        {
            get
            {
                return base.File;
            }
            set
            {
                // The replaced flag is shared with Metadata. Once File or Metadata has been
                // localized, later File assignments are silently ignored.
                if (!this.replaced)
                {
                    if (this.Localize)
                    {
                        var filePath = SR.GetObject(value) as string;
                        base.File = filePath;
                        this.replaced = true;
                    }
                    else
                    {
                        base.File = value;
                    }
                  
                }
            }
        }

        /// <summary>
        /// Gets metadata.
        /// </summary>
        /// <value>
        /// The metadata.
        /// </value>
        public override string[] Metadata
        {
            get
            {
                // Values are translated only if File has not already been localized, and only on
                // the first read.
                if (!this.replaced && this.Localize)
                {
                    for (int i = 0; i < base.MetadataValues.Length; i++)
                    {
                        try
                        {
                            // Each value is used as a resource key and overwritten in place. A
                            // failed lookup leaves an empty string rather than throwing.
                            base.MetadataValues[i] = SR.GetString(base.MetadataValues[i]);
                        }
                        catch
                        {
                            base.MetadataValues[i] = string.Empty;
                        }
                    }

                    this.replaced = true;
                }

                return base.MetadataValues;
            }
        }

        #endregion
        #region Protected functions
        /// <summary>
        /// Extracts metadata values from the specified file.
        /// </summary>
        /// <param name="file">The file containing the metadata values.</param>
        protected override void ExtractMetadataFromFile(string file)
        {
            if (this.Localize)
            {
                // When localized, the argument is split directly as text rather than handed to the
                // base. CRLF and LF both split, and blank lines are dropped: "a\r\n\r\nb\n" gives
                // ["a", "b"].
                base.MetadataValues = file.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                base.ExtractMetadataFromFile(file);
            }
            
        }
        #endregion
        #region Private Fields

        private bool replaced = false;
        private bool localize = false;

        #endregion
    }
}
