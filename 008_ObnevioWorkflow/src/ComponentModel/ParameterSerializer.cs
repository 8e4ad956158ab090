/*
 * Converts workflow parameters to and from XML. Writing emits one wrapper element, with a
 * SetOutputValuesViaTokens attribute only when the collection is a ParameterCollection, and one
 * Parameter child per parameter that the parameter fills in itself. Reading accepts that shape and
 * also the older InputParameters/OutputParameters wrappers, turning every entry into a
 * WorkflowUserParameter. The workflow overloads get back a ParameterCollection, and other callers
 * get a plain read-only list. When the reader is not on the named element, nothing is consumed and
 * the result is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using Obnevio.Collections;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Utility class for methods related to the parameters of a Workflow (or any object
	/// that implements IParameterizedWorkflow)
	/// </summary>
	public static class ParameterSerializer
	{
		#region Write Methods

		/// <summary>
		/// Writes the input and output parameters of the specified workflow
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="workflow"></param>
		public static void WriteParameters( XmlWriter writer, IParameterizedWorkflow workflow )
		{
			WriteParameters( writer, workflow.Parameters, "WorkflowParameters" );
		}

		/// <summary>
		/// Writes parameters
		/// </summary>
		public static void WriteParameters( XmlWriter writer, ReadOnlyCollection<IWorkflowParameter> parameters, string elementName )
		{
			// The wrapper is written even when parameters is null, so the reader then sees an
			// empty element.
			writer.WriteStartElement( elementName );

			if ( parameters is ParameterCollection )
			{
				Obnevio.Serialization.XmlUtility.WriteAttributeString( writer, "SetOutputValuesViaTokens",
					( ( ParameterCollection )parameters ).SetOutputValuesViaTokens );
			}

			if ( parameters != null )
			{
				foreach ( IWorkflowParameter param in parameters )
				{
					writer.WriteStartElement( "Parameter" );
					// Attributes go first because XmlWriter cannot add attributes to an element
					// once child content has been written.
					param.WriteXmlAttributes( writer );
					param.WriteXmlElements( writer );
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		#endregion

		#region Read Methods

		/// <summary>
		/// Reads the input and output parameters of the specified workflow
		/// </summary>
		public static void ReadParameters( XmlReader reader, IParameterizedWorkflow workflow )
		{
			// The cast holds because passing true makes the private overload build a
			// ParameterCollection.
			workflow.Parameters = ( ParameterCollection )ReadParameters( reader, "WorkflowParameters", true );
		}

		/// <summary>
		/// Reads parameters
		/// </summary>
		public static ReadOnlyCollection<IWorkflowParameter> ReadParameters( XmlReader reader, string elementName )
		{
			return ReadParameters( reader, elementName, false );
		}

		private static ReadOnlyCollection<IWorkflowParameter> ReadParameters( XmlReader reader, string elementName, bool createParameterCollection )
		{
			bool? setValuesViaTokens = null;
			List<IWorkflowParameter> parameters = new List<IWorkflowParameter>();
			// IsStartElement skips to content before testing, so leading whitespace or comments do
			// not stop a match.
			if ( reader.IsStartElement( elementName ) )
			{
				if ( createParameterCollection )
				{
					// A missing attribute leaves setValuesViaTokens null, so the default rule
					// further down decides the value.
					if ( reader.GetAttribute( "SetOutputValuesViaTokens" ) != null )
					{
						setValuesViaTokens = Obnevio.Serialization.XmlUtility.GetAttributeAsBoolean( reader, "SetOutputValuesViaTokens", false );
					}
				}

				// A self-closing element such as <WorkflowParameters/> has no end tag, so a single
				// Read steps past it instead of the start/end pair.
				if ( !reader.IsEmptyElement )
				{
					reader.ReadStartElement( elementName );

					#region Backwards compat - read input/output parameters
					// Backwards compatibility
					if ( reader.Name == "InputParameters" )
					{
						reader.ReadStartElement( "InputParameters" );

						while ( reader.IsStartElement( "InputParameter" ) )
						{
							WorkflowUserParameter parameter = new WorkflowUserParameter();
							// Attributes are read while the reader is still on the start tag, and
							// ReadStartElement then moves into the child content.
							parameter.ReadXmlAttributes( reader );
							reader.ReadStartElement( "InputParameter" );
							parameter.ReadXmlElements( reader );
							reader.ReadEndElement();

							parameters.Add( parameter );
						}

						// A self-closing <InputParameters/> leaves no end tag to consume, so
						// ReadEndElement runs only when that end tag is current.
						if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == "InputParameters" )
						{
							reader.ReadEndElement();
						}
					}
					if ( reader.Name == "OutputParameters" )
					{
						reader.ReadStartElement( "OutputParameters" );

						while ( reader.IsStartElement( "OutputParameter" ) )
						{
							WorkflowUserParameter parameter = new WorkflowUserParameter();
							parameter.ReadXmlAttributes( reader );
							reader.ReadStartElement( "OutputParameter" );
							parameter.ReadXmlElements( reader );
							reader.ReadEndElement();

							parameters.Add( parameter );
						}

						if ( reader.NodeType == XmlNodeType.EndElement && reader.Name == "OutputParameters" )
						{
							reader.ReadEndElement();
						}
					}
					#endregion

					while ( reader.IsStartElement( "Parameter" ) )
					{
						WorkflowUserParameter parameter = new WorkflowUserParameter();
						parameter.ReadXmlAttributes( reader );
						reader.ReadStartElement( "Parameter" );
						parameter.ReadXmlElements( reader );
						reader.ReadEndElement();

						parameters.Add( parameter );
					}
					// Consumes the wrapper's closing tag.
					reader.ReadEndElement();
				}
				else
				{
					reader.Read();
				}
			}

			// when the value was not read from the XML, output values are set via tokens
			// unless a string parameter holds a non-empty value
			if ( createParameterCollection )
			{
				// Example: one Constant parameter with a non-empty value gives false, while only
				// Variable parameters or empty Constants give true.
				if ( setValuesViaTokens == null )
				{
					setValuesViaTokens = true;
					foreach ( WorkflowUserParameter parameter in parameters )
					{
						if ( ( parameter.Style == ParameterStyle.Constant )
								&& parameter.Value != null 
								&& !parameter.Value.OnlyHasEmptyValues() )
						{
							setValuesViaTokens = false;
							break;
						}
					}
				}

				return new ParameterCollection( parameters, setValuesViaTokens.Value );
			}
			else
			{
				return parameters.AsReadOnly();
			}
		}

		#endregion
	}
}
