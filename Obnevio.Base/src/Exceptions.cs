namespace Obnevio
{
    using System;

    /// <summary>
    /// An error whose message is shown as it is written (it has no localized text).
    /// </summary>
    [Serializable]
    public class NotLocalizedException : Exception
    {
        public NotLocalizedException(string message)
            : base(message)
        {
        }

        public NotLocalizedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Event data carrying two values.
    /// </summary>
    public class PairEventArgs<TFirst, TSecond> : System.EventArgs
    {
        public PairEventArgs(TFirst first, TSecond second)
        {
            this.First = first;
            this.Second = second;
        }

        public TFirst First { get; private set; }

        public TSecond Second { get; private set; }
    }

    /// <summary>
    /// An image (or icon, at the size given) read from the resources registered with the
    /// program's resource manager under an id.
    /// </summary>
    public class ResourceImage
    {
        private System.Drawing.Image image;

        public ResourceImage(string name, int size, bool isIcon, Guid resourceId)
        {
            this.Name = name;
            this.Size = size;
            this.IsIcon = isIcon;
            this.ResourceId = resourceId;
        }

        public string Name { get; private set; }

        public int Size { get; private set; }

        public bool IsIcon { get; private set; }

        public Guid ResourceId { get; private set; }

        /// <summary>
        /// The image; null when the resource is not there.
        /// </summary>
        public System.Drawing.Image Image
        {
            get
            {
                if (this.image == null)
                {
                    object resource = Obnevio.Project.BaseProject.ResourceManager.GetObject(this.ResourceId, this.Name);
                    if (resource is System.Drawing.Icon)
                    {
                        using (System.Drawing.Icon icon = new System.Drawing.Icon((System.Drawing.Icon)resource, this.Size, this.Size))
                        {
                            this.image = icon.ToBitmap();
                        }
                    }
                    else if (resource is System.Drawing.Image)
                    {
                        this.image = new System.Drawing.Bitmap((System.Drawing.Image)resource, this.Size, this.Size);
                    }
                }
                return this.image;
            }
        }
    }
}
