using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.Workflow.ComponentModel
{
    namespace AttachedProperties
    {
        //Type must be exactly matched in workflow files.
        //Do not renumber.
        public enum AttachedPropertyType : int
        {
            /// <summary>
            /// These values are stored in saved workflow files, so they are matched by number when
            /// a file is read.
            /// </summary>
            Unknown = 0,
            /// <summary> For sequential workflows </summary>
            Metadata = 1,
            /// <summary> For state workflows </summary>
            MetadataAssignments = 2,
            /// <summary> For state workflows </summary>
            MetadataListener = 3,
            /// <summary> Placeholder for ticket collection retrieved when attached properties are created </summary>
            MetadataTickets = 4,
            /// <summary> For sequential workflows </summary>
            StampAssignments = 5,
            /// <summary> For state workflows </summary>
            StampAssignmentsEx = 6,
            /// <summary> For state workflows </summary>
            StampListener = 7,
            /// <summary>
            /// Values 8 to 12 have to keep their numbers as well, and new types can only take
            /// numbers that have not been used.
            /// </summary>
            PerFilePageCrash = 8,
            FaultHandlers = 9,
            DistributedServers = 10,
            DistributedServers902 = 11,
            DistributedServers1002 = 12
        }

        /// <summary>
        /// A named group of properties attached to the workflow root instead of to a single
        /// activity.
        /// </summary>
        public interface IAttachedPropertyCollection
        {
            string Name { get; }
            AttachedPropertyType Type { get; }
            bool ReadOnly { get; }
        }

        public interface IAttachedPropertyCollection<KeyType, TElementType> : IAttachedPropertyCollection
        {
            /// <summary>
            /// Reads or writes the element stored under the given key.
            /// </summary>
            TElementType this[KeyType name] { get; set; }
            IEnumerable<TElementType> Elements { get; }
        }
    }
}
