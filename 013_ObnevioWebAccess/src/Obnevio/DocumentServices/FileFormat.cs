namespace Obnevio.DocumentServices
{
    /// <summary>
    /// The file formats pages are exported in.
    /// </summary>
    public enum FileFormat
    {
        FF_TIFFG4 = 0,
        FF_TIFFLZW = 1,
        FF_TIFFJPEG = 2,
        FF_JPEG = 3,
        FF_PNG = 4,
        FF_COLOR_PNG = 5,
        FF_BMP = 6,
        FF_PDF = 7
    }
}
