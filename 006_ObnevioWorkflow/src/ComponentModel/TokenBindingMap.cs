/*
 * Maps token names to string bindings and carries an IsUpdated flag through serialization.
 * Dictionary serializes itself through ISerializable, so the flag is written in GetObjectData and
 * read back in the protected deserialization constructor. Two attached dependency properties let a
 * workflow hold one map registered with the Metadata option and a second, updated map separately.
 */
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;
using System.Runtime.Serialization;

#pragma warning disable 1591
namespace Obnevio.Workflow.ComponentModel
{
    [Serializable]
    public class TokenBindingMap : Dictionary<string, string>
    {
        #region Attached Property
        public const string PropertyName = "TokenBindingMap";

        public static DependencyProperty TokenBindingMapProperty;

        public static DependencyProperty UpdatedTokenBindingMapProperty;

        static TokenBindingMap()
        {
            TokenBindingMapProperty = DependencyProperty.RegisterAttached(PropertyName, typeof(TokenBindingMap), typeof(TokenBindingMap), new PropertyMetadata(DependencyPropertyOptions.Metadata));
            UpdatedTokenBindingMapProperty = DependencyProperty.RegisterAttached("UpdatedTokenBindingMap", typeof(TokenBindingMap), typeof(TokenBindingMap));
        }

        #endregion Attached Property
        private bool isUpdated;

        public TokenBindingMap()
            : base()
        { }

        protected TokenBindingMap(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A stream with no IsUpdated entry makes GetBoolean throw. The exception is swallowed
            // so that such maps still load, with the flag left false.
            try 
            {
                isUpdated = info.GetBoolean("IsUpdated");
            }
            catch 
            { }
        }

        public bool IsUpdated 
        {
            get { return isUpdated; }
            set 
            {
                isUpdated = value;
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This key must match the one read in the deserialization constructor, or the flag
            // comes back false.
            info.AddValue("IsUpdated", this.IsUpdated);
            base.GetObjectData(info, context);
        }
    }
}
#pragma warning restore 1591
