/*
 * Pairs raw image bytes with an ImageFormat value.
 */
namespace WebAdminShared.DataObjects
{
    public class ImageData
    {
        public ImageFormat ImageFormat;
        public byte[] Data;
    }
}
