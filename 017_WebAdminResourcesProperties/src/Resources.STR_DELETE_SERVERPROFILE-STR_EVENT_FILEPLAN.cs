namespace WebAdminResources.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to Delete server profile.
        /// </summary>
        public static string STR_DELETE_SERVERPROFILE {
            get {
                return ResourceManager.GetString("STR_DELETE_SERVERPROFILE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 2 server profiles will be permanently deleted.
        /// </summary>
        public static string STR_DELETE_SERVERPROFILES {
            get {
                return ResourceManager.GetString("STR_DELETE_SERVERPROFILES", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Cutoff.
        /// </summary>
        public static string STR_DELETE_SINGLE_CUTOFF {
            get {
                return ResourceManager.GetString("STR_DELETE_SINGLE_CUTOFF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete audit review cycle.
        /// </summary>
        public static string STR_DELETE_SINGLE_CYCLE {
            get {
                return ResourceManager.GetString("STR_DELETE_SINGLE_CYCLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete event.
        /// </summary>
        public static string STR_DELETE_SINGLE_EVENT {
            get {
                return ResourceManager.GetString("STR_DELETE_SINGLE_EVENT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete external table.
        /// </summary>
        public static string STR_DELETE_SINGLE_EXTERNAL_TABLE {
            get {
                return ResourceManager.GetString("STR_DELETE_SINGLE_EXTERNAL_TABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Fixed Length Field.
        /// </summary>
        public static string STR_DELETE_SINGLE_FIELD {
            get {
                return ResourceManager.GetString("STR_DELETE_SINGLE_FIELD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Location.
        /// </summary>
        public static string STR_DELETE_SINGLE_LOCATION {
            get {
                return ResourceManager.GetString("STR_DELETE_SINGLE_LOCATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Retention Schedule.
        /// </summary>
        public static string STR_DELETE_SINGLE_RETSCHEDULE {
            get {
                return ResourceManager.GetString("STR_DELETE_SINGLE_RETSCHEDULE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete template.
        /// </summary>
        public static string STR_DELETE_SINGLE_TEMPLATE {
            get {
                return ResourceManager.GetString("STR_DELETE_SINGLE_TEMPLATE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete template.
        /// </summary>
        public static string STR_DELETE_TEMPLATE {
            get {
                return ResourceManager.GetString("STR_DELETE_TEMPLATE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete user.
        /// </summary>
        public static string STR_DELETE_USER {
            get {
                return ResourceManager.GetString("STR_DELETE_USER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete user account.
        /// </summary>
        public static string STR_DELETE_USER_NAME {
            get {
                return ResourceManager.GetString("STR_DELETE_USER_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete users.
        /// </summary>
        public static string STR_DELETE_USERS {
            get {
                return ResourceManager.GetString("STR_DELETE_USERS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete volume.
        /// </summary>
        public static string STR_DELETE_VOLUME {
            get {
                return ResourceManager.GetString("STR_DELETE_VOLUME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete these volume?.
        /// </summary>
        public static string STR_DELETE_VOLUME_CONFIRM {
            get {
                return ResourceManager.GetString("STR_DELETE_VOLUME_CONFIRM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Windows account.
        /// </summary>
        public static string STR_DELETE_WINACCOUNT {
            get {
                return ResourceManager.GetString("STR_DELETE_WINACCOUNT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete Windows accounts.
        /// </summary>
        public static string STR_DELETE_WINACCOUNTS {
            get {
                return ResourceManager.GetString("STR_DELETE_WINACCOUNTS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deleting Entries.
        /// </summary>
        public static string STR_DELETING_ENTRIES {
            get {
                return ResourceManager.GetString("STR_DELETING_ENTRIES", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Denied.
        /// </summary>
        public static string STR_DENIED {
            get {
                return ResourceManager.GetString("STR_DENIED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deny.
        /// </summary>
        public static string STR_DENY {
            get {
                return ResourceManager.GetString("STR_DENY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deny access:.
        /// </summary>
        public static string STR_DENY_ACCESS {
            get {
                return ResourceManager.GetString("STR_DENY_ACCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deny all.
        /// </summary>
        public static string STR_DENY_ALL {
            get {
                return ResourceManager.GetString("STR_DENY_ALL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Descending.
        /// </summary>
        public static string STR_DESCENDING {
            get {
                return ResourceManager.GetString("STR_DESCENDING", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string STR_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Desktop.
        /// </summary>
        public static string STR_DESKTOP {
            get {
                return ResourceManager.GetString("STR_DESKTOP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Destination.
        /// </summary>
        public static string STR_DESTINATION {
            get {
                return ResourceManager.GetString("STR_DESTINATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Destination Folder.
        /// </summary>
        public static string STR_DESTINATION_FOLDER {
            get {
                return ResourceManager.GetString("STR_DESTINATION_FOLDER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Destroy Records.
        /// </summary>
        public static string STR_DESTROY_RECORDS {
            get {
                return ResourceManager.GetString("STR_DESTROY_RECORDS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to destruction.
        /// </summary>
        public static string STR_DESTRUCTION {
            get {
                return ResourceManager.GetString("STR_DESTRUCTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detach.
        /// </summary>
        public static string STR_DETACH {
            get {
                return ResourceManager.GetString("STR_DETACH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detach...
        /// </summary>
        public static string STR_DETACH_HYPER {
            get {
                return ResourceManager.GetString("STR_DETACH_HYPER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to detach these repositories?.
        /// </summary>
        public static string STR_DETACH_REPOSITORY_CONFIRM {
            get {
                return ResourceManager.GetString("STR_DETACH_REPOSITORY_CONFIRM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detach volume.
        /// </summary>
        public static string STR_DETACH_VOLUME {
            get {
                return ResourceManager.GetString("STR_DETACH_VOLUME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to detach these volume?.
        /// </summary>
        public static string STR_DETACH_VOLUME_CONFIRM {
            get {
                return ResourceManager.GetString("STR_DETACH_VOLUME_CONFIRM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Detaching Volumes.
        /// </summary>
        public static string STR_DETACHING_VOLUME {
            get {
                return ResourceManager.GetString("STR_DETACHING_VOLUME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Details.
        /// </summary>
        public static string STR_DETAILS {
            get {
                return ResourceManager.GetString("STR_DETAILS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Determine whether this LDAP account can Log in..
        /// </summary>
        public static string STR_DETERMINE_WHETHER_THIS_LDAP_CAN_LOGIN {
            get {
                return ResourceManager.GetString("STR_DETERMINE_WHETHER_THIS_LDAP_CAN_LOGIN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Determine whether this Windows account can log in to the repository..
        /// </summary>
        public static string STR_DETERMINE_WHETHER_THIS_WINDOWS_ACCOUNT_CAN_LOG_IN_TO_THE_REPOSITORY {
            get {
                return ResourceManager.GetString("STR_DETERMINE_WHETHER_THIS_WINDOWS_ACCOUNT_CAN_LOG_IN_TO_THE_REPOSITORY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Determine whether these Windows accounts can log in to the repository..
        /// </summary>
        public static string STR_DETERMINE_WHETHER_WINDOWS_ACCOUNTS_CAN_LOG_IN_TO_THE_REPOSITORY {
            get {
                return ResourceManager.GetString("STR_DETERMINE_WHETHER_WINDOWS_ACCOUNTS_CAN_LOG_IN_TO_THE_REPOSITORY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Determines whether all metadata is imported.
        /// </summary>
        public static string STR_DETERMINES_WHETHER_ALL_METADATA_IS_IMPORTED {
            get {
                return ResourceManager.GetString("STR_DETERMINES_WHETHER_ALL_METADATA_IS_IMPORTED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The device ID cannot be empty..
        /// </summary>
        public static string STR_DEVICE_ID_CANNOT_BE_EMPTY {
            get {
                return ResourceManager.GetString("STR_DEVICE_ID_CANNOT_BE_EMPTY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The device name cannot be empty..
        /// </summary>
        public static string STR_DEVICE_NAME_CANNOT_BE_EMPTY {
            get {
                return ResourceManager.GetString("STR_DEVICE_NAME_CANNOT_BE_EMPTY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The directory contains a user or group named “{0}”. 
        ///The repository will use this directory entry exclusively when licensing the specified user or group for the repository..
        /// </summary>
        public static string STR_DIRECTORY_NAMED_USER {
            get {
                return ResourceManager.GetString("STR_DIRECTORY_NAMED_USER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disable...
        /// </summary>
        public static string STR_DISABLE_HYPER {
            get {
                return ResourceManager.GetString("STR_DISABLE_HYPER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disable purge.
        /// </summary>
        public static string STR_DISABLE_PUDGE {
            get {
                return ResourceManager.GetString("STR_DISABLE_PUDGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disable recycle bin (immediately purge newly deleted files).
        /// </summary>
        public static string STR_DISABLE_RECYCLE_BIN_IMMEDIATELY_PURGE_NEWLY_DELETED_FILES {
            get {
                return ResourceManager.GetString("STR_DISABLE_RECYCLE_BIN_IMMEDIATELY_PURGE_NEWLY_DELETED_FILES", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disabled.
        /// </summary>
        public static string STR_DISABLED {
            get {
                return ResourceManager.GetString("STR_DISABLED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disabling checksum.
        /// </summary>
        public static string STR_DISABLING_CHECKSUM {
            get {
                return ResourceManager.GetString("STR_DISABLING_CHECKSUM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disconnect.
        /// </summary>
        public static string STR_DISCONNECT {
            get {
                return ResourceManager.GetString("STR_DISCONNECT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to disconnect the Fast Sharing User {0} from the repository?.
        /// </summary>
        public static string STR_DISCONNECT_FTSUSER_CONNECTION_CONFIRM {
            get {
                return ResourceManager.GetString("STR_DISCONNECT_FTSUSER_CONNECTION_CONFIRM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disconnect...
        /// </summary>
        public static string STR_DISCONNECT_HYPER {
            get {
                return ResourceManager.GetString("STR_DISCONNECT_HYPER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to remove the user “{0}” sessions?.
        /// </summary>
        public static string STR_DISCONNECT_USER {
            get {
                return ResourceManager.GetString("STR_DISCONNECT_USER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Do you want to disconnect the selected sessions?.
        /// </summary>
        public static string STR_DISCONNECT_USERS {
            get {
                return ResourceManager.GetString("STR_DISCONNECT_USERS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disk.
        /// </summary>
        public static string STR_DISK {
            get {
                return ResourceManager.GetString("STR_DISK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disk capacity.
        /// </summary>
        public static string STR_DISK_CAPACITY {
            get {
                return ResourceManager.GetString("STR_DISK_CAPACITY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disk Folder.
        /// </summary>
        public static string STR_DISK_PATH {
            get {
                return ResourceManager.GetString("STR_DISK_PATH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to (Disk space used is only available for fixed-size volumes.).
        /// </summary>
        public static string STR_DISK_SPACE_USAGE_FIXED_VOLUME_ONLY {
            get {
                return ResourceManager.GetString("STR_DISK_SPACE_USAGE_FIXED_VOLUME_ONLY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disk View.
        /// </summary>
        public static string STR_DISK_VIEW {
            get {
                return ResourceManager.GetString("STR_DISK_VIEW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Display last login and logout.
        /// </summary>
        public static string STR_DISPLAY_LAST_LOGIN_AND_LOGOUT {
            get {
                return ResourceManager.GetString("STR_DISPLAY_LAST_LOGIN_AND_LOGOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Displayed_Columns.
        /// </summary>
        public static string STR_DISPLAYED_COLUMNS {
            get {
                return ResourceManager.GetString("STR_DISPLAYED_COLUMNS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Disposition action.
        /// </summary>
        public static string STR_DISPOSITION_ACTION {
            get {
                return ResourceManager.GetString("STR_DISPOSITION_ACTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Distinguished name.
        /// </summary>
        public static string STR_DISTINGUISHED_NAME {
            get {
                return ResourceManager.GetString("STR_DISTINGUISHED_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to process node distribution.
        /// </summary>
        public static string STR_DISTRIBUTE_PROCESS_NODE {
            get {
                return ResourceManager.GetString("STR_DISTRIBUTE_PROCESS_NODE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Process Node Distribution.
        /// </summary>
        public static string STR_DISTRIBUTE_PROCESS_NODES {
            get {
                return ResourceManager.GetString("STR_DISTRIBUTE_PROCESS_NODES", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to process node distribution:.
        /// </summary>
        public static string STR_DISTRIBUTE_PROCESS_NODES_COLON {
            get {
                return ResourceManager.GetString("STR_DISTRIBUTE_PROCESS_NODES_COLON", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Allow Process Node Distribution for:.
        /// </summary>
        public static string STR_DISTRIBUTE_PROCESS_ROLE {
            get {
                return ResourceManager.GetString("STR_DISTRIBUTE_PROCESS_ROLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Distributed Processing Cluster.
        /// </summary>
        public static string STR_DISTRIBUTED_PROCESSING_CLUSTER {
            get {
                return ResourceManager.GetString("STR_DISTRIBUTED_PROCESSING_CLUSTER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Distributed Processing Clusters.
        /// </summary>
        public static string STR_DISTRIBUTED_PROCESSING_CLUSTERS {
            get {
                return ResourceManager.GetString("STR_DISTRIBUTED_PROCESSING_CLUSTERS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document Count.
        /// </summary>
        public static string STR_DOCUMENT_COUNT {
            get {
                return ResourceManager.GetString("STR_DOCUMENT_COUNT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document Relationship.
        /// </summary>
        public static string STR_DOCUMENT_RELATIONSHIP {
            get {
                return ResourceManager.GetString("STR_DOCUMENT_RELATIONSHIP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document Relationship Editor.
        /// </summary>
        public static string STR_DOCUMENT_RELATIONSHIP_LIST {
            get {
                return ResourceManager.GetString("STR_DOCUMENT_RELATIONSHIP_LIST", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document Relationships.
        /// </summary>
        public static string STR_DOCUMENT_RELATIONSHIPS {
            get {
                return ResourceManager.GetString("STR_DOCUMENT_RELATIONSHIPS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Documents.
        /// </summary>
        public static string STR_DOCUMENTS {
            get {
                return ResourceManager.GetString("STR_DOCUMENTS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Documents to index.
        /// </summary>
        public static string STR_DOCUMENTS_TO_INDEX {
            get {
                return ResourceManager.GetString("STR_DOCUMENTS_TO_INDEX", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Doesn&apos;t Contain.
        /// </summary>
        public static string STR_DOESNT_CONTAIN {
            get {
                return ResourceManager.GetString("STR_DOESNT_CONTAIN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Domain .
        /// </summary>
        public static string STR_DOMAIN_ACCOUNT {
            get {
                return ResourceManager.GetString("STR_DOMAIN_ACCOUNT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Domain...
        /// </summary>
        public static string STR_DOMAIN_ACCOUNT_HYPER {
            get {
                return ResourceManager.GetString("STR_DOMAIN_ACCOUNT_HYPER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Domains.
        /// </summary>
        public static string STR_DOMAIN_ACCOUNTS {
            get {
                return ResourceManager.GetString("STR_DOMAIN_ACCOUNTS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Domain accounts.
        /// </summary>
        public static string STR_DOMAIN_ACCOUNTS1 {
            get {
                return ResourceManager.GetString("STR_DOMAIN_ACCOUNTS1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Domain authentication.
        /// </summary>
        public static string STR_DOMAIN_AUTHENTICATION {
            get {
                return ResourceManager.GetString("STR_DOMAIN_AUTHENTICATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Domains to which the account belongs.
        /// </summary>
        public static string STR_DOMAIN_BELONG {
            get {
                return ResourceManager.GetString("STR_DOMAIN_BELONG", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Done.
        /// </summary>
        public static string STR_DONE {
            get {
                return ResourceManager.GetString("STR_DONE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Down.
        /// </summary>
        public static string STR_DOWN {
            get {
                return ResourceManager.GetString("STR_DOWN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Downloaed Failed Report.
        /// </summary>
        public static string STR_DOWNLOAED_FAILED_REPORT {
            get {
                return ResourceManager.GetString("STR_DOWNLOAED_FAILED_REPORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Driver.
        /// </summary>
        public static string STR_DRIVER {
            get {
                return ResourceManager.GetString("STR_DRIVER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to During retention, an external event can alter the record( s ) schedule..
        /// </summary>
        public static string STR_DURING_RETENTION_AN_EXTERNAL_EVENT_CAN_ALTER_THE_RECORDS_SCHEDULE {
            get {
                return ResourceManager.GetString("STR_DURING_RETENTION_AN_EXTERNAL_EVENT_CAN_ALTER_THE_RECORDS_SCHEDULE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dutch.
        /// </summary>
        public static string STR_DUTCH {
            get {
                return ResourceManager.GetString("STR_DUTCH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dynamic fields.
        /// </summary>
        public static string STR_DYNAMIC_FIELDS {
            get {
                return ResourceManager.GetString("STR_DYNAMIC_FIELDS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to External name is already existed ,please enter another external name..
        /// </summary>
        public static string STR_ECTERNAL_NAME_TAKEN {
            get {
                return ResourceManager.GetString("STR_ECTERNAL_NAME_TAKEN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to eDirectory.
        /// </summary>
        public static string STR_EDIRECTORY {
            get {
                return ResourceManager.GetString("STR_EDIRECTORY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string STR_EDIT {
            get {
                return ResourceManager.GetString("STR_EDIT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit Domain Members....
        /// </summary>
        public static string STR_EDIT_DOMAIN_MEMBERS {
            get {
                return ResourceManager.GetString("STR_EDIT_DOMAIN_MEMBERS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit field format and dropdown lists.
        /// </summary>
        public static string STR_EDIT_FORMAT {
            get {
                return ResourceManager.GetString("STR_EDIT_FORMAT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit Groups....
        /// </summary>
        public static string STR_EDIT_GROUPS {
            get {
                return ResourceManager.GetString("STR_EDIT_GROUPS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit...
        /// </summary>
        public static string STR_EDIT_HYPER {
            get {
                return ResourceManager.GetString("STR_EDIT_HYPER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit Repository Members....
        /// </summary>
        public static string STR_EDIT_OBNEVIO_MEMBERS {
            get {
                return ResourceManager.GetString("STR_EDIT_OBNEVIO_MEMBERS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit license type.
        /// </summary>
        public static string STR_EDIT_LICENSE_TYPE {
            get {
                return ResourceManager.GetString("STR_EDIT_LICENSE_TYPE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit License Type....
        /// </summary>
        public static string STR_EDIT_LICENSE_TYPE_HYPER {
            get {
                return ResourceManager.GetString("STR_EDIT_LICENSE_TYPE_HYPER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Operation not supported..
        /// </summary>
        public static string STR_EDIT_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("STR_EDIT_NOT_SUPPORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit Public Stamp.
        /// </summary>
        public static string STR_EDIT_PUBLIC_STAMP {
            get {
                return ResourceManager.GetString("STR_EDIT_PUBLIC_STAMP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edit Watermarks.
        /// </summary>
        public static string STR_EDIT_WATERMARKS {
            get {
                return ResourceManager.GetString("STR_EDIT_WATERMARKS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Document.
        /// </summary>
        public static string STR_EDOCUMENT {
            get {
                return ResourceManager.GetString("STR_EDOCUMENT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective Audit.
        /// </summary>
        public static string STR_EFFECTIVE_AUDIT {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_AUDIT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective Restrictions.
        /// </summary>
        public static string STR_EFFECTIVE_AUTH_ALLOW {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_AUTH_ALLOW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective Denials.
        /// </summary>
        public static string STR_EFFECTIVE_AUTH_DENY {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_AUTH_DENY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective feature rights.
        /// </summary>
        public static string STR_EFFECTIVE_FEATURE_RIGHTS {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_FEATURE_RIGHTS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective field access rights.
        /// </summary>
        public static string STR_EFFECTIVE_FIELD_ACCESS_RIGHTS {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_FIELD_ACCESS_RIGHTS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective Privilege.
        /// </summary>
        public static string STR_EFFECTIVE_PRIVILEGES {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_PRIVILEGES", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reason.
        /// </summary>
        public static string STR_EFFECTIVE_REASON {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_REASON", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reasons.
        /// </summary>
        public static string STR_EFFECTIVE_REASONS_LINK_ACCOUNT {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_REASONS_LINK_ACCOUNT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective Rights.
        /// </summary>
        public static string STR_EFFECTIVE_RIGHTS {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_RIGHTS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective Rights: {0}.
        /// </summary>
        public static string STR_EFFECTIVE_RIGHTS_OF {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_RIGHTS_OF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Effective Tags.
        /// </summary>
        public static string STR_EFFECTIVE_TAGS {
            get {
                return ResourceManager.GetString("STR_EFFECTIVE_TAGS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Electronic file(s).
        /// </summary>
        public static string STR_ELECTRONIC_FILES {
            get {
                return ResourceManager.GetString("STR_ELECTRONIC_FILES", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Electronic file(s) checked.
        /// </summary>
        public static string STR_ELECTRONIC_FILES_CHECKED {
            get {
                return ResourceManager.GetString("STR_ELECTRONIC_FILES_CHECKED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Electronic file(s) mismatches.
        /// </summary>
        public static string STR_ELECTRONIC_FILES_MISMATCHES {
            get {
                return ResourceManager.GetString("STR_ELECTRONIC_FILES_MISMATCHES", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Electronic file(s) missing checksum.
        /// </summary>
        public static string STR_ELECTRONIC_FILES_MISSING_CHECKSUM {
            get {
                return ResourceManager.GetString("STR_ELECTRONIC_FILES_MISSING_CHECKSUM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Electronic file(s) missing data.
        /// </summary>
        public static string STR_ELECTRONIC_FILES_MISSING_DATA {
            get {
                return ResourceManager.GetString("STR_ELECTRONIC_FILES_MISSING_DATA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Electronic Text Extraction.
        /// </summary>
        public static string STR_ELECTRONIC_TEXT_EXTRACTION {
            get {
                return ResourceManager.GetString("STR_ELECTRONIC_TEXT_EXTRACTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fodler won&apos;t have electronic file,only electronic file have electronic text remove folder from your selection or continue to extract only electronic files remaining..
        /// </summary>
        public static string STR_ELECTRONIC_TEXT_EXTRACTION_MSG {
            get {
                return ResourceManager.GetString("STR_ELECTRONIC_TEXT_EXTRACTION_MSG", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Email address.
        /// </summary>
        public static string STR_EMAIL_PROPERTY {
            get {
                return ResourceManager.GetString("STR_EMAIL_PROPERTY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Email Us.
        /// </summary>
        public static string STR_EMAIL_US {
            get {
                return ResourceManager.GetString("STR_EMAIL_US", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to E-mail.
        /// </summary>
        public static string STR_EMAIL1 {
            get {
                return ResourceManager.GetString("STR_EMAIL1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No folders found.
        /// </summary>
        public static string STR_EMPTY_EXPORT_DATA {
            get {
                return ResourceManager.GetString("STR_EMPTY_EXPORT_DATA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Stamp name is required..
        /// </summary>
        public static string STR_EMPTY_STAMP_NAME {
            get {
                return ResourceManager.GetString("STR_EMPTY_STAMP_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable alternate retention event.
        /// </summary>
        public static string STR_ENABLE_ALTERNATE_RETENTION_EVENT {
            get {
                return ResourceManager.GetString("STR_ENABLE_ALTERNATE_RETENTION_EVENT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable...
        /// </summary>
        public static string STR_ENABLE_HYPER {
            get {
                return ResourceManager.GetString("STR_ENABLE_HYPER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable purge.
        /// </summary>
        public static string STR_ENABLE_PUDGE {
            get {
                return ResourceManager.GetString("STR_ENABLE_PUDGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable recycle bin.
        /// </summary>
        public static string STR_ENABLE_RECYCLE_BIN {
            get {
                return ResourceManager.GetString("STR_ENABLE_RECYCLE_BIN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable tamper detection.
        /// </summary>
        public static string STR_ENABLE_TAMPER_DETECTION {
            get {
                return ResourceManager.GetString("STR_ENABLE_TAMPER_DETECTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable transfer or accession.
        /// </summary>
        public static string STR_ENABLE_TRANSFER_OR_ACCESSION {
            get {
                return ResourceManager.GetString("STR_ENABLE_TRANSFER_OR_ACCESSION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable transfer or accession to National Archives allows transfer..
        /// </summary>
        public static string STR_ENABLE_TRANSFER_OR_ACCESSION_TO_NARA_ALLOWS {
            get {
                return ResourceManager.GetString("STR_ENABLE_TRANSFER_OR_ACCESSION_TO_NARA_ALLOWS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string STR_ENABLED {
            get {
                return ResourceManager.GetString("STR_ENABLED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enabling checksum.
        /// </summary>
        public static string STR_ENABLING_CHECKSUM {
            get {
                return ResourceManager.GetString("STR_ENABLING_CHECKSUM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encrypt...
        /// </summary>
        public static string STR_ENCRYPT_HYPER {
            get {
                return ResourceManager.GetString("STR_ENCRYPT_HYPER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encrypt volume.
        /// </summary>
        public static string STR_ENCRYPT_VOLUME {
            get {
                return ResourceManager.GetString("STR_ENCRYPT_VOLUME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encrypt volume with a password.
        /// </summary>
        public static string STR_ENCRYPT_VOLUME_WITH_A_PASSWORD {
            get {
                return ResourceManager.GetString("STR_ENCRYPT_VOLUME_WITH_A_PASSWORD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encrypted.
        /// </summary>
        public static string STR_ENCRYPTED {
            get {
                return ResourceManager.GetString("STR_ENCRYPTED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encrypting Volumes.
        /// </summary>
        public static string STR_ENCRYPTING_VOLUME {
            get {
                return ResourceManager.GetString("STR_ENCRYPTING_VOLUME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encryption.
        /// </summary>
        public static string STR_ENCRYPTION {
            get {
                return ResourceManager.GetString("STR_ENCRYPTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AES-128-CTR (Standard).
        /// </summary>
        public static string STR_ENCRYPTION_AES_128_CTR_LABEL {
            get {
                return ResourceManager.GetString("STR_ENCRYPTION_AES_128_CTR_LABEL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AES-128-GCM.
        /// </summary>
        public static string STR_ENCRYPTION_AES_128_GCM_LABEL {
            get {
                return ResourceManager.GetString("STR_ENCRYPTION_AES_128_GCM_LABEL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AES-192-GCM.
        /// </summary>
        public static string STR_ENCRYPTION_AES_192_GCM_LABEL {
            get {
                return ResourceManager.GetString("STR_ENCRYPTION_AES_192_GCM_LABEL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AES-256-GCM.
        /// </summary>
        public static string STR_ENCRYPTION_AES_256_GCM_LABEL {
            get {
                return ResourceManager.GetString("STR_ENCRYPTION_AES_256_GCM_LABEL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encryption algorithm:.
        /// </summary>
        public static string STR_ENCRYPTION_ALGORITHM {
            get {
                return ResourceManager.GetString("STR_ENCRYPTION_ALGORITHM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encryption Password.
        /// </summary>
        public static string STR_ENCRYPTION_PASSWORD {
            get {
                return ResourceManager.GetString("STR_ENCRYPTION_PASSWORD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Encryption Type:.
        /// </summary>
        public static string STR_ENCRYPTION_TYPE_COLON {
            get {
                return ResourceManager.GetString("STR_ENCRYPTION_TYPE_COLON", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End Date.
        /// </summary>
        public static string STR_END_DATE {
            get {
                return ResourceManager.GetString("STR_END_DATE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End Task.
        /// </summary>
        public static string STR_END_TASK {
            get {
                return ResourceManager.GetString("STR_END_TASK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to End Tasks.
        /// </summary>
        public static string STR_END_TASKS {
            get {
                return ResourceManager.GetString("STR_END_TASKS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enforce password history.
        /// </summary>
        public static string STR_ENFORCE_PWD_HISTORY {
            get {
                return ResourceManager.GetString("STR_ENFORCE_PWD_HISTORY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to English.
        /// </summary>
        public static string STR_ENGLISH {
            get {
                return ResourceManager.GetString("STR_ENGLISH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter a New Password.
        /// </summary>
        public static string STR_ENTER_A_NEW_PASSWORD {
            get {
                return ResourceManager.GetString("STR_ENTER_A_NEW_PASSWORD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter how long to keep the record in the current files area before homing..
        /// </summary>
        public static string STR_ENTER_HOW_LONG_TO_KEEP_RECORD_IN_CURRENT_FILE_AREA {
            get {
                return ResourceManager.GetString("STR_ENTER_HOW_LONG_TO_KEEP_RECORD_IN_CURRENT_FILE_AREA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter New Password.
        /// </summary>
        public static string STR_ENTER_NEW_PASSWORD {
            get {
                return ResourceManager.GetString("STR_ENTER_NEW_PASSWORD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter your old password (if no password, leave blank):.
        /// </summary>
        public static string STR_ENTER_OLD_PASSWORDIF_NO_PASSWORD_LEAVE_BLANK {
            get {
                return ResourceManager.GetString("STR_ENTER_OLD_PASSWORDIF_NO_PASSWORD_LEAVE_BLANK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter the final disposition for these records..
        /// </summary>
        public static string STR_ENTER_THE_FINAL_DISPOSITION_FOR_THESE_RECORDS {
            get {
                return ResourceManager.GetString("STR_ENTER_THE_FINAL_DISPOSITION_FOR_THESE_RECORDS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter user name or email address:.
        /// </summary>
        public static string STR_ENTER_USER_NAME {
            get {
                return ResourceManager.GetString("STR_ENTER_USER_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entry Conflict.
        /// </summary>
        public static string STR_ENTRY_CONFLICT {
            get {
                return ResourceManager.GetString("STR_ENTRY_CONFLICT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entry ID.
        /// </summary>
        public static string STR_ENTRY_ID {
            get {
                return ResourceManager.GetString("STR_ENTRY_ID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to List Document...
        /// </summary>
        public static string STR_ENTRY_LISTING {
            get {
                return ResourceManager.GetString("STR_ENTRY_LISTING", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entry Locks.
        /// </summary>
        public static string STR_ENTRY_LOCKS {
            get {
                return ResourceManager.GetString("STR_ENTRY_LOCKS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Entry Name.
        /// </summary>
        public static string STR_ENTRY_NAME {
            get {
                return ResourceManager.GetString("STR_ENTRY_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string STR_ERROR {
            get {
                return ResourceManager.GetString("STR_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error Certificate.
        /// </summary>
        public static string STR_ERROR_CERTIFICATE {
            get {
                return ResourceManager.GetString("STR_ERROR_CERTIFICATE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error code.
        /// </summary>
        public static string STR_ERROR_CODE {
            get {
                return ResourceManager.GetString("STR_ERROR_CODE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Event.
        /// </summary>
        public static string STR_EVENT {
            get {
                return ResourceManager.GetString("STR_EVENT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Account.
        /// </summary>
        public static string STR_EVENT_ACCOUNT {
            get {
                return ResourceManager.GetString("STR_EVENT_ACCOUNT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Actions.
        /// </summary>
        public static string STR_EVENT_ACTIONS {
            get {
                return ResourceManager.GetString("STR_EVENT_ACTIONS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Annotation.
        /// </summary>
        public static string STR_EVENT_ANNOTATION {
            get {
                return ResourceManager.GetString("STR_EVENT_ANNOTATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        public static string STR_EVENT_CATEGORY {
            get {
                return ResourceManager.GetString("STR_EVENT_CATEGORY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Custom Audit.
        /// </summary>
        public static string STR_EVENT_CUSTOM_AUDIT {
            get {
                return ResourceManager.GetString("STR_EVENT_CUSTOM_AUDIT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Event Definitions.
        /// </summary>
        public static string STR_EVENT_DEFINITIONS {
            get {
                return ResourceManager.GetString("STR_EVENT_DEFINITIONS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Event.
        /// </summary>
        public static string STR_EVENT_ENTRY {
            get {
                return ResourceManager.GetString("STR_EVENT_ENTRY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export Subfolders...
        /// </summary>
        public static string STR_EVENT_EXPORT {
            get {
                return ResourceManager.GetString("STR_EVENT_EXPORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File Plan.
        /// </summary>
        public static string STR_EVENT_FILEPLAN {
            get {
                return ResourceManager.GetString("STR_EVENT_FILEPLAN", resourceCulture);
            }
        }
    }
}
