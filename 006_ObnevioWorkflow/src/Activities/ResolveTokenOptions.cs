namespace Obnevio.Workflow.Activities
{
   using Obnevio.Workflow.ComponentModel;
   using System;
   using System.Collections.Generic;
   using System.Text;
   using System.Workflow.ComponentModel;

   /// <summary>
   /// Options to pass in for tokenized resolved
   /// </summary>
   public class ResolveTokenOptions
   {
      [Flags]
      public enum SpecialOptions
      {
          /// <summary>
          /// Tokens are replaced normally
          /// </summary>
          None = 0,

          /// <summary>
          /// Logs a warning about unknown tokens in the error log.
          /// </summary>
          WarnAboutMissingTokens = 0x01,

          /// <summary>
          /// This is one bit among the other flags; the combinations are built through
          /// SetSpecialOption.
          /// </summary>
          ResolveForTracking = 0x02,

          /// <summary>
          /// Replaces tokens with blank when they cannot be resolved.
          /// </summary>
          ReplaceWithBlanks = 0x04,

          /// <summary>
          /// Encodes the resulting token value as html. This is preferrable instead of encoding
          /// the string on a token-by-token basis because we don't have to worry about whether a token
          /// has already been encoded or not.
          /// </summary>
         /// <remarks>It is assumed that tokenized string is already encoded. Encoding occurs right before the
         /// strings are written to the resulting html.</remarks>
          HtmlEncode = 0x08,
         /// <summary>
         /// Does not remove delimiters of the tokens
         /// </summary>
          DoNotStripDelimiters = 0x10,
         /// <summary>
         /// Strips delimiters of the tokens only
         /// </summary>
          StripDelimitersOnly = 0x20,
      }

      private Activity contextActivity;

      private IDictionary<string, object> customTokens;
      private ResolveTokenMethod resolveMethod;
      /// <summary>
      /// By default only WarnAboutMissingTokens is set. The constructor that takes text then also
      /// sets ReplaceWithBlanks, because it defaults to true.
      /// </summary>
      private SpecialOptions specialOptions = ResolveTokenOptions.SpecialOptions.WarnAboutMissingTokens;
      /// <summary>
      /// Token names in this set are compared ignoring case and culture.
      /// </summary>
      private HashSet<string> tokensToIgnore = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
      private string text = string.Empty;
      private SpecialTextFormat? replaceWithSpecialFormatWhenPossible = null;

      /// <summary>
      /// Constructs a new resolve named options parmaters
      /// </summary>
      public ResolveTokenOptions()
      { 
      }

      /// <summary>
      /// Constructs a new resolve named options parmaters
      /// </summary>
      /// <param name="text">Text to parse</param>
      /// <param name="contextActivity">Context of the text, can be null.</param>
      /// <param name="replaceWithBlank">Should the tokens be replaced with a blank value, or the original token?</param>
      /// <param name="method">Rules to search for tokens instead of the default rules</param>
      public ResolveTokenOptions(string text, Activity contextActivity = null, bool replaceWithBlank = true, ResolveTokenMethod method = ResolveTokenMethod.Text)
      {
         this.text = text;
         this.contextActivity = contextActivity;
         // The flag is set through the property, so it is ORed into specialOptions and the default
         // warning flag is kept.
         this.ReplaceWithBlanks = replaceWithBlank;
         this.resolveMethod = method;
      }

      /// <summary>
      /// Context to resolve the tokens with.
      /// </summary>
      public Activity ContextActivity
      {
         get { return contextActivity; }
         set { contextActivity = value; }
      }

      /// <summary>
      /// Custom string tokens that should not be enumerated, but directly replaced with the values.
      /// </summary>
      public IDictionary<string, object> CustomTokens
      {
         get { return customTokens; }
         set { customTokens = value; }
      }

      /// <summary>
      /// The text to resolve.
      /// </summary>
      public string Text
      {
         get { return text; }
         set { text = value; }
      }

      /// <summary>
      /// This is a view over the ReplaceWithBlanks bit in Flags, not a separate field.
      /// </summary>
      public bool ReplaceWithBlanks
      {
         get { return this.HasSpecialOption(SpecialOptions.ReplaceWithBlanks); }
         set { this.SetSpecialOption(SpecialOptions.ReplaceWithBlanks, value); }
      }

      /// <summary>
      /// This is a view over the HtmlEncode bit in Flags.
      /// </summary>
      public bool HtmlEncodeTokenValues
      {
         get { return this.HasSpecialOption(SpecialOptions.HtmlEncode); }
         set { this.SetSpecialOption(SpecialOptions.HtmlEncode, value); }
      }

      /// <summary>
      /// A null value means no special format is requested.
      /// </summary>
      public SpecialTextFormat? ReplaceWithSpecialFormatWhenAvailable
      {
         get { return replaceWithSpecialFormatWhenPossible; }
         set { replaceWithSpecialFormatWhenPossible = value; }
      }

      /// <summary>
      /// Method for resolving token names.
      /// </summary>
      public ResolveTokenMethod ResolveMethod
      {
         get { return resolveMethod; }
         set { resolveMethod = value; }
      }

      /// <summary>
      /// This is read-only: callers add to or remove from this set, but cannot replace it.
      /// </summary>
      public HashSet<string> TokensToNotReplaceWithBlank
      { 
         get { return tokensToIgnore; }
      }

      /// <summary>
      /// Special options indicating how values should be resolved.
      /// </summary>
      public SpecialOptions Flags
      {
         get { return specialOptions; }
         set { specialOptions = value; }
      }

      /// <summary>
      /// Setting ORs the bits in and clearing masks them out. Other bits in Flags are left
      /// untouched, and several flags can be passed together.
      /// </summary>
      public void SetSpecialOption(ResolveTokenOptions.SpecialOptions options, bool isSet)
      {
         if (isSet)
         {
            specialOptions |= options;
         }
         else
         {
            specialOptions &= ~options;
         }
      }

      public bool HasSpecialOption(ResolveTokenOptions.SpecialOptions option)
      {
         // HasFlag is true only if every bit in option is set. Passing None always returns true.
         return specialOptions.HasFlag(option);
      }
   }
}
