namespace WebAuditReport {
    /// <summary>
    /// The type of an annotation that an event touched.
    /// </summary>
    public class AnnotationTypeDisplayFilter : EnumNameDisplayFilter {
        public AnnotationTypeDisplayFilter(DisplayFilterType type) : base(type) {
        }
    }
}
