namespace Obnevio.ComponentModel
{
    using System.Collections.Generic;

    /// <summary>
    /// A reader or writer that reports how far it has got: it counts the elements of the names
    /// in CountedElements against the total expected.
    /// </summary>
    public interface IXmlProgress
    {
        int TotalNodeCount { get; set; }

        ICollection<string> CountedElements { get; }
    }
}
