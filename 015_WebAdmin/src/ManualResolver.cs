using System;
using System.Web.Script.Serialization;
using WebAdminShared.DataObjects;

namespace WebAdmin
{
    /// <summary>
    /// Type resolver of the QuickRetrieval serializer. Objects of the shared data-object namespace
    /// travel with their short type name in "__type" (a WebTag as "WebTag"); only such names
    /// resolve back to a type, so a request cannot make the serializer create any other type.
    /// </summary>
    public class ManualResolver : JavaScriptTypeResolver
    {
        private static readonly string DataObjectsNamespace = typeof(WebExpired).Namespace;

        public override Type ResolveType(string id)
        {
            Type type = typeof(WebExpired).Assembly.GetType(DataObjectsNamespace + "." + id);
            // Names that only reach a type through a nested or generic path are refused.
            return type != null && ResolveTypeId(type) == id ? type : null;
        }

        /// <summary>
        /// Null, so no "__type" is written, for every type outside the data objects and for nested
        /// and generic ones.
        /// </summary>
        public override string ResolveTypeId(Type type)
        {
            if (type.Namespace != DataObjectsNamespace || type.IsNested || type.IsGenericType)
            {
                return null;
            }
            return type.Name;
        }
    }
}
