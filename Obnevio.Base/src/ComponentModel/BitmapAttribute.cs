namespace Obnevio.ComponentModel
{
    using System;
    using System.Drawing;

    /// <summary>
    /// The image of a type or enum value, named by its resource id; subclasses say where the
    /// resource is read from (GetObject).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class BitmapAttribute : Attribute
    {
        public BitmapAttribute(string resourceId)
        {
            this.ResourceId = resourceId;
        }

        public string ResourceId { get; private set; }

        /// <summary>
        /// The image at its normal (16 pixel) size, or null.
        /// </summary>
        public Image Image
        {
            get { return ToImage(this.GetObject(), 16); }
        }

        /// <summary>
        /// The image for large (32 pixel) display, or null.
        /// </summary>
        public Image LargeImage
        {
            get { return ToImage(this.GetObject(), 32); }
        }

        /// <summary>
        /// The file name the image is published under for web pages: the resource id with ".png".
        /// </summary>
        public string GetResourceFile()
        {
            return this.ResourceId + ".png";
        }

        /// <summary>
        /// The resource (a Bitmap, Image or Icon); none here.
        /// </summary>
        protected virtual object GetObject()
        {
            return null;
        }

        protected void AssignResourceId(BitmapAttribute attribute)
        {
            this.ResourceId = attribute.ResourceId;
        }

        private static Image ToImage(object resource, int size)
        {
            Icon icon = resource as Icon;
            if (icon != null)
            {
                using (Icon sized = new Icon(icon, size, size))
                {
                    return sized.ToBitmap();
                }
            }
            return resource as Image;
        }
    }
}
