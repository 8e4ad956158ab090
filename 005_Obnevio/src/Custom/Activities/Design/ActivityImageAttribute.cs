using Obnevio.ComponentModel;
using System.Drawing;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Represents an attribute that specifies <see cref="Obnevio.Custom.Activities.Design.StockActivityImage"/> image.
    /// </summary>
    public class ActivityImageAttribute : BitmapAttribute
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityImageAttribute"/> class.
        /// </summary>
        public ActivityImageAttribute()
            : this(StockActivityImage.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityImageAttribute"/> with stock image.
        /// </summary>
        /// <param name="activityImage">The stock activity images.</param>
        public ActivityImageAttribute(StockActivityImage activityImage)
            : base(string.Empty)
        {
            // The stock image's resource comes from the BitmapAttribute on the enum member. If the
            // member has none, the resource id stays empty and GetObject returns null.
            BitmapAttribute attr = AttributeHelper.GetEnumValueAttribute<BitmapAttribute>(activityImage);
            if (attr != null)
            {
                this.AssignResourceId(attr);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityImageAttribute"/> class that specifies
        /// the image file path and whether the file is an icon or a bitmap.
        /// </summary>
        /// <param name="filePath">The image file path.</param>
        /// <param name="isIcon">true if the file is an icon; otherwise, false if the file is a bitmap.</param>
        public ActivityImageAttribute(string filePath, bool isIcon)
            : base(string.Empty)
        {
            // The base receives an empty resource id, so only the file can supply the image.
            this.filepath = filePath;
            this.isIcon = isIcon;
        }

        #endregion

        #region Protected Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityImageAttribute"/> with stock image.
        /// </summary>
        /// <param name="resourceId">The stock activity images.</param>
        protected ActivityImageAttribute(string resourceId)
            : base(resourceId)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets the object that represents the resource id specified in the constructor.
        /// </summary>
        /// <returns>
        /// An object that represents the resource id
        /// </returns>
        protected override object GetObject()
        {
            // The file is checked on every call, and a new Icon or Bitmap is created each time. If
            // the file is missing, this falls back to the resource id, which is empty for the file
            // constructor, so the result is null. A Bitmap keeps its file locked while it is
            // alive.
            if (!string.IsNullOrEmpty(this.filepath) && System.IO.File.Exists(this.filepath))
            {
                if (this.isIcon)
                {
                    return new Icon(this.filepath);
                }
                else
                {
                    return new Bitmap(this.filepath);
                }
            }
            else if (!string.IsNullOrEmpty(base.ResourceId))
            {
                return SR.GetObject(base.ResourceId);
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Private Fields
        private string filepath;
        private bool isIcon;
        #endregion
    }
}
