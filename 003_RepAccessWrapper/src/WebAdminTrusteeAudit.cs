/*
 * Reads and writes a trustee's repository audit settings through the session given to the
 * constructor. These settings are the success and failure audit-class masks and the lists of
 * required audit reasons for each event type. GetReasons and SetReasons work on one event type's
 * reason list, and SetReasons applies additions, removals and edits before re-reading through
 * GetReasons. GetEffectiveReasons and GetAuditInfo combine the Everyone group's settings with the
 * trustee's own through WebAdminTravel, which needs its m_trusteeGroups filled before any
 * traversal. The static InsertXml and ParseXml convert TrusteeInfo to and from an "audit" element
 * and a "requirereason" element, both mapping names to bits through m_auditList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Security.Principal;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Audit;
using WebAdminShared.DataObjects;
using WebAdminResources.Properties;

namespace RepAccessWrapper
{
	/// <summary>
	/// Audit settings and audit reasons of a trustee
	/// </summary>
	public class WebAdminTrusteeAudit : IWebaAdminTabBase<WebTrustee, string>
	{
		/// <summary>
		/// Assigned once in the constructor and used by every instance method for repository calls
		/// and privilege checks.
		/// </summary>
		private Session m_Session;

		/// <summary>
		/// constructor
		/// </summary>
		public WebAdminTrusteeAudit(Session session)
		{

			m_Session = session;
		}

		/// <summary>
		/// Pairs an XML attribute name with the single audit-class bit it stands for.
		/// </summary>
		private struct AUDITREASON
		{
			public String Name;
			public AuditClasses Type;
		}

		/// <summary>
		/// Each audit class value is a distinct single bit, so masks combine with | and are tested
		/// with &amp;. The event type and privilege values are plain codes cast into the library
		/// enums.
		/// </summary>
		private static class LfConstants
		{
			public const AuditClasses LF_AUDIT_SESSION = (AuditClasses)0x1;
			public const AuditClasses LF_AUDIT_AUDITTING = (AuditClasses)0x4;
			public const AuditClasses LF_AUDIT_ACCOUNT = (AuditClasses)0x10;
			public const AuditClasses LF_AUDIT_VOLUME = (AuditClasses)0x40;
			public const AuditClasses LF_AUDIT_PRIVILEGED = (AuditClasses)0x100;
			public const AuditClasses LF_AUDIT_ENTRY = (AuditClasses)0x400;
			public const AuditClasses LF_AUDIT_ENTRYLISTING = (AuditClasses)0x40000000;
			public const AuditClasses LF_AUDIT_DEFINITION = (AuditClasses)0x1000;
			public const AuditClasses LF_AUDIT_RECORDMANAGEMENT = (AuditClasses)0x4000;
			public const AuditClasses LF_AUDIT_SEARCH = (AuditClasses)0x10000;
			public const AuditClasses LF_AUDIT_ANNOTATION = (AuditClasses)0x40000;
			public const AuditClasses LF_AUDIT_PAGE = (AuditClasses)0x100000;
			public const AuditClasses LF_AUDIT_CONTENT = (AuditClasses)0x400000;
			public const AuditClasses LF_AUDIT_EXPORT = (AuditClasses)0x1000000;
			public const AuditClasses LF_AUDIT_RETENTIONPLAN = (AuditClasses)0x4000000;
			public const AuditClasses LF_AUDIT_CUSTOM = (AuditClasses)0x10000000;

			/// <summary>
			/// Event types are not flags; each one selects its own list of audit reasons for a
			/// trustee.
			/// </summary>
			public const AuditEventType LF_AUDITEVENT_EXPORT = (AuditEventType)32;
			public const AuditEventType LF_AUDITEVENT_EXPORT_FROM_BRIEFCASE = (AuditEventType)95;
			public const AuditEventType LF_AUDITEVENT_PRINT = (AuditEventType)33;
			public const AuditEventType LF_AUDITEVENT_DELETE_EDOC = (AuditEventType)113;
			public const AuditEventType LF_AUDITEVENT_DELETE_ENTRY = (AuditEventType)24;
			public const AuditEventType LF_AUDITEVENT_DELETE_PAGES = (AuditEventType)39;
			public const AuditEventType LF_AUDITEVENT_DELETE_VOLUME = (AuditEventType)20;
			public const AuditEventType LF_AUDITEVENT_DELETE_VERSION = (AuditEventType)139;

			/// <summary>
			/// Passed to HasAnyPrivileges to decide whether audit settings may be shown or edited.
			/// </summary>
			public const Privileges LF_PRIV_AUDITSETUP = (Privileges)512;
		}

		/// <summary>
		/// Drives both InsertXml and ParseXml, so an entry added here gains an XML attribute in
		/// both directions, and the array order sets the order in which attributes are written.
		/// </summary>
		static private AUDITREASON[] m_auditList = new AUDITREASON[]{  new AUDITREASON{ Name = "session", Type=LfConstants.LF_AUDIT_SESSION },
																	   new AUDITREASON{ Name = "auditing",Type=LfConstants.LF_AUDIT_AUDITTING},
																	   new AUDITREASON{ Name = "account", Type=LfConstants.LF_AUDIT_ACCOUNT},
																	   new AUDITREASON{ Name = "volume", Type=LfConstants.LF_AUDIT_VOLUME},
																	   new AUDITREASON{ Name = "privileged", Type=LfConstants.LF_AUDIT_PRIVILEGED},
																	   new AUDITREASON{ Name = "entry",Type=LfConstants.LF_AUDIT_ENTRY},
																	   new AUDITREASON{ Name = "entrylisting",Type=LfConstants.LF_AUDIT_ENTRYLISTING},
																	   new AUDITREASON{ Name = "definition",Type=LfConstants.LF_AUDIT_DEFINITION},
																	   new AUDITREASON{ Name = "rmaction",Type=LfConstants.LF_AUDIT_RECORDMANAGEMENT},
																	   new AUDITREASON{ Name = "search",Type=LfConstants.LF_AUDIT_SEARCH},
																	   new AUDITREASON{ Name = "annotation",Type=LfConstants.LF_AUDIT_ANNOTATION},
																	   new AUDITREASON{ Name = "page",Type=LfConstants.LF_AUDIT_PAGE},
																	   new AUDITREASON{ Name = "viewcontent",Type=LfConstants.LF_AUDIT_CONTENT},
																	   new AUDITREASON{ Name = "export",Type=LfConstants.LF_AUDIT_EXPORT},
																	   new AUDITREASON{ Name = "rmfileplan",Type=LfConstants.LF_AUDIT_RETENTIONPLAN},
																	   new AUDITREASON{ Name = "custom",Type=LfConstants.LF_AUDIT_CUSTOM}	
		}; // end m_auditList
		/// <summary>
		/// ParseXml deletes every reason for each event type in this list, so a type listed here
		/// but missing from ParseXml's switch would be cleared and never recreated.
		/// </summary>
		static private AuditEventType[] m_auditEventTypeList = new AuditEventType[]{ LfConstants.LF_AUDITEVENT_EXPORT,
																					 LfConstants.LF_AUDITEVENT_EXPORT_FROM_BRIEFCASE,
																					 LfConstants.LF_AUDITEVENT_PRINT,
																					 LfConstants.LF_AUDITEVENT_DELETE_EDOC,
																					 LfConstants.LF_AUDITEVENT_DELETE_ENTRY,
																					 LfConstants.LF_AUDITEVENT_DELETE_PAGES,
																					 LfConstants.LF_AUDITEVENT_DELETE_VOLUME,
																					 LfConstants.LF_AUDITEVENT_DELETE_VERSION
		}; // end m_AuditEventTypeList

		/// <summary>
		/// GetReasons
		/// </summary>
		/// <param name="id"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public WebAuditReason GetReasons(string id, int type)
		{
			// The SecurityIdentifier constructor throws ArgumentException when id is not a valid
			// SID string, before any repository call.
			SecurityIdentifier sid = new SecurityIdentifier(id);
			AccountReferenceCollection linkedAccounts = Trustee.GetLinkedAccounts(sid, m_Session);
			string linkedUserName = null;
			// Keeps the first linked account that is a user and ignores group links; LinkedAccount
			// stays null when there is none.
			foreach (AccountReference linkedAccount in linkedAccounts)
			{
				if (linkedAccount.IsUser)
				{
					linkedUserName = linkedAccount.AccountName;
					break;
				}
			}
			
			
			// Reasons are reduced to their id and text, and ToArray runs the query before the
			// method returns.
			WebAuditReason result = new WebAuditReason
			{
				Reasons = (from audit
								   in Auditing.GetAuditReasons(sid,
																(AuditEventType)type,
																m_Session)
						   select new WebAuditEvent
						   {
							   ReasonText = audit.ReasonText,
							   ID = audit.Id
						   }).ToArray(),
				HasPrivilege_Audit = m_Session.HasAnyPrivileges(LfConstants.LF_PRIV_AUDITSETUP),
				LinkedAccount = linkedUserName
			};
			
			return result;
		} // end GetReason

		/// <summary>
		/// SetReasons
		/// </summary>
		/// <param name="sid"></param>
		/// <param name="reason"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public WebAuditReason SetReasons(string sid, WebEditAuditEvent reason, int type)
		{
			// Every change below uses this SID together with the same event type.
			SecurityIdentifier trusteeSid = new SecurityIdentifier(sid);

			// Each added text becomes a new AuditReason that Save persists; texts that already
			// exist are not checked for, so duplicates are stored again.
			foreach (var audit in reason.AddList)
			{
				AuditReason element = new AuditReason(trusteeSid, (AuditEventType)type, m_Session)
				{
					ReasonText = audit
				};
				element.Save();
			}

			// The reasons are read again for each id to remove, and Delete takes effect only
			// through the Save that follows it; ids that match nothing are ignored.
			foreach (var audit in reason.RemoveList)
			{
				foreach (
					var rs in
						Auditing.GetAuditReasons(trusteeSid, (AuditEventType)type, m_Session))
				{
					if (rs.Id == audit)
					{
						rs.Delete();
						rs.Save();
					}
				}

			}

			// Edits are matched by ID against a fresh read, so an edit whose reason has just been
			// removed above finds no match and is dropped.
			foreach (var audit in reason.ModifyList)
			{
				foreach (var rs in Auditing.GetAuditReasons(trusteeSid, 
					(AuditEventType)type, m_Session))
				{
					if (rs.Id == audit.ID)
					{
						rs.ReasonText = audit.ReasonText;
						rs.Save();
					}
				}
			}
			// Returns the stored state after all three lists have run, not the request that was
			// sent.
			return GetReasons(sid, type);
		} // end SetReasons

		/// <summary>
		/// GetEffectiveReasons
		/// </summary>
		/// <param name="id"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public EffectiveInfo[] GetEffectiveReasons(string id, int type)
		{
			// Empty or null ids are rejected with a readable message before the SID parse could
			// throw.
			if(String.IsNullOrEmpty(id)) {
				throw new WebAdminException(Resources.STR_ACCOUNT_ID_IS_NULL);
			}
			SecurityIdentifier sid = new SecurityIdentifier(id);
			
			// Everyone is resolved by its well-known SID, independent of the system language.
			SecurityIdentifier everyoneSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			// Only the Sid of this result is used, as the starting point for the inherited pass.
			TrusteeInfo gfo = Trustee.GetInfo(
				everyoneSid
				, m_Session);
			
			// The traversal helper reads m_trusteeGroups, so the trustee's groups must be
			// enumerated before TravelEffectiveReasons is called.
			WebAdminTravel migratedCpp = new WebAdminTravel(m_Session);
			
			migratedCpp.m_trusteeGroups = migratedCpp.EnumTrusteeGroups(sid);
			List<EffectiveInfo> output = new List<EffectiveInfo>();
			
			//reasons inherited from Everyone first, then the trustee's own
			migratedCpp.TravelEffectiveReasons(gfo.Sid
				, (AuditEventType)type
				, ref output);
			
			// S-1-1-0 is the well-known Everyone SID; skipping the second pass for it keeps
			// Everyone's reasons from entering output twice.
			if (id != "S-1-1-0")
			{
				migratedCpp.TravelEffectiveReasons(sid, (AuditEventType)type, ref output);
			}
			return output.ToArray();
		} // end GetEffectiveReasons

		/// <summary>
		/// GetAuditInfo
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public AuditInfo GetAuditInfo(string id)
		{
			AuditInfo result = new AuditInfo();
			SecurityIdentifier sid = new SecurityIdentifier(id);
						
			// Both group masks start empty, and Travel_Auditing adds to them through its ref
			// parameters.
			result.GroupSuccessAuditMask = WebAuditClasses.None;
			result.GroupFailureAuditMask = WebAuditClasses.None;
			
			TrusteeInfo info = Trustee.GetInfo(sid, m_Session);
			
			// When id equals WebTrusteeSid.EVERYONE_SID, no group traversal runs and both group
			// masks stay None.
			if (!WebTrusteeSid.EVERYONE_SID.Equals(id))
			{
				WebAdminTravel migratedCpp = new WebAdminTravel(m_Session);
				migratedCpp.m_trusteeGroups = migratedCpp.EnumTrusteeGroups(sid);
				
				SecurityIdentifier everyoneSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
				// The Everyone pass runs with isTrustee false. Because the flag is passed by ref
				// and may be changed, it is set to true again before the trustee's own pass.
				bool isTrustee = false;
				TrusteeInfo everyoneAccount = Trustee.GetInfo(everyoneSid, m_Session);
				migratedCpp.Travel_Auditing(
					ref isTrustee, 
					everyoneAccount.Sid
					,ref result.GroupSuccessAuditMask
					,ref result.GroupFailureAuditMask);
				isTrustee = true;
				migratedCpp.Travel_Auditing(ref isTrustee, sid, ref result.GroupSuccessAuditMask, ref result.GroupFailureAuditMask);
			}

			// These are the trustee's own stored settings, kept apart from the group masks
			// gathered above.
			result.auditMaskAssigned = info.AuditMaskAssigned;
			result.SuccessAuditMask = (WebAuditClasses)info.SuccessAuditMask;
			result.FailureAuditMask = (WebAuditClasses)info.FailureAuditMask;

			// The server is looked up by the repository's name and port only to read its feature
			// list.
			Server server = WebAdminUtil.WebNetUtil.GetServer(
				m_Session.Repository.ServerName,
                m_Session.Repository.Port
				);
			result.HasFeature_RecordsMansgement = server.Features.Contains(FEATURE.FEATURE_RECORDS_MANAGEMENT);
			result.HasFeature_AdvancedAuditTrail = server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL);
			result.HasPrivilege_Audit = m_Session.HasAnyPrivileges(LfConstants.LF_PRIV_AUDITSETUP);

			return result;
		} // end GetAuditInfo

		/// <summary>
		/// SetAuditInfo
		/// </summary>
		/// <param name="id"></param>
		/// <param name="info"></param>
		public void SetAuditInfo(string id, AuditInfo info)
		{
			
			SecurityIdentifier sid = new SecurityIdentifier(id);
			TrusteeInfo trustInfo = Trustee.GetInfo(sid, m_Session);
			
			// The flag is always written, but the masks are written only when it is true;
			// otherwise the stored masks stay as they were.
			trustInfo.AuditMaskAssigned = info.auditMaskAssigned;
			if (info.auditMaskAssigned)
			{
				trustInfo.SuccessAuditMask = (AuditClasses)info.SuccessAuditMask;
				trustInfo.FailureAuditMask = (AuditClasses)info.FailureAuditMask;
			}
			
			trustInfo.Save();
		} // end SetAuditInfo

		/// <summary>
		/// overridden interface function GetInfo
		/// not used
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public WebTrustee GetInfo(string id)
		{
			// Part of the tab interface; calling it always throws.
			throw new NotSupportedException();
		} // end GetInfo

		/// <summary>
		/// append audit element to xml file
		/// </summary>
		/// <param name="xmldoc"></param>
		/// <param name="ele"></param>
		/// <param name="session"></param>
		/// <param name="trusteeinfo"></param>
		/// <param name="server"></param>
	    public static void InsertXml(
            XmlDocument xmldoc,
            ref XmlElement ele,
            Session session,
            TrusteeInfo trusteeinfo,
            Server server)
		{
            // The audit element is written only when either audit-trail feature exists and the
            // session has the audit-setup privilege; otherwise ele is left untouched.
            bool fIsAdvancedAuditTrailRRSInstalled = false;
            //feature is SM repository independent
            fIsAdvancedAuditTrailRRSInstalled = server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL)
                || server.Features.Contains(FEATURE.FEATURE_AUDITTRAIL);

            if (fIsAdvancedAuditTrailRRSInstalled 
                && session.HasAnyPrivileges(LfConstants.LF_PRIV_AUDITSETUP))
			{
				XmlElement xmlAudit = xmldoc.CreateElement("audit");
				bool bSuccess,
                    bFailure;
				string str = "";
          
				//client unchecked "Inherit from parent" checkbox
				// set the trustee as no inheritance from parent 
				if (!trusteeinfo.AuditMaskAssigned) 
				{
					// An inheriting trustee gets only inherit="1", with no per-class attributes.
					xmlAudit.SetAttribute("inherit", "1"); 
				}
				else
				{
					for (int i = 0; i < m_auditList.Length; i++)
					{
						AuditClasses mask = m_auditList[i].Type;
						str = "";
						// A class counts as on only when all of its bits are set. For example, a
						// success mask holding 0x10 with no failure bits gives account="1", and
						// both set gives "3".
						bSuccess = (trusteeinfo.SuccessAuditMask & mask) == mask;
						bFailure = (trusteeinfo.FailureAuditMask & mask) == mask;
						if (bSuccess && bFailure) 
						{
							str = "3";
						}
						else if (bSuccess)
						{
							str = "1";
						}
						else if (bFailure)
						{
							str = "2";
						}
						else
						{
							str = "0";
						}
						xmlAudit.SetAttribute(m_auditList[i].Name, str);
					}
				}

				ele.AppendChild(xmlAudit);

				// Required reasons need the advanced feature alone, a narrower test than the one
				// that gates the audit element.
				fIsAdvancedAuditTrailRRSInstalled = false;
				//feature is SM repository independent
				fIsAdvancedAuditTrailRRSInstalled = server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL);

				// if Advanced RRS is installed
				if (fIsAdvancedAuditTrailRRSInstalled) 
				{
					// These type names must match the cases of ParseXml's switch for a round trip
					// to restore the same reasons.
					XmlElement xmlRequireReason = xmldoc.CreateElement("requirereason");
					buildXmlStringForReason(xmldoc, xmlRequireReason, trusteeinfo.Sid, session, 
                        LfConstants.LF_AUDITEVENT_EXPORT, "export");
					buildXmlStringForReason(xmldoc, xmlRequireReason, trusteeinfo.Sid, session,
                        LfConstants.LF_AUDITEVENT_EXPORT_FROM_BRIEFCASE, "briefcase");
                    buildXmlStringForReason(xmldoc, xmlRequireReason, trusteeinfo.Sid, session, 
                        LfConstants.LF_AUDITEVENT_PRINT, "print");
                    buildXmlStringForReason(xmldoc, xmlRequireReason, trusteeinfo.Sid, session, 
                        LfConstants.LF_AUDITEVENT_DELETE_EDOC, "deleteedoc");
                    buildXmlStringForReason(xmldoc, xmlRequireReason, trusteeinfo.Sid, session, 
                        LfConstants.LF_AUDITEVENT_DELETE_ENTRY, "deleteentry");
                    buildXmlStringForReason(xmldoc, xmlRequireReason, trusteeinfo.Sid, session,
                        LfConstants.LF_AUDITEVENT_DELETE_PAGES, "deletepages");
                    buildXmlStringForReason(xmldoc, xmlRequireReason, trusteeinfo.Sid, session,
                        LfConstants.LF_AUDITEVENT_DELETE_VOLUME, "deletevolume"); 
                    buildXmlStringForReason(xmldoc, xmlRequireReason, trusteeinfo.Sid, session,
                        LfConstants.LF_AUDITEVENT_DELETE_VERSION, "deleteversion");

                    ele.AppendChild(xmlRequireReason);
				}
				
			}
		
		} // end InsertXml

		private static void buildXmlStringForReason(
			XmlDocument xmldoc,
			XmlElement _requirereason,
			SecurityIdentifier sid,
			Session session,
			AuditEventType rType,
			string type )
		{
			// Each stored reason becomes one reason element with its type and text; an empty list
			// adds nothing, so requirereason may be appended with no children.
			List<AuditReason> lstReasons = Auditing.GetAuditReasons(sid, rType, session).ToList();
			
			if (lstReasons.Count > 0)
			{
				foreach (var reason in lstReasons)
				{
					XmlElement requirereason = xmldoc.CreateElement("reason");
					requirereason.SetAttribute("type", type);
					requirereason.SetAttribute("text", reason.ReasonText);
					_requirereason.AppendChild(requirereason);
				}

			}
		} // end buildXmlStringForReason

		/// <summary>
		/// push audit data to trusteeinfo
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nsMgr"></param>
		/// <param name="trusteeinfo"></param>
		/// <param name="server"></param>
		/// <param name="session"></param>
		public static void ParseXml(
            XmlElement node,
            XmlNamespaceManager nsMgr,
            TrusteeInfo trusteeinfo,
            Server server,
            Session session)
		{
			string str = "";
			bool bSuccess = false;
			//feature is SM repository independent
			bSuccess = server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL) || server.Features.Contains(FEATURE.FEATURE_AUDITTRAIL);
			if (bSuccess)
			{
				if (session.HasAnyPrivileges(LfConstants.LF_PRIV_AUDITSETUP))
				{
					// The "ns" prefix must be defined in nsMgr, or the XPath query throws; a
					// missing audit element leaves the masks untouched.
					XmlElement xmlAudit = (XmlElement)node.SelectSingleNode("child::ns:audit", nsMgr);
					if (xmlAudit != null)
					{
						str = xmlAudit.GetAttribute("inherit");
						// Any value other than "1", including a missing attribute, which
						// GetAttribute returns as an empty string, marks the masks as assigned.
						if (str == "1")
						{
							trusteeinfo.AuditMaskAssigned = false;
						}
						else
						{
							trusteeinfo.AuditMaskAssigned = true;

							// Both masks are cleared first, so any class not set below ends up
							// off.
							trusteeinfo.SuccessAuditMask = 0;
							trusteeinfo.FailureAuditMask = 0;

							for (int i = 0; i < m_auditList.Length; i++)
							{
								str = xmlAudit.GetAttribute(m_auditList[i].Name);
								// A missing attribute comes back as an empty string, which matches
								// none of the cases, so its class stays off.
								if (str != null)
								{
									if (str == "0") continue;
									// For example, entry="3" sets bit 0x400 in both masks, and
									// entry="2" sets it only in the failure mask.
									if (str == "1") trusteeinfo.SuccessAuditMask |= m_auditList[i].Type;
									if (str == "2") trusteeinfo.FailureAuditMask |= m_auditList[i].Type;
									if (str == "3")
									{
										trusteeinfo.SuccessAuditMask |= m_auditList[i].Type;
										trusteeinfo.FailureAuditMask |= m_auditList[i].Type;
									}
								}
							}

						}
					}
					bSuccess = false;
					//feature is SM repository independent
					bSuccess = server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL);

					if (bSuccess)
					{
						AuditReason reason = null;
						// All existing reasons for the listed event types are deleted before
						// re-adding, so the XML replaces them as a whole. This runs even when the
						// XML has no reason elements, which leaves no reasons at all.
						foreach (AuditEventType eventType in m_auditEventTypeList)
						{
							foreach (var audit in
								Auditing.GetAuditReasons(trusteeinfo.Sid, eventType, session))
							{
								audit.Delete();
								audit.Save();
							}
						}

						// if there is some item..
						if (node.SelectNodes("child::ns:requirereason/ns:reason", nsMgr).Count > 0)
						{
							foreach (XmlElement xmlRequireReason in node.SelectNodes("child::ns:requirereason/ns:reason", nsMgr))
							{
								// Cleared for each element so that an unknown type cannot save the
								// reason built for the previous element.
								reason = null;
								str = xmlRequireReason.GetAttribute("type");
								string txt = xmlRequireReason.GetAttribute("text");

								// build the reason object..
								if (!String.IsNullOrEmpty(txt))
								{
									switch (str)
									{
										case "export":
											reason = new AuditReason(trusteeinfo.Sid, LfConstants.LF_AUDITEVENT_EXPORT, session);
											break;
										case "briefcase":
											reason = new AuditReason(trusteeinfo.Sid, LfConstants.LF_AUDITEVENT_EXPORT_FROM_BRIEFCASE, session);
											break;
										case "print":
											reason = new AuditReason(trusteeinfo.Sid, LfConstants.LF_AUDITEVENT_PRINT, session);
											break;
										case "deleteedoc":
											reason = new AuditReason(trusteeinfo.Sid, LfConstants.LF_AUDITEVENT_DELETE_EDOC, session);
											break;
										case "deleteentry":
											reason = new AuditReason(trusteeinfo.Sid, LfConstants.LF_AUDITEVENT_DELETE_ENTRY, session);
											break;
										case "deletepages":
											reason = new AuditReason(trusteeinfo.Sid, LfConstants.LF_AUDITEVENT_DELETE_PAGES, session);
											break;
										case "deletevolume":
											reason = new AuditReason(trusteeinfo.Sid, LfConstants.LF_AUDITEVENT_DELETE_VOLUME, session);
											break;
										case "deleteversion":
											reason = new AuditReason(trusteeinfo.Sid, LfConstants.LF_AUDITEVENT_DELETE_VERSION, session);
											break;
									}

									// A type name outside the switch leaves reason null, and the
									// element is dropped.
									if (reason != null)
									{
										reason.ReasonText = txt;
										reason.Save();
									}
								}
							}
						}
					}
				}
				// Runs whenever either audit-trail feature exists, even without the privilege.
				// Mask changes made above persist only through this call.
				trusteeinfo.Save();
			}
		} // end ParseXml

	} // end WebAdminTrusteeAudit
} // end namespace RepAccessWrapper
