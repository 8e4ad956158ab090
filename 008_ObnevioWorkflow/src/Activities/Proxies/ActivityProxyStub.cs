/*
 * Represents an activity recorded under a type for which no proxy is available. It keeps the
 * recorded type name, child activities and layout so the workflow can still be opened and saved.
 * Reading first takes the Type and ExecutionStyle attributes, which decide whether the designer
 * draws a collapsed box or a vertical or horizontal composite. ReadProperties then recovers the
 * name and type, skips unknown content, loads children and reports the type in an error message.
 * Writing puts the type and orientation back, and Validate adds an error on every run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Workflow.ComponentModel;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using System.Windows.Forms;
using System.Linq.Expressions;

namespace Obnevio.Workflow.Activities.Proxies
{
	/// <summary>
	/// This is a bogus activity that allows us to forget about the unknown activity proxy.
	/// </summary>
	[SRBitmap("Warning")]
	[ProxyFor(typeof(Activity))]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerVisible(false)]
	[SRCategory("CategoryGeneral")]
	[SRDisplayName("ActivityProxyStub_Name")]
	[SRDescription("ActivityProxyStub_Desc")]
	[HelpTopic("")]
	public sealed class ActivityProxyStub : CompositeActivityProxyEx, ISupportDynamicActivityUI
	{
		#region private members

		/// <summary>
		/// Recorded type name from which the error messages take the short name, assembly and
		/// version; null until read from XML.
		/// </summary>
		private string stubType = null;
        /// <summary>
        /// isCompositeUI and orientation are derived from the ExecutionStyle attribute and select
        /// the designer UI in GetActivityUIType.
        /// </summary>
        private bool isCompositeUI = false;
        private Orientation orientation = Orientation.Vertical;

		#endregion

		#region Constructors

		public ActivityProxyStub()
		{
			AddAllowedParentType(typeof(Int32));
			AddAllowedChildType(typeof(Int32));
			DefaultChildType = null;
		}

		#endregion

		#region Public Properties

		[Browsable(false)]
		public override ChildrenExecutionStyle ExecutionStyle
		{
			get
			{
				return base.ExecutionStyle;
			}
		}

		[Browsable(false)]
		public string StubType
		{
			get
			{
				return stubType;
			}
		}

		#endregion

		#region Read/Write Methods

		/// <summary>
		/// Parsed only to derive the two UI fields; the ExecutionStyle property still reports the
		/// base value.
		/// </summary>
		private ChildrenExecutionStyle executionStyle;

		protected override void ReadCustomXmlAttributes(XmlReader reader)
		{
			base.ReadCustomXmlAttributes(reader);
			stubType = reader.GetAttribute("Type");

			var executionStyleString = reader.GetAttribute("ExecutionStyle");
			if (!string.IsNullOrEmpty(executionStyleString))
			{
				// Worked cases: Parallel or Conditional give a horizontal composite, Sequential a
				// vertical one, NonComposite a collapsed box; a string that does not parse leaves
				// the enum's default value.
				Enum.TryParse<ChildrenExecutionStyle>(executionStyleString, out executionStyle);
                isCompositeUI = (executionStyle != ChildrenExecutionStyle.NonComposite);
                orientation = (executionStyle == ChildrenExecutionStyle.Conditional || executionStyle == ChildrenExecutionStyle.Parallel)
                                ? Orientation.Horizontal : Orientation.Vertical;
			}
			else
			{
				// With no attribute the stub is drawn collapsed and vertical.
				executionStyle = ChildrenExecutionStyle.NonComposite;
                isCompositeUI = false;
                orientation = Orientation.Vertical;
			}
		}

		protected override void WriteProperties(XmlWriter writer)
		{
			base.WriteProperties(writer);
			// Writing the Type element back lets ReadProperties restore stubType on the next load,
			// so the recorded type name is kept across saves.
			writer.WriteElementString("Type", stubType);
		}

		protected override void WriteCustomXmlAttributes(XmlWriter writer)
		{
			base.WriteCustomXmlAttributes(writer);

			//Add the Orientation since this is already used on save, and we don't want to remove it.
			writer.WriteAttributeString("Orientation", orientation == Orientation.Vertical ? "Vertical" : "Horizontal");
		}

		protected override void ReadProperties(XmlReader reader)
		{
			// Name may come before or after Type; bNameRead stops base.ReadProperties from running
			// twice.
			bool bNameRead = false;
			if (reader.IsStartElement("Name"))
			{
				base.ReadProperties(reader);
				bNameRead = true;
			}
            if (reader.IsStartElement("Type"))
            {
                stubType = reader.ReadElementString("Type");
            }

			// Skips each node it does not recognise until the Activities element, the closing
			// Activity tag or end of input, so unknown properties are read past instead of
			// stopping the load.
			while (!reader.IsStartElement("Activities") && (reader.Name != "Activity" || reader.NodeType != XmlNodeType.EndElement) && !reader.EOF)
			{
                if (!bNameRead && reader.IsStartElement("Name"))
                {
                    base.ReadProperties(reader);
                    bNameRead = true;
                }
				else
				{
					reader.Read();
				}
			}
			// Child activities are loaded only when an Activities element was reached.
			if (reader.IsStartElement("Activities"))
			{
				ReadCustomXmlElements(reader);
			}

			// Runs on every load, so opening a workflow that contains a stub shows an error built
			// from the type's short name, assembly and version.
			string shortType = TypeGetter.GetTypeName(stubType, true);
			string error = WER.FormatErrorMessage(522, shortType);
			string assembly = TypeGetter.GetAssemblyName(stubType);
			string version = TypeGetter.GetAssemblyVersion(stubType);
			string errorDetail = WER.FormatErrorMessage(523, shortType, assembly, version);
            Obnevio.Project.BaseProject.ShowErrorMessage(error, new Exception(errorDetail), true);
		}

		#endregion

		#region Validation Methods

		protected override void Validate(IValidationErrorCollection collection)
		{
			base.Validate(collection);

			// Adds the same message shown on load, so validating any workflow that contains a stub
			// reports an error.
			string shortType = TypeGetter.GetTypeName(stubType, true);
			string error = WER.FormatErrorMessage(522, shortType);
			collection.AddError(error);
		}
		#endregion

		#region ISupportDynamicActivityUI Members

		Type ISupportDynamicActivityUI.GetActivityUIType()
		{
            // The choice depends only on values set in ReadCustomXmlAttributes, so a stub created
            // without reading XML is drawn with CollapsedCompositeActivityUI.
            if (isCompositeUI)
            {
                return orientation == Orientation.Horizontal ? typeof(HorizontalCompositeActivityUI) : typeof(CompositeActivityUI);
            }
            else
            {
                return typeof(CollapsedCompositeActivityUI);
            }
		}

		object[] ISupportDynamicActivityUI.GetConstructorArguments(Type activityUIType)
		{
			return null;
		}

        void ISupportDynamicActivityUI.InitializeActivityUI(IActivityUI activityUI)
        {

        }

        #endregion
    }
}
