using System.Linq;
using System.Web;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Volumes of a repository, for the volume pages and controls: each call is the volume
    /// handler's method of the same name over the session's connection. The slow operations
    /// return a VolumeLongOperate whose guid GetProgress polls and CancelProgress stops.
    /// </summary>
    public class VolumeService : QuickRetrievalType
    {
        /// <summary>
        /// Leaves Context unset, so it must be assigned before any method runs, since every call
        /// reads Context.Session.
        /// </summary>
        public VolumeService()
        {
        }

        /// <summary>
        /// Binds the service to one request's context; the session in it selects the connection
        /// each call uses.
        /// </summary>
        public VolumeService(HttpContext c)
        {
            Context = c;
        }

        /// <summary>
        /// Looks up the connection on every call from the session's connection cache, by server and
        /// repository name. No handler is kept between calls, so each method goes through whatever
        /// connection the current session holds.
        /// </summary>
        private IVolume GetVolume(string serverName, string repoName)
        {
            IRepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return connection.Volume();
        }

        /// <summary>
        /// The volume tree grid: the top-level volumes, or with reqData.nodeid the physical
        /// volumes of that logical volume.
        /// </summary>
        public JqGrid<WebVolume> GetVolumesJq(JqRequestData data, string serverName, string repoName)
        {
            // The same request data goes to both the volume handler and the grid handler; ToList
            // copies the array into the list the grid handler takes.
            WebVolume[] volumes = GetVolume(serverName, repoName).GetVolumes(data);
            return new JqGridHandler().Process(data, volumes.ToList());
        }

        public WebVolume[] GetVolumes(string serverName, string repoName)
        {
            return GetVolume(serverName, repoName).GetVolumes();
        }

        public string[] GetVolumeNames(string serverName, string repoName)
        {
            return GetVolume(serverName, repoName).GetVolumeNames();
        }

        public WebVolumeStatus GetVolCounts(string serverName, string repoName)
        {
            return GetVolume(serverName, repoName).GetVolCounts();
        }

        public bool GetVolumePrivilege(string serverName, string repoName)
        {
            return GetVolume(serverName, repoName).GetVolumePrivilege();
        }

        public WebVolumeContext GetViewSecurityPri(string serverName, string repoName, int volID)
        {
            return GetVolume(serverName, repoName).GetViewSecurityPri(volID);
        }

        public WebVolume GetVolumesInfoByID(string serverName, string repoName, int volID)
        {
            return GetVolume(serverName, repoName).GetVolumesInfoByID(volID);
        }

        public WebVolume GetLogicVolumeChildrenInfo(string serverName, string repoName, int volID)
        {
            return GetVolume(serverName, repoName).GetLogicVolumeChildrenInfo(volID);
        }

        public WebVolumeSecurityInfo GetVolumeSecurityInfo(string serverName, string repoName, int id)
        {
            return GetVolume(serverName, repoName).GetVolumeSecurityInfo(id);
        }

        public VolumeAssignRight GetDefaultRightsInfo(string serverName, string repoName, string trusteeID)
        {
            return GetVolume(serverName, repoName).GetDefaultRightsInfo(trusteeID);
        }

        public VolumeAssignRight GetVolumeRightsInfo(string serverName, string repoName, string trusteeID, int id)
        {
            return GetVolume(serverName, repoName).GetVolumeRightsInfo(trusteeID, id);
        }

        public WebVolumeSecurityInfo SetVolumeRightsInfo(string serverName, string repoName, int id, WebVolumeTrusteeRights[] rights)
        {
            return GetVolume(serverName, repoName).SetVolumeRightsInfo(id, rights);
        }

        public VolumeEffectRights GetVolumeEffectiveRights(string serverName, string repoName, string trusteeID, int id)
        {
            return GetVolume(serverName, repoName).GetVolumeEffectiveRights(trusteeID, id);
        }

        public EffectiveInfo[] GetVolumeEffectiveReasons(string serverName, string repoName)
        {
            return GetVolume(serverName, repoName).GetVolumeEffectiveReasons();
        }

        /// <summary>
        /// Volumes are addressed by name here and in LockVolume, SetVolumeDisabled,
        /// setVolumeReadonly, EncryptVolume and SetVolumeInfo, but by int id in most other calls.
        /// </summary>
        public void Reindex(string serverName, string repoName, string volName, bool isIndexAll)
        {
            GetVolume(serverName, repoName).Reindex(volName, isIndexAll);
        }

        public void CreateVolume(string serverName, string repoName, WebVolume vol)
        {
            GetVolume(serverName, repoName).CreateVolume(vol);
        }

        public VolumeLongOperate AttachVolume(string serverName, string repoName, WebVolume vol)
        {
            return GetVolume(serverName, repoName).AttachVolume(vol);
        }

        /// <summary>
        /// leaveFiles, reasonID and reasonComment pass straight to the handler; nothing here checks
        /// them.
        /// </summary>
        public void RemoveVolume(string serverName, string repoName, int id, bool leaveFiles, int reasonID, string reasonComment)
        {
            GetVolume(serverName, repoName).RemoveVolume(id, leaveFiles, reasonID, reasonComment);
        }

        public VolumeLongOperate ExportVolume(string serverName, string repoName, DetachOptions opt)
        {
            return GetVolume(serverName, repoName).ExportVolume(opt);
        }

        /// <summary>
        /// The password reaches the handler as a plain string, unchanged.
        /// </summary>
        public void LockVolume(string serverName, string repoName, string vol, string pwd)
        {
            GetVolume(serverName, repoName).LockVolume(vol, pwd);
        }

        public void SetVolumePermanent(string serverName, string repoName, int id)
        {
            GetVolume(serverName, repoName).SetVolumePermanent(id);
        }

        public VolumeLongOperate CompressVolume(string serverName, string repoName, int id)
        {
            return GetVolume(serverName, repoName).CompressVolume(id);
        }

        public VolumeLongOperate VerifyChecksumsVolume(string serverName, string repoName, int id)
        {
            return GetVolume(serverName, repoName).VerifyChecksumsVolume(id);
        }

        public VolumeLongOperate RemoveCheckSum(string serverName, string repoName, int id)
        {
            return GetVolume(serverName, repoName).RemoveCheckSum(id);
        }

        public VolumeLongOperate GetlongoperationContentVerificationVolume(string serverName, string repoName, int id)
        {
            return GetVolume(serverName, repoName).GetlongoperationContentVerificationVolume(id);
        }

        /// <summary>
        /// Takes an operation guid rather than a volume id, unlike its neighbouring per-volume
        /// calls.
        /// </summary>
        public WebVolumeChecksumReport ContentVerificationVolume(string serverName, string repoName, string guid)
        {
            return GetVolume(serverName, repoName).ContentVerificationVolume(guid);
        }

        public VolumePathInfo CheckPathVolume(string serverName, string repoName, string path)
        {
            return GetVolume(serverName, repoName).CheckPathVolume(path);
        }

        /// <summary>
        /// The guid comes from a VolumeLongOperate returned earlier; closeAfterComplete is passed
        /// through as given.
        /// </summary>
        public VolumeLongOperate GetProgress(string serverName, string repoName, string guid, bool closeAfterComplete)
        {
            return GetVolume(serverName, repoName).GetProgress(guid, closeAfterComplete);
        }

        public string[] GetVolumeLongOperations(string serverName, string repoName)
        {
            return GetVolume(serverName, repoName).GetVolumeLongOperations();
        }

        public void CancelProgress(string serverName, string repoName, string guid)
        {
            GetVolume(serverName, repoName).CancelProgress(guid);
        }

        public bool SetVolumeDisabled(string serverName, string repoName, string vol)
        {
            return GetVolume(serverName, repoName).SetVolumeDisabled(vol);
        }

        public void setVolumeReadonly(string serverName, string repoName, string vol)
        {
            GetVolume(serverName, repoName).setVolumeReadonly(vol);
        }

        /// <summary>
        /// Password and algorithm pass through unchanged; the returned VolumeLongOperate is what
        /// GetProgress and CancelProgress follow.
        /// </summary>
        public VolumeLongOperate EncryptVolume(string serverName, string repoName, string vol, string pwd, WebVolumeEncryptionAlgorithm algorithm)
        {
            return GetVolume(serverName, repoName).EncryptVolume(vol, pwd, algorithm);
        }

        public VolumeLongOperate ReEncryptVolume(string serverName, string repoName, WebVolume vol)
        {
            return GetVolume(serverName, repoName).ReEncryptVolume(vol);
        }

        public WebVolume SetVolumeInfo(string serverName, string repoName, string vol, WebVolume info)
        {
            return GetVolume(serverName, repoName).SetVolumeInfo(vol, info);
        }
    }
}
