/*
 * Holds the identifiers of a workflow publish (workflow id, version, target server and its root
 * web URL), alongside an attribute that records, as plain strings, the names of methods to run
 * before and after publishing.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
	public class PublishInvokeContext
	{
		public int WorkflowId { get; set; }

		public int Version { get; set; }

		/// <summary>
		/// the server we are publishing to
		/// </summary>
		public string WorkflowServerId { get; set; }

		public string WorkflowServerRootWebUrl { get; set; }
	}

	public class PublishInvokeAttribute : Attribute
	{
		private string prePublishMethodName;

		private string postPublishMethodName;

		/// <summary>
		/// Either name may be null, since the constructor stores both without checks and the
		/// setters allow later replacement.
		/// </summary>
		public PublishInvokeAttribute( string prePublishMethod, string postPublishMethod )
		{
			prePublishMethodName = prePublishMethod;
			postPublishMethodName = postPublishMethod;
		}

		public string PrePublishMethod
		{
			get { return prePublishMethodName; }
			set { prePublishMethodName = value; }
		}
		public string PostPublishMethod
		{
			get { return postPublishMethodName; }
			set { postPublishMethodName = value; }
		}
	}
}
