/*
 * Field display formats, grouped by tens: 10s dates, 20s date-times, 30s times, 40s numbers;
 * Custom is 9999 and NotApplicable 10000.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebFieldFormat
    {
        None = 0,
        ShortDate = 10,
        LongDate = 11,
        ShortDateTime = 20,
        LongDateTime = 21,
        ShortTime = 30,
        LongTime = 31,
        GeneralNumber = 40,
        Currency = 41,
        Percent = 42,
        Scientific = 43,
        Custom = 9999,
        NotApplicable = 10000
    }
}
