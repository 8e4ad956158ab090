/*
 * Declares a serializable attached-property list with a name, a type, a DependencyProperty, a
 * default id and lookup by property id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Obnevio.Serialization;

using System.Workflow.ComponentModel;
using System.Security.AccessControl;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public interface IAttachedPropertyCollection : IList, ILfSerializable
    {
        string DefaultInternaId { get; set; }

        string Name { get; }

        AttachedPropertyType Type { get; }

        DependencyProperty Property { get; }

        IAttachedProperty GetProperty( string propertyId );
    }

    /// <summary>
    /// T must have a public parameterless constructor; this typed list adds a settable DefaultItem.
    /// </summary>
    public interface IAttachedPropertyCollection<T> :
        IAttachedPropertyCollection, IList<T> where T : IAttachedProperty, new()
    {
        T DefaultItem { get; set; }
    }
}
