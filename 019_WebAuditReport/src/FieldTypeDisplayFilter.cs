namespace WebAuditReport {
    /// <summary>
    /// The type of a template field.
    /// </summary>
    public class FieldTypeDisplayFilter : EnumNameDisplayFilter {
        public FieldTypeDisplayFilter(DisplayFilterType type) : base(type) {
        }
    }
}
