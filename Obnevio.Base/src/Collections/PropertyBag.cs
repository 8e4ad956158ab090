namespace Obnevio.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// Named values of any type, such as a cache of looked-up objects.
    /// </summary>
    public class PropertyBag : Dictionary<string, object>
    {
    }
}
