/*
 * Converts scheduler operation results into the web-admin OperationInfo shape, and turns an
 * operation error into a WebAdminException for callers that need to stop on failure.
 */
using System.ServiceModel;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Admin;
using WebAdminShared.DataObjects;
using WebAdminResources;

namespace DistributeProcessInterface
{
    public class Util
    {
        /// <summary>
        /// When Error is null, ErrorCode becomes 0 and Message an empty string; Status and
        /// ErrorCode are cast by numeric value.
        /// </summary>
        public static WebAdminShared.DataObjects.OperationInfo ConvertOperationInfo(AdminOperationInfo info)
        {
            return new WebAdminShared.DataObjects.OperationInfo()
            {
                AsyncOperation = info.AsyncOperation,
                ClientApplicationName = info.ClientApplicationName,
                ClientHostName = info.ClientHostName,
                Description = info.Description,
                ErrorCode = info.Error == null ? 0 : (OperationErrorCode)info.Error.ErrorCode,
                Message = info.Error == null ? "" : info.Error.Message,
                Status = (OperationStatus)info.Status,
                IsFailed = info.Status == Obnevio.DistributedProcessing.Common.Admin.AdminOperationStatus.Failed,
            };
        }

        /// <summary>
        /// Throws whenever an error object is present, whatever Status reports; a result without an
        /// error passes silently.
        /// </summary>
        public static void CheckAdminOperationInfo(AdminOperationInfo info)
        {
            if (info.Error != null)
                throw new WebAdminShared.DataObjects.WebAdminException(info.Error.Message);
        }
    }
}
