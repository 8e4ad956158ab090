/*
 * Converts Token values to their FullName for display and, when a property grid edits an
 * IActivityProxyEx, supplies a dropdown of tokens obtained through that proxy's token service.
 * Both standard-values checks reuse the same context test as GetStandardValues, so the list is
 * offered exactly when it can be built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Type converter for tokens
    /// </summary>
    public sealed class TokenTypeConverter : TypeConverter
    {
        #region TypeConverter Overrides

        /// <summary>
        /// Formats a token
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only Token-to-string is handled here; every other value/type pair goes to the base
            // converter.
            if ((destinationType == typeof(string)) && (value is Token))
            {
                return ((Token)value).FullName;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance is IActivityProxyEx)
            {
                IActivityProxyEx editValues = context.Instance as IActivityProxyEx;
                IProxyTokenService srv = editValues.GetTokenService();
                // The tokens returned for the edited activity are copied into a new list for the
                // collection.
                return new StandardValuesCollection(new List<Token>(srv.RetrieveTokenDataFromContextActivity(editValues).GetAllTokens(typeof(object))));
            }

            return base.GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True means users must pick from the list rather than type free text.
            return context != null && context.Instance is IActivityProxyEx;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return context != null && context.Instance is IActivityProxyEx;
        }

        #endregion
    }
}
