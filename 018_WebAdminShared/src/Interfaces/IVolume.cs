/*
 * Declares the volume administration contract: listing and counting volumes, reading and assigning
 * volume security rights, and volume lifecycle such as create, attach, remove, export, lock,
 * encrypt and verify. Some members address a volume by int id and others by string name. Several
 * members return VolumeLongOperate, while GetProgress, CancelProgress and
 * ContentVerificationVolume take a string guid instead of a volume id.
 */
using WebAdminShared.DataObjects;
namespace WebAdminShared.Interfaces
{
    public interface IVolume
    {
        WebVolume[] GetVolumes();
        string[] GetVolumeNames();
        WebVolume[] GetVolumes(JqRequestData reqData);
        WebVolumeStatus GetVolCounts();
        bool GetVolumePrivilege();

        WebVolumeContext GetViewSecurityPri(int volID);
        WebVolume GetVolumesInfoByID(int volID);
        WebVolume GetLogicVolumeChildrenInfo(int volID);
        WebVolumeSecurityInfo GetVolumeSecurityInfo(int id);
        VolumeAssignRight GetDefaultRightsInfo(string trusteeID);
        VolumeAssignRight GetVolumeRightsInfo(string trusteeID, int id);
        /// <summary>
        /// Takes the whole WebVolumeTrusteeRights array for the volume and returns the volume's
        /// security info.
        /// </summary>
        WebVolumeSecurityInfo SetVolumeRightsInfo(int id, WebVolumeTrusteeRights[] rights);
        VolumeEffectRights GetVolumeEffectiveRights(string trusteeID, int id);

        void Reindex(string volName, bool isIndexAll);
        void CreateVolume(WebVolume vol);
        VolumeLongOperate AttachVolume(WebVolume vol);

        /// <summary>
        /// Removal carries a reasonID and reasonComment alongside the leaveFiles flag.
        /// </summary>
        void RemoveVolume(int id, bool leaveFiles, int reasonID, string reasonComment);

        VolumeLongOperate ExportVolume(DetachOptions opt);
        void LockVolume(string vol, string pwd);
        void SetVolumePermanent(int id);

        VolumeLongOperate CompressVolume(int id);

        VolumeLongOperate VerifyChecksumsVolume(int id);
        EffectiveInfo[] GetVolumeEffectiveReasons();
        VolumeLongOperate RemoveCheckSum(int id);
        VolumeLongOperate GetlongoperationContentVerificationVolume(int id);
        WebVolumeChecksumReport ContentVerificationVolume(string guid);
        VolumePathInfo CheckPathVolume(string path);
        /// <summary>
        /// The closeAfterComplete flag travels with the guid on each progress query.
        /// </summary>
        VolumeLongOperate GetProgress(string guid, bool closeAfterComplete);
        string[] GetVolumeLongOperations();
        void CancelProgress(string guid);
        bool SetVolumeDisabled(string vol);
        void setVolumeReadonly(string vol);
        /// <summary>
        /// Addresses the volume by name and takes the password together with a
        /// WebVolumeEncryptionAlgorithm value.
        /// </summary>
        VolumeLongOperate EncryptVolume(string vol, string pwd, WebVolumeEncryptionAlgorithm algorithm);

        VolumeLongOperate ReEncryptVolume(WebVolume vol);
        WebVolume SetVolumeInfo(string vol, WebVolume info);
    }
}
