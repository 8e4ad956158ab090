using System;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Specifies a mapping between a username, group or role to a folder path.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.PrimitiveSerializableAttribute]
    [Obnevio.ComponentModel.MemberwiseSerializableAttribute]
    public sealed class WorkflowFolderMap : LinkedPropertyBase
    {
        /// <summary>
        /// The default callback that will be used to resolve the link property.
        /// </summary>
        public static LinkedPropertyRetrievalCallback<TrusteeFolderMap> DefaultCallback { get; set; }
        /// <summary>
        /// <see cref="Obnevio.Workflow.LinkedPropertyType"/>
        /// </summary>
        public override LinkedPropertyType PropertyType
        {
            get { return LinkedPropertyType.Mixed; }
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.LinkedPropertyBase.ObjectType"/>
        /// </summary>
        protected override WorkflowExternalObjectType ObjectType
        {
            get
            {
                return WorkflowExternalObjectType.FolderMap;
            }
        }
        /// <summary>
        /// Retrieves the TrusteeFolderMap this workflow folder map represents.
        /// </summary>
        /// <param name="callback">The method used to retrieve the map.  If not set, the DefaultCallback will be used.</param>
        /// <param name="callbackState">The object that will be passed to the callback when invoked, if not null.</param>
        /// <returns></returns>
        public TrusteeFolderMap GetMap(LinkedPropertyRetrievalCallback<TrusteeFolderMap> callback = null, object callbackState = null)
        {
            if (callback == null)
            {
                callback = WorkflowFolderMap.DefaultCallback;
            }
            TrusteeFolderMap result = null;
            if (callback != null)
            {
                result = callback(this, callbackState);
            }
            
            // The embedded XML is used only when no callback is set or the callback returns null.
            // The map's name is then taken from this wrapper.
            if (result == null && !string.IsNullOrEmpty(OfflineXml))
            {
                result = new TrusteeFolderMap();
                result.LoadXml(this.OfflineXml, "CustomFolderMap", null, null, false);
                result.Name = Name;
            }
            return result;

        }
        /// <summary>
        /// Sets the folder map.
        /// </summary>
        /// <param name="folderMap">The folder map.</param>
        public void SetMap(TrusteeFolderMap folderMap)
        {
            if (folderMap == null)
            {
                this.OfflineXml = null;
                // Clearing sets the name to empty, unlike connection profiles, which reset to a
                // default name.
                this.Name = string.Empty;
            }
            else
            {
                Name = folderMap.Name;
                OfflineXml = folderMap.SaveXml();
                // Id -1 marks the map as embedded.
                Id = -1;
            }
        }
    }
}
