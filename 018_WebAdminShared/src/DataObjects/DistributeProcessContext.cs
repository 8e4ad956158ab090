/*
 * Holds the caller's admin-level flags, a scheduler name and whether security is in use.
 */
namespace WebAdminShared.DataObjects
{
    public class DistributeProcessContext
    {
        public bool IsReadWriteAdmin { get; set; }
        public bool IsReadOnlyAdmin { get; set; }
        public string SchedulerName { get; set; }
        public bool usingSecurity { get; set; }
    }
}
