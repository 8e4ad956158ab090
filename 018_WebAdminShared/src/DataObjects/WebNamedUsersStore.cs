/*
 * Shapes a tree store. The root holds identifier and label strings, the item list and an error
 * message. Items carry name, type, SID and children, and may add a checkbox. NamedUsersReference
 * holds a single _reference string.
 */
using System;
using System.Collections.Generic;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class NamedUsersStoreItemBase
    {
        public String name;
        public String type;
        /// <summary>
        /// Typed as List&lt;Object&gt;, so it can hold items and NamedUsersReference objects alike.
        /// </summary>
        public List<Object> children;

        public string sid;
        public bool updateName;
        public WebTrusteeType trusteeType;
    }

    [Serializable]
    public class NamedUsersReference
    {
        public string _reference;
    }

    [Serializable]
    public class NamedUsersStoreItemCheckBox : NamedUsersStoreItemBase
    {
        public bool checkbox;
    }

    [Serializable]
    public class NamedUsersStoreRoot
    {
        public string identifier;
        public string label;
        /// <summary>
        /// Declared with the base type, so NamedUsersStoreItemCheckBox instances fit here too.
        /// </summary>
        public List<NamedUsersStoreItemBase> items;
        public string ErrorMsg;
    }
}
