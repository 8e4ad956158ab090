/*
 * Holds a language, a time zone, a date pattern and a Hijri calendar flag.
 */
namespace WebAdminShared.DataObjects
{
    public class LocalizationDateTimeSetting
    {
        public string Language;
        public string TimeZone;
        public string Pattern;
        public bool UseHijri;
    }
}
