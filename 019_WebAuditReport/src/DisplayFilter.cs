/*
 * Maps a DisplayFilterType to a formatter that turns raw report values into display form for
 * reports, charts and CSV output. Callers get an instance from GetFilter, which picks a subclass
 * by type, and then call one of the three Format methods. CSV and chart output both go through
 * FormatForReport, so a subclass that overrides only FormatForReport changes all three outputs.
 */
using System;
using System.Web;
namespace WebAuditReport {
    public abstract class DisplayFilter {
        public readonly DisplayFilterType type;
        public DisplayFilter(DisplayFilterType type) {
            this.type = type;
        }

        /// <summary>
        /// The default is just the value's ToString, so data must be non-null here; the return type
        /// is object so that overrides can return non-string values.
        /// </summary>
        public virtual object FormatForReport(OverallReportParams param, object data) {
            return data.ToString();
        }

        /// <summary>
        /// Charts reuse the report form unless a subclass overrides this.
        /// </summary>
        public virtual object FormatForChart(OverallReportParams param, object data) {
            return FormatForReport(param, data);
        }

        /// <summary>
        /// Calls ToString on whatever FormatForReport returns, so a subclass that returns a
        /// non-string object still yields text here.
        /// </summary>
        public virtual string FormatForCSV(OverallReportParams param, object data) {
            return FormatForReport(param, data).ToString();
        }

        /// <summary>
        /// Builds a new filter on every call, with each enum value matched to its subclass in this
        /// switch.
        /// </summary>
        public static DisplayFilter GetFilter(DisplayFilterType type) {
            switch (type) {
                case DisplayFilterType.EVENT_TYPE:
                    return new EventTypeDisplayFilter(type);
                case DisplayFilterType.HEX:
                    return new HexDisplayFilter(type);
                case DisplayFilterType.STRING:
                    return new StringDisplayFilter(type);
                case DisplayFilterType.LSFO_ERROR:
                    return new LfsoErrorDisplayFilter(type);
                case DisplayFilterType.SID:
                    return new SidDisplayFilter(type);
                case DisplayFilterType.SECDESC:
                    return new SecurityDescriptorDisplayFilter(type);
                case DisplayFilterType.BIN:
                    return new BinDisplayFilter(type);
                case DisplayFilterType.SEC_MASK:
                    return new SecMaskDisplayFilter(type);
                // NULL yields no filter, so callers must check for null before formatting.
                case DisplayFilterType.NULL:
                    return null;
                case DisplayFilterType.PATH:
                    return new PathDisplayFilter(type);
                case DisplayFilterType.ANNOTATION_TYPE:
                    return new AnnotationTypeDisplayFilter(type);
                case DisplayFilterType.FIELD_TYPE:
                    return new FieldTypeDisplayFilter(type);
                case DisplayFilterType.UTC_TIME:
                    return new DateTimeDisplayFilter(type);
                case DisplayFilterType.DATE:
                    return new DateDisplayFilter(type);
                case DisplayFilterType.CUSTOM_DATA:
                    return new CustomDataDisplayFilter(type);
                case DisplayFilterType.AUTH_EVENT_SUBTYPE:
                    return new AuthenticationEventSubTypeFilter(type);
                case DisplayFilterType.PAGE_PART:
                    return new PagePartFilter(type);
                case DisplayFilterType.BIG_INT:
                    return new BigIntFilter(type);
                case DisplayFilterType.DIRECTION:
                    return new DirectionFilter(type);
                case DisplayFilterType.ACCESS_TYPE:
                    return new AccessTypeFilter(type);
                // Unlike the other cases, no type is passed to this constructor.
                case DisplayFilterType.WATERMARK:
                    return new WatermarkFilter();
                // Any enum value not listed above raises an exception here.
                default:
                    throw new Exception("Unhandled case");
            }
        }
    }
}
