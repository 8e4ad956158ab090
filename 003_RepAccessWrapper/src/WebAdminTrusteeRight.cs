/*
 * Maps a trustee's feature rights and privileges between repository flags and the web admin's data
 * objects and XML. Instance methods work on the session given at construction: they read or save
 * one trustee's rights and compute effective rights. The static helpers write each flag as a
 * "1"/"0" attribute and read it back. They rely on the flag arrays and the attribute-name arrays
 * being index-aligned: Privilieges and its names both hold 25 entries, and Features and its names
 * both hold 12. Adding a right means inserting it at the same position in both arrays.
 */
using System;
using System.Linq;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using System.Xml;
using System.Security.Principal;

namespace RepAccessWrapper
{
  public class WebAdminTrusteeRight
  {
    Session m_Session;
    /// <summary>
    /// Construct Constructor
    /// </summary>
    public WebAdminTrusteeRight(Session session)
    {
      m_Session = session;
    }
    /// <summary>
    /// Set rights for webtrustee
    /// </summary>
    public void SetRightsInfo(string id, WebTrustee trustee)
    {
        // An id that is not a valid SID string makes the SecurityIdentifier constructor throw
        // before anything is read.
        var sid = new SecurityIdentifier(id);
      TrusteeInfo trusteeinfo = Trustee.GetInfo(sid, m_Session );
      // Feature rights are copied only when the session holds the Trustee privilege; otherwise the
      // stored value is kept.
      if (m_Session.HasAnyPrivileges(Privileges.Trustee))
      {
        trusteeinfo.FeatureRights = (FeatureRights)trustee .Feature ;
      }
      // A session can change privileges only on other trustees, never on its own identity, and
      // only with the SetPrivileges privilege.
      if (m_Session.HasAnyPrivileges(Privileges.SetPrivileges) && m_Session.UserIdentity != sid )
      {
        trusteeinfo.Privileges=(Privileges)trustee.Privileges;
      }
      // Save runs even when neither check passed, writing back the values just read.
      trusteeinfo.Save();

    }
    /// <summary>
    /// Get effective allright of user
    /// </summary>
    /// <param name="id">sid value of user</param>
    /// <returns>return a list of effective rights</returns>
    public WebEffectiveRightsList GetEffectiveRights(string id)
    {
      if (String.IsNullOrEmpty(id))
        throw new WebAdminException(WebAdminResources.Properties.Resources.STR_TRUSTEEINFO_IS_NULL);
      var sid = new SecurityIdentifier(id);
      //Get the everyone trustee
      var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
        // The all-users group is taken from its well-known SID, so its localised name does
        // not matter.
        TrusteeInfo currentinfo = Trustee.GetInfo(everyone, m_Session);
      // One row is created per known feature and privilege, named by the enum's ToString, in the
      // same order as the static arrays.
      WebEffectiveRights[] Erfeatures = Features.Select(f => {
          return new WebEffectiveRights
          {
              RightsName = f.ToString()
          };
      }).ToArray ();
      WebEffectiveRights[] Erprivilegs = Privilieges.Select(p => {
          return new WebEffectiveRights
          {
              RightsName = p.ToString()
          };
      }).ToArray();
     WebAdminTravel wt = new WebAdminTravel(m_Session);
     // The trustee's groups are stored on the helper before either traversal, since both
     // traversals run on the same instance.
     wt.m_trusteeGroups = wt.EnumTrusteeGroups(sid);
     // The arrays are passed by ref, so the traversal may replace them. The everyone trustee is
     // applied first and the requested SID second.
     wt.TravelEffectiveRights(currentinfo.Sid, ref Erfeatures, ref Erprivilegs);
     // This avoids applying the everyone trustee twice when it is itself the requested SID.
     if (sid != currentinfo.Sid)         
      wt.TravelEffectiveRights(sid, ref Erfeatures, ref Erprivilegs);
      
      return new WebEffectiveRightsList
      {
        feature = Erfeatures,
        privilieges = Erprivilegs ,
      };
    }
    /// <summary>
    /// Get account rights information from given sid
    /// </summary>
    public WebAccountRightsInfo GetAccountRightsInfo(string id)
    {
      WebAccountRightsInfo info = new WebAccountRightsInfo();
      var sid = new SecurityIdentifier(id);
      TrusteeInfo trusteeinfo = Trustee.GetInfo(sid, m_Session);
      // Flags are returned as plain ints, so the client must use the same bit values as
      // FeatureRights and Privileges.
      info.Feature = (int)trusteeinfo.FeatureRights;
      info.Privileges = (int)trusteeinfo.Privileges;      
      info.HasPrivilege_Trustee = m_Session.HasAnyPrivileges(Privileges.Trustee);
      info.HasPrivilege_SetPrivileges = m_Session.HasAnyPrivileges(Privileges.SetPrivileges);
      // Gives the client the caller's own SID, so it can tell when the target is itself;
      // SetRightsInfo ignores privilege changes in that case.
      info.CurrentSid = m_Session.UserIdentity.ToString();
      return info;
    }
   
    /// <summary>
    /// Order matters: position i pairs with m_strPrivilieges[i] in the XML helpers and sets the row
    /// order in GetEffectiveRights.
    /// </summary>
    public static readonly Privileges[] Privilieges = new Privileges[] {
                                            Privileges.Trustee,
                                            Privileges.Volume,
                                            Privileges.EntryAccess,
                                            Privileges.ModifyFields,
                                            Privileges.CreateFields,
                                            Privileges.Stamps,
                                            Privileges.Tags,
                                            Privileges.Links,
                                            Privileges.SetPrivileges,
                                            Privileges.Connections,
                                            Privileges.ConfigureSettings,
                                            Privileges.Purge,
                                            Privileges.RebuildIndex,
                                            Privileges.ViewSystemActivityLog,
                                            Privileges.BypassSecurityFilter,
                                            Privileges.BypassSecurityBrowsing,
                                            Privileges.ManageSecurityFilter,
                                            Privileges.ManageExternalTable,
                                            Privileges.AccessAuditTrail,
                                            Privileges.ConfigureAuditTrail,
                                            Privileges.ManageRetentionSchedules,
                                            Privileges.ManageCertification,
                                            Privileges.CommentOnEntries,
                                            Privileges.DeleteRevisions,
                                            Privileges.ManageClassification};

