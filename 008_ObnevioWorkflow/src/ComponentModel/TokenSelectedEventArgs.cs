using Obnevio;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Provides data for the TokenSelected event
	/// </summary>
	public class TokenSelectedEventArgs : Obnevio.PairEventArgs<string, bool>
	{
		/// <summary>
		/// Initializes a new instance of the TokenSelectedEventArgs class.
		/// </summary>
		/// <param name="tokenText">A string value used to initialize the TokenText property</param>
		/// <param name="needsTokenFormatting">A bool value that indicates whether the token text needs to be formatted by surrounding it in quotes or brackets</param>
		public TokenSelectedEventArgs(string tokenText, bool needsTokenFormatting)
			: base(tokenText, needsTokenFormatting)
		{
			// Every new instance starts as unhandled, so a handler that inserts the token
			// should set this to true itself.
			Handled = false;
		}
		/// <summary>
		/// <para>Gets a value that indicates whether the event was handled by an event handler. If an event was
		/// handled, it will not continue to fire once it reaches the current activity. </para>
		/// <para>If the property is false, then the handler of this event should take action to handle the
		/// event, e.g. inserting the token text into an argument value in the form designer.</para> 
		/// </summary>
		public bool Handled
		{
			// The setter is public so any handler along the route can mark the event handled and
			// stop it firing further.
			get;
			set;
		}

		/// <summary>
		/// Gets the text of the token to insert.
		/// </summary>
		public string TokenText
		{
			// The token text and the formatting flag are stored as the first and second values of
			// the base pair.
			get { return base.First; }
		}

		/// <summary>
		/// <para>Gets a bool value that indicates whether the token text needs to be formatted by surrounding the text in quotes or brackets to make a token. </para>
		/// <para>If a value is not specified, use the TokenAttribute.NeedsTokenFormatting property for the appropriate DataValue type to determine how to format the text.</para>
		/// </summary>
		public bool NeedsTokenFormatting
		{
			get { return base.Second; }
		}
	}
}
