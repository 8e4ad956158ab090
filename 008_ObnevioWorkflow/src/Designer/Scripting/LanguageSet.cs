using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// A type that can hold one item per supported language.  
    /// </summary>
    /// <typeparam name="T">The type of item contained in the set.</typeparam>
    public class LanguageSet<T> : IEnumerable<T>
    {
        private T csharp;
        private T vb;

        #region Constructors

        /// <summary>
        /// Creates a new instance of a LanguageSet.
        /// </summary>
        public LanguageSet()
            : base()
        {
        }

        /// <summary>
        /// Creates a new instance of a LanguageSet.
        /// </summary>
        /// <param name="csharp">The element used when the language is set to C#.</param>
        /// <param name="vb">The element used when the language is set to Visual Basic.</param>
        public LanguageSet(T csharp, T vb)
            : this()
        {
            this.csharp = csharp;
            this.vb = vb;
        }

        #endregion //Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the element to use while the language is C#
        /// </summary>
        public T CSharp
        {
            get { return this.csharp; }
            set { this.csharp = value; }
        }

        /// <summary>
        /// Gets or sets the element to use while the language is Visual Basic
        /// </summary>
        public T VB
        {
            get { return this.vb; }
            set { this.vb = value; }
        }

        /// <summary>
        /// Gets or sets the element used in a specific language setting.
        /// </summary>
        /// <param name="language">The specified language to retrieve/set an item for.</param>
        /// <returns>The selected item for the specified language.</returns>
        public T this[Obnevio.ComponentModel.ScriptLanguage language]
        {
            get
            {
                // Only C_Sharp and VB_Net are mapped; any other language value throws in both the
                // getter and the setter.
                switch (language)
                {
                    case Obnevio.ComponentModel.ScriptLanguage.C_Sharp:
                        return this.CSharp;
                    case Obnevio.ComponentModel.ScriptLanguage.VB_Net:
                        return this.VB;
                    default:
                        throw new ArgumentException("language");
                }
            }
            set
            {
                switch (language)
                {
                    case Obnevio.ComponentModel.ScriptLanguage.C_Sharp:
                        this.CSharp = value;
                        break;
                    case Obnevio.ComponentModel.ScriptLanguage.VB_Net:
                        this.VB = value;
                        break;
                    default:
                        throw new ArgumentException("language");
                }
            }
        }

        #endregion //Public Properties

        #region IEnumerable<T> and IEnumerable Members

        /// <summary>
        /// Gets an enumerator to iterate through all languages.
        /// </summary>
        /// <returns>An enumerator to iterate through all parameters.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration always yields two items in the order C#, then VB, including default
            // values for unset slots.
            yield return this.CSharp;
            yield return this.VB;
        }

        /// <summary>
        /// Gets an enumerator to iterate through all languages.
        /// </summary>
        /// <returns>An enumerator to iterate through all parameters.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion //IEnumerable<T> and IEnumerable Members

    }
}