    public static readonly FeatureRights[] Features = new FeatureRights[] {
                                            FeatureRights.Scan ,
                                                FeatureRights.Import,
                                                FeatureRights.Search,
                                                FeatureRights.Print,
                                                FeatureRights.Export,
                                                FeatureRights.EditText,
                                                FeatureRights.Move,
                                                FeatureRights.Process,
                                                FeatureRights.Extended,
                                                FeatureRights.Delete,
                                                FeatureRights.Migrate,
                                                FeatureRights.ApplyWatermarks};

    /// <summary>
    /// These attribute names are used as-is in the XML, so renaming one breaks reading of
    /// previously written documents.
    /// </summary>
    private static string [] _strFeatures = { "scan",
                                                "import",
                                                "search",
                                                "print",
                                                "export",
                                                "edittext",
                                                "move",
                                                "process",
                                                "extended",
                                                "delete",
                                                "migrate",
                                                "applywater"};
    private static string[] _strPrivilieges = { "trustees",
                                                "volumes",
                                                "entryaccess",
                                                "modifyfields",
                                                "createfields",
                                                "stamps",
                                                "tags",
                                                "links",
                                                "privileges",
                                                "connections",
                                                "config",
                                                "purge",
                                                "index",
                                                "activitylog",
                                                "bypassfilter",
                                                "bypassbrowse",
                                                "managefilter",
                                                "externaltable",
                                                "auditview",
                                                "auditsettings",
                                                "rm",
                                                "managecert",
                                                "entrycomment",
                                                "delrevision",
                                                "classification"};
    public static string[] m_strFeatures
    {
      get
      {
        return _strFeatures;
      }
    }
    public static string[] m_strPrivilieges
    {
      get
      {
        return _strPrivilieges;
      }
    }

    public static void InsertPrivilegesXml(XmlDocument xmldoc, ref XmlElement ele,
      TrusteeInfo trusteeinfo)
    {
      XmlElement xmlele = xmldoc.CreateElement("privileges");
      Privileges current;
      string sPriv = "";
      for (int index = 0; index < Privilieges.Length; index++)
      {
        current = Privilieges[index];
				// An attribute is "1" only when every bit of the flag is set. For example, stored
				// value 6 and flag 2 give 6 & 2 = 2, which equals 2, so "1"; flag 8 gives 0, so
				// "0".
				sPriv = ((((int)trusteeinfo.Privileges) & (int)current) == (int)current) ? "1" : "0";
        xmlele.SetAttribute(m_strPrivilieges[index], sPriv);
      }

      ele.AppendChild(xmlele);
    }

    public static void ParsePrivilegesXml(XmlElement node, XmlNamespaceManager nsMgr,
      TrusteeInfo trusteeinfo)
    {
      string strStatus = "";
      // The "ns" prefix must already be registered in nsMgr, otherwise the query cannot resolve.
      XmlElement xmlele = (XmlElement)node.SelectSingleNode("child::ns:privileges", nsMgr);
      if (xmlele != null)
      {
        // When the element exists, privileges are rebuilt from zero. A missing attribute comes
        // back as "" and so clears that flag, and only the exact value "1" sets it.
        trusteeinfo.Privileges = (Privileges)0;
        for (int index = 0; index < m_strPrivilieges.Length; index++)
        {
          strStatus = xmlele.GetAttribute(m_strPrivilieges[index]);
          if (strStatus == "1")
          {
            trusteeinfo.Privileges |= Privilieges[index];
          }
        }

        // Saves immediately; when the element is absent, the trustee is neither changed nor saved.
        trusteeinfo.Save();
      }

    }

    public static void InsertFeaturerightsXml(XmlDocument xmldoc, ref XmlElement ele,
      TrusteeInfo trusteeinfo)
    {
      string statu = "";
      XmlElement xmlele = xmldoc.CreateElement("featurerights");
      for (int index = 0; index < Features.Length; index++)
      {
          FeatureRights current = Features[index];
				// This uses the same all-bits test as the privileges writer, applied to the 12
				// feature flags.
				statu = (((int)trusteeinfo.FeatureRights & (int)current) == (int)current) ? "1" : "0";
        xmlele.SetAttribute(m_strFeatures[index], statu);
      }
      ele.AppendChild(xmlele);
    }

    public static void ParseFeaturerightsXml(XmlElement node, XmlNamespaceManager nsMgr,
      TrusteeInfo trusteeinfo)
    {
      string strStatus = "";
      XmlElement xmlele = (XmlElement)node.SelectSingleNode("child::ns:featurerights", nsMgr);
      if (xmlele != null)
      {
        // Works like ParsePrivilegesXml: rights are rebuilt from zero, only "1" sets a flag, and
        // the trustee is saved only when a featurerights element is found.
        trusteeinfo.FeatureRights = (FeatureRights)0;
        for (int index = 0; index < m_strFeatures.Length; index++)
        {
          strStatus = xmlele.GetAttribute(m_strFeatures[index]);
          if (strStatus == "1")
          {
            trusteeinfo.FeatureRights |= Features[index];
          }
        }
        trusteeinfo.Save();
      }
    }
  }
}
