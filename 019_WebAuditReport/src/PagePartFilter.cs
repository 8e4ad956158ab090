namespace WebAuditReport {
    /// <summary>
    /// The part of a page (image, text, annotations, ...) an event touched.
    /// </summary>
    public class PagePartFilter : EnumNameDisplayFilter {
        public PagePartFilter(DisplayFilterType type) : base(type) {
        }
    }
}
