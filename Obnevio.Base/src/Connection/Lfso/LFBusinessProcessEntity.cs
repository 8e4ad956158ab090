namespace Obnevio.Connection.Lfso
{
    /// <summary>
    /// A business process entity of a repository: one run of a business process.
    /// </summary>
    public class LFBusinessProcessEntity
    {
        public long Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The status the business process reports for the entity.
        /// </summary>
        public string Status { get; set; }
    }
}
