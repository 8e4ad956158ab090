using System;
using System.Collections.Generic;
using System.Globalization;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// A token an activity offers to the rest of the workflow, named "ActivityName_Name" unless
    /// the activity name is not prepended.
    /// </summary>
    public class Token
    {
        public Token(string activityName, string name, Type tokenType, string bindingName, bool doNotPrependActivityName)
            : this(activityName, name, tokenType, bindingName, doNotPrependActivityName, TokenMetaTypes.None, TokenMetaFlags.Default)
        {
        }

        public Token(string activityName, string name, Type tokenType, string bindingName, bool doNotPrependActivityName, TokenMetaTypes typeFlags)
            : this(activityName, name, tokenType, bindingName, doNotPrependActivityName, typeFlags, TokenMetaFlags.Default)
        {
        }

        public Token(string activityName, string name, Type tokenType, string bindingName, bool doNotPrependActivityName, TokenMetaTypes typeFlags, TokenMetaFlags metaFlags)
        {
            this.ActivityName = activityName;
            this.Name = name;
            this.TokenType = tokenType;
            this.BindingName = bindingName;
            this.DoNotPrependActivityName = doNotPrependActivityName;
            this.TypeFlags = typeFlags;
            this.MetaFlags = metaFlags;
        }

        /// <summary>The safe name of the activity that provides the token.</summary>
        public string ActivityName { get; set; }

        public string Name { get; set; }

        public Type TokenType { get; set; }

        /// <summary>The binding path the token's value is read from at run time.</summary>
        public string BindingName { get; set; }

        public bool DoNotPrependActivityName { get; set; }

        public TokenMetaTypes TypeFlags { get; set; }

        public TokenMetaFlags MetaFlags { get; set; }

        /// <summary>A type tag outside TokenMetaTypes, when the token has one.</summary>
        public string CustomMetaType { get; set; }

        /// <summary>The culture the token's name was produced in; null when it doesn't depend on one.</summary>
        public CultureInfo CultureInfo { get; set; }

        public string FullName
        {
            get
            {
                if (this.DoNotPrependActivityName || string.IsNullOrEmpty(this.ActivityName))
                {
                    return this.Name;
                }
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", this.ActivityName, this.Name);
            }
        }

        public bool HasMetaFlag(TokenMetaFlags flag)
        {
            return (this.MetaFlags & flag) == flag;
        }

        public void SetMetaFlags(TokenMetaFlags flags, bool set)
        {
            this.MetaFlags = set ? (this.MetaFlags | flags) : (this.MetaFlags & ~flags);
        }

        public bool HasAnyMetaType(TokenMetaTypes types)
        {
            return (this.TypeFlags & types) != TokenMetaTypes.None;
        }

        public void SetMetaTypes(TokenMetaTypes types, bool set)
        {
            this.TypeFlags = set ? (this.TypeFlags | types) : (this.TypeFlags & ~types);
        }

        public override string ToString()
        {
            return this.FullName;
        }
    }

    /// <summary>
    /// A token shown in the token tree under its prefix; a delay-loaded one fetches the tokens
    /// below it only when its node is expanded.
    /// </summary>
    public class CustomToken : Token
    {
        private Func<IEnumerable<Token>> callback;

        public CustomToken(string activityName, string prefix, string name, Type tokenType, Func<IEnumerable<Token>> callback)
            : base(activityName, name, tokenType, null, false)
        {
            this.Prefix = prefix;
            this.callback = callback;
        }

        public string Prefix { get; private set; }

        public bool IsDelayLoadedToken
        {
            get { return this.callback != null; }
        }

        public IEnumerable<Token> InvokeCallback()
        {
            return this.callback != null ? this.callback() : new Token[0];
        }
    }
}
