using System;
using Obnevio.Custom.Activities.Design;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// A token an activity defines from its own settings (a name and a type chosen by the user).
    /// TokenId stays the same when the token is renamed, so the designer can rename the token where
    /// other activities use it.
    /// </summary>
    [Serializable]
    public abstract class TokenDefinitionBase
    {
        protected TokenDefinitionBase()
            : this(null, CustomTokenType.None)
        {
        }

        protected TokenDefinitionBase(string name, CustomTokenType tokenType)
        {
            this.Name = name;
            this.TokenType = tokenType;
            this.TokenId = Guid.NewGuid();
        }

        /// <summary>
        /// The token's name, without the activity name.
        /// </summary>
        public string Name { get; set; }

        public CustomTokenType TokenType { get; set; }

        /// <summary>
        /// A global token is referenced by its bare name; others by the activity name and the token name.
        /// </summary>
        public bool GlobalToken { get; set; }

        public Guid TokenId { get; set; }

        /// <summary>
        /// Shows a token definition to the designer's token utilities.
        /// </summary>
        internal class TokenDefinitionBridge : IProxyTokenBase
        {
            private readonly TokenDefinitionBase definition;

            public TokenDefinitionBridge(TokenDefinitionBase definition)
            {
                this.definition = definition;
            }

            public string Name
            {
                get { return this.definition.Name; }
            }

            public bool GlobalToken
            {
                get { return this.definition.GlobalToken; }
            }

            public TokenMetaTypes MetaTypes
            {
                get { return (TokenMetaTypes)this.definition.TokenType; }
            }

            public Guid TokenId
            {
                get { return this.definition.TokenId; }
            }
        }
    }

    /// <summary>
    /// A token an activity offers to the rest of the workflow, named "ActivityName_Name".
    /// </summary>
    public class CustomActivityToken
    {
        private readonly Token token;

        /// <param name="activityName">The safe name of the activity that sets the token.</param>
        /// <param name="name">The token's name, without the activity name.</param>
        /// <param name="valueType">The type of the token's value.</param>
        /// <param name="tokenType">The kinds of value the token holds.</param>
        public CustomActivityToken(string activityName, string name, Type valueType, CustomTokenType tokenType)
        {
            this.token = new Token(activityName, name, valueType, null, false, (TokenMetaTypes)tokenType);
        }

        internal Token RealObject
        {
            get { return this.token; }
        }
    }

    /// <summary>
    /// A token of an activity whose name or type changed, with its old and new names.
    /// </summary>
    public class CustomRenamedToken
    {
        private readonly RenamedToken token;

        internal CustomRenamedToken(RenamedToken token)
        {
            this.token = token;
        }

        internal RenamedToken RealObject
        {
            get { return this.token; }
        }
    }
}
