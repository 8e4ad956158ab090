using System;
using Obnevio.Workflow.Activities;
namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// A structure that represents tokenized data.
    /// </summary>
    public class DataToken
    {
        /// <summary>
        /// Create an empty data token.
        /// </summary>
        public DataToken()
        {

        }

        /// <summary>
        /// Create an object type data token.
        /// </summary>
        /// <param name="name"></param>
        public DataToken(string name) : this(name, typeof(object))
        {

        }

        /// <summary>
        /// Create a data token.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public DataToken(string name, Type type)
        {
            // ColumnName doubles as DisplayName when no separate display name is given.
            this.ColumnName = name;
            this.Type = type;
            this.DisplayName = name;
        }

        /// <summary>
        /// Create a data token.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="displayName"></param>
        /// <param name="metaTypes"></param>
        public DataToken(string name, System.Type type, string displayName, TokenMetaTypes metaTypes)
        {
            this.ColumnName = name;
            this.Type = type;
            this.DisplayName = displayName;
            this.MetaTypes = metaTypes;
        }

        public Type Type { get; set; }

        /// <summary>
        /// The actual name of the data token.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// The name that will be shown to the user.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Identifies what meta types are contained within the data token.
        /// </summary>
        public TokenMetaTypes MetaTypes { get; set; }
        /// <summary>
        /// This is not set by any constructor and defaults to false.
        /// </summary>
        public bool IsMultiValued { get; set; }


    }
}
