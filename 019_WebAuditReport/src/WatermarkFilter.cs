namespace WebAuditReport {
    /// <summary>
    /// The watermark text printed or exported with a document.
    /// </summary>
    public class WatermarkFilter : StringDisplayFilter {
        public WatermarkFilter() : base(DisplayFilterType.WATERMARK) {
        }
    }
}
