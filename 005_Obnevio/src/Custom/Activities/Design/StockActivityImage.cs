using System.Drawing.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Runtime;

using System.Xml.Serialization;
namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Contains a list of standard activity images.
    /// </summary>
    public enum StockActivityImage
    {
        /// <summary>The standard Obnevio activity image, as seen on most activities.</summary>
        [SRBitmap("CustomActivityIcon")]
        Default,
        /// <summary>The Obnevio field activity image.</summary>
        [SRBitmap("CustomActivityFieldIcon")]
        Field,
        /// <summary>The Obnevio folder activity image.</summary>
        [SRBitmap("CustomActivityFolderIcon")]
        Folder,
        /// <summary>The Obnevio composite activity image.</summary>
        [SRBitmap("CustomActivityCompositeIcon")]
        Composite,
        /// <summary>The Obnevio data activity image.</summary>
        [SRBitmap("CustomActivityDataIcon")]
        Data,
        /// <summary>The Obnevio 'moonbounce' activity image.</summary>
        [SRBitmap("moonbounce")]
        MoonBounce
    }
}
