namespace WebAuditReport {
    /// <summary>
    /// A repository path; an empty path is the root folder.
    /// </summary>
    public class PathDisplayFilter : StringDisplayFilter {
        public PathDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override string GetText(OverallReportParams param, object data) {
            string path = base.GetText(param, data);
            return path.Length == 0 ? "\\" : path;
        }
    }
}
