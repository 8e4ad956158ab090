/*
 * Turns an HTTP POST into a call on a public method of the derived handler. The last URL segment
 * names the method, the JSON body supplies its arguments by parameter name, and the return value
 * comes back as {"d": value}. ProcessRequest runs its steps in order: an optional referrer check,
 * body parsing, an optional request verification token check, argument conversion, then
 * invocation. Any exception in the last four steps yields a 500 reply with Message, StackTrace and
 * ExceptionType instead. Method lookups are cached per type in a static dictionary and bound
 * delegates per instance, each behind a reader-writer lock, and replies over 2000 characters are
 * compressed when the client accepts deflate or gzip.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;
using System.Threading;
using System.Reflection;
using System.Web;
using System.Linq;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Base code for an http handler
    /// </summary>
    public abstract class BaseWAIHttpHandler : IHttpHandler
    {
        #region Members
        /// <summary>
        /// The context of the current request, stored at the start of ProcessRequest. Because the
        /// instance is reusable, each request overwrites it.
        /// </summary>
        private HttpContext m_context;
        /// <summary>
        /// Per-instance cache of delegates bound to this handler, keyed by method name. It may hold
        /// null for signatures that MakeDelegate cannot map.
        /// </summary>
        private Dictionary<string, Delegate> m_delegates = new Dictionary<string, Delegate>();
        private ReaderWriterLockSlim m_delLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Null until MachineDomainName first runs; after that it holds the domain name or an empty
        /// string.
        /// </summary>
        private static string s_machineDomainName = null;
        /// <summary>
        /// Methods exempt from the request verification token check, matched by exact,
        /// case-sensitive name.
        /// </summary>
        private static string[] s_CheckRequest_MethodNameWhiteList = new string[] { "SetLanguage", "RecordOffset", "HasDbConnection",
            "Login", "AutoLogin", "WindowsLogin", "AuthCodeLogin", "GetManifestByIdVersion", "GetManifestByIdVersionWithAllSigs", "SignDocManifestByIdVersion",
            "SignDocManifestByIdVersionWithAllSigs", "SignDocManifestByIdVersionEx","SignDocManifestByIdVersionWithAllSigsEx", "GetSignaturesById", "SignBriefcase",
            "GetImportAutoSigningSettings", "SetImportAutoSigningSettings","EnableImportAutoSigning", "GetSignatureThumbprintSet", "GetSigningDialogSettingsKeys", "SetSigningDialogSettingsKeys",
            "GetManifestByIdWithSigList", "GetManifestByIdVersionWithSigList", "SignDocManifestById", "ShareConnectionByKey", "CheckSharedConnectionValid", "GetEnforceNSASuiteBSettings"};

        /// <summary>
        /// Shared by all handler types. Keys are the type's short name plus "+" plus the method
        /// name, so same-named methods on handler types with different names get separate entries.
        /// </summary>
        private static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static ReaderWriterLockSlim s_methodLock = new ReaderWriterLockSlim();
        #endregion

        #region Properties
        /// <summary>
        /// Machine Domain Name. Empty if the machine is not in a domain
        /// </summary>
        private static string MachineDomainName
        {
            get
            {
                if (s_machineDomainName == null)
                {
                    try
                    {
                        // Looked up once. Any failure, including a machine outside a domain,
                        // caches an empty string, which turns the referrer check off.
                        System.DirectoryServices.ActiveDirectory.Domain domain = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain();
                        s_machineDomainName = domain.Name.Trim();
                    }
                    catch(Exception)
                    {
                        s_machineDomainName = ""; //Not in a domain
                    }
                }
                return s_machineDomainName;
            }
        }

        /// <summary>
        /// Should always return the context that this http handler is attached too
        /// </summary>
        public HttpContext context
        {
            get
            {
                // Falls back to the ambient context when called before ProcessRequest has stored
                // one.
                if(m_context != null)
                    return m_context;
                else
                    return HttpContext.Current;
            }
        }
        #endregion

        /// <summary>
        /// Standardize the handling of exceptions given to us by our c++ library,
        /// to Exception structures that can be sent back to our javascript layer.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            bool f_Exception = false;
            m_context = context;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Raises the serializer's length limit, which applies both to reading the request body
            // below and to writing the reply.
            serializer.MaxJsonLength = 52428800;

            HttpRequest request = null;
            if (WebAccess.Common.Configuration.ValidateReferrer)
            {
                // Runs outside the try blocks, so a failed referrer check throws out of
                // ProcessRequest instead of producing the JSON error reply.
                CheckReferrerHeader(context.Request);
            }

            //Get JSON string
            string methodName = string.Empty;
            string requestString = string.Empty;
            Dictionary<string, object> objDict = null;
            object returnValue = null;
            Dictionary<string, object> returnValueDict = new Dictionary<string, object>();
            bool responseReady = false;
            try
            {
                methodName = GetMethodNameFromURL(context.Request.RawUrl);
                requestString = GetRequestPostString(context);

                objDict = serializer.Deserialize<Dictionary<string, object>>(requestString);

                //request verification token
                if (WebAccess.Common.Configuration.CheckRequestVerificationToken && !s_CheckRequest_MethodNameWhiteList.Contains(methodName)
                    && HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    // Reached only when the check is enabled in configuration, the method is not
                    // on the whitelist and a session exists. A missing token, or one that differs
                    // from the session's token, throws, and the catch below turns that into a 500
                    // reply.
                    Obnevio.WebAccess.Common.Util.WebAccessSession sessionObject = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                    if (!objDict.ContainsKey("__RequestVerificationToken") ||
                        !System.String.Equals(objDict["__RequestVerificationToken"].ToString(), sessionObject.RequestVerificationToken))
                    {
                        // Logging here is best effort. A failure, such as a request with no
                        // referrer, is swallowed so the rejection still goes out.
                        try
                        {
                            request = context.Request;
                            WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.ALWAYS, "Request Verification Token error detected Host:[{0}( {1} )] Referrer:{2}",
                                request.ServerVariables["REMOTE_HOST"] ?? "", request.ServerVariables["REMOTE_ADDR"] ?? "", request.UrlReferrer.AbsoluteUri);
                        }
                        catch (Exception)
                        {
                        }
                        throw new Exception("Operation not allowed.  Please log out and log in again. [1779]");
                    }
                }
                // The token is removed so that only the method's own arguments remain in the
                // dictionary.
                if (objDict.ContainsKey("__RequestVerificationToken"))
                    objDict.Remove("__RequestVerificationToken");
            }
            catch (Exception ex)
            {
                // A parse or token failure reports the original message and exception type with
                // the standardized stack trace. It also sets responseReady, so the method is not
                // invoked.
                f_Exception = true;

                Exception e = WebAccess.Common.Util.ErrorHandler.Standardize(ex);
                returnValueDict["Message"] = ex.Message;
                returnValueDict["StackTrace"] = e.StackTrace;

                Type exceptionType = ex.GetType();
                returnValueDict["ExceptionType"] = exceptionType.ToString();

                context.Response.StatusCode = 500;
                try
                {
                    context.Response.TrySkipIisCustomErrors = true;
                }
                catch (Exception)
                {
                }

                responseReady = true;
            }

            try
            {
                if (!responseReady)
                {
                    // Argument building is inside this try as well, so a parameter missing from
                    // the body also ends as a 500 reply.
                    List<Object> listArgs = BuildFuncArgList(methodName, objDict);
                    returnValue = InvokeFunction(methodName, listArgs.ToArray());
                }

            }
            catch (Exception outerException)
            {
                f_Exception = true;

                // Both invocation paths wrap the method's own exception in a
                // TargetInvocationException, so the inner exception is the one reported. Errors
                // raised before invocation have no inner exception and are used as they are.
                Exception innerException = outerException.InnerException ?? outerException;

                Exception e = WebAccess.Common.Util.ErrorHandler.Standardize(innerException);
                Exception outerE = outerException.InnerException ?? WebAccess.Common.Util.ErrorHandler.Standardize(outerException);
                returnValueDict["Message"] = e.Message;

                returnValueDict["StackTrace"] = e.StackTrace;
                // This extra message key is filled from the oriMessage entry in the Data of the
                // inner exception, or of the standardized outer exception when there is no inner
                // one.
                returnValueDict["DocuSignErrorMsg"] = outerE.Data["oriMessage"];

                // Exceptions of the helper exception type tested here keep their own type name;
                // all others report the type of the standardized exception.
                if (innerException is DocusignIntegration.Helper.DocuSignException)
                {
                    returnValueDict["ExceptionType"] = innerException.GetType().ToString();
                }
                else
                {
                    returnValueDict["ExceptionType"] = e.GetType().ToString();
                }

                context.Response.StatusCode = 500;
                try
                {
                    context.Response.TrySkipIisCustomErrors = true;
                }
                catch (Exception)
                {
                }
            }

            // The d key is written only on success, so a reply carries either d or the error
            // fields.
            if (!f_Exception)
                returnValueDict["d"] = returnValue;


            string r_str_w_o_c = serializer.Serialize(returnValueDict);
            // Only replies over 2000 characters are compressed. Deflate is chosen over gzip when
            // both are listed, and an Accept-Encoding of exactly * also gets deflate. The filter
            // wraps the original output stream and takes effect for the Write below.
            if (r_str_w_o_c.Length > 2000)
            {
                string encodingsAccepted = context.Request.Headers["Accept-Encoding"];
                System.IO.Stream responseFilter = context.Response.Filter;
                if (encodingsAccepted != null)
                {
                    if (encodingsAccepted.Contains("deflate") || encodingsAccepted == "*")
                    {
                        context.Response.Filter = new System.IO.Compression.DeflateStream(responseFilter, System.IO.Compression.CompressionMode.Compress);
                        context.Response.AppendHeader("Content-Encoding", "deflate");
                    }
                    else if (encodingsAccepted.Contains("gzip"))
                    {
                        context.Response.Filter = new System.IO.Compression.GZipStream(responseFilter, System.IO.Compression.CompressionMode.Compress);
                        context.Response.AppendHeader("Content-Encoding", "gzip");
                    }
                }

            }
            context.Response.Write(r_str_w_o_c);
        }

        private static void CheckReferrerHeader(HttpRequest request)
        {
            // The check is skipped when there is no request or no referrer, or when
            // MachineDomainName is empty; a referrer on the same host as the request also passes.
            if(request == null || request.UrlReferrer == null || String.IsNullOrEmpty(MachineDomainName))
                return;

            //use this check such that IIS requests from itself don't get caught up in the check
            if (String.Equals(request.Url.Host, request.UrlReferrer.Host, StringComparison.InvariantCultureIgnoreCase))
                return;


            //If the machine isn't in a domain skip this check
            //For machines that are in a domain, the referrer must be in the domain.

            bool referee_is_in_same_domain = true;
            string[] split = request.UrlReferrer.Host.Split(new char[] { '.' });
            // Only dotted referrer hosts are tested, so a single-label host passes. A dotted host
            // must equal the domain or end with "." plus the domain: for domain b.c, a.b.c passes
            // while b.c.d does not.
            if (split.Length >= 2)
            {
                string refereeDomain = request.UrlReferrer.Host.Trim();
                if (!String.Equals(refereeDomain, MachineDomainName, StringComparison.InvariantCultureIgnoreCase)
                    && !refereeDomain.EndsWith("." + MachineDomainName, StringComparison.InvariantCultureIgnoreCase))
                    referee_is_in_same_domain = false;
            }

            if (!referee_is_in_same_domain)
                throw new System.InvalidOperationException(WebAccess.Resources.StringTable.GetString("REFERRER_CHECK_FAILED"));

        }

        private object InvokeFunction(string functionName, object[] listArgs)
        {
            // A bound delegate is tried first. When MakeDelegate returned null, the method is
            // invoked through reflection instead.
            Delegate funcDelegate = GetDelegate(functionName);

            if (funcDelegate != null)
            {
                return funcDelegate.DynamicInvoke(listArgs);
            }
            else
            {
                MethodInfo methodInfo = GetMethod(functionName);
                return methodInfo.Invoke(this, listArgs);
            }

        }

        private static Delegate MakeDelegate(MethodInfo method, object target)
        {
            ParameterInfo[] pInfo = method.GetParameters();
            ParameterInfo returnPInfo = method.ReturnParameter;
            bool funcReturnsVoid = returnPInfo.ParameterType == typeof(void);

            // Picks the Action or Func shape that matches the parameter count. For Func the return
            // type is the last type argument, so string F(int, bool) binds as Func<int, bool,
            // string>.
            if (funcReturnsVoid && pInfo.Length == 0)
                return Delegate.CreateDelegate(typeof(Action), target, method);


            Type funcTypeUnBound;

            if (pInfo.Length == 0)
            {
                funcTypeUnBound = typeof(Func<>);
            }
            else if (pInfo.Length == 1)
            {
                if (funcReturnsVoid)
                    funcTypeUnBound = typeof(Action<>);
                else
                    funcTypeUnBound = typeof(Func<,>);
            }
            else if (pInfo.Length == 2)
            {
                if (funcReturnsVoid)
                    funcTypeUnBound = typeof(Action<,>);
                else
                    funcTypeUnBound = typeof(Func<,,>);
            }
            else if (pInfo.Length == 3)
            {
                if (funcReturnsVoid)
                    funcTypeUnBound = typeof(Action<,,>);
                else
                    funcTypeUnBound = typeof(Func<,,,>);
            }
            else if (pInfo.Length == 4)
            {
                if (funcReturnsVoid)
                    funcTypeUnBound = typeof(Action<,,,>);
                else
                    funcTypeUnBound = typeof(Func<,,,,>);
            }
            else if (pInfo.Length == 5)
            {
                if (funcReturnsVoid)
                    funcTypeUnBound = typeof(Action<,,,,>);
                else
                    funcTypeUnBound = typeof(Func<,,,,,>);
            }
            else if (pInfo.Length == 6 && !funcReturnsVoid)
            {
                funcTypeUnBound = typeof(Func<,,,,,,>);
            }
            else if (pInfo.Length == 7)
            {
                if (funcReturnsVoid)
                    funcTypeUnBound = typeof(Action<,,,,,,>);
                else
                    funcTypeUnBound = typeof(Func<,,,,,,,>);
            }
            else if (pInfo.Length == 8 && !funcReturnsVoid)
            {
                funcTypeUnBound = typeof(Func<,,,,,,,,>);
            }
            else if (pInfo.Length == 9 && !funcReturnsVoid)
            {
                funcTypeUnBound = typeof(Func<,,,,,,,,,>);
            }
            else if (pInfo.Length == 10 && !funcReturnsVoid)
            {
                funcTypeUnBound = typeof(Func<,,,,,,,,,,>);
            }
            else if (pInfo.Length == 11 && !funcReturnsVoid)
            {
                funcTypeUnBound = typeof(Func<,,,,,,,,,,,>);
            }
            else if (pInfo.Length == 14 && !funcReturnsVoid)
            {
                funcTypeUnBound = typeof(Func<,,,,,,,,,,,,,,>);
            }
            else
            {
                // Supported shapes are void methods with 0 to 5 or 7 parameters and
                // value-returning methods with 0 to 11 or 14. Any other combination is logged and
                // gets null, which sends the call down the reflection path.
                WebAccess.Common.Logger.LogMessage(WebAccess.Common.Logger.LogLevel.ALWAYS, "MakeDelegate need {0} for {1} args", funcReturnsVoid ? "action" : "func", pInfo.Length);
                return null;
            }




            // Parameter types in declaration order, followed by the return type when the method
            // returns a value.
            List<Type> types = pInfo.Select(par => par.ParameterType).ToList();
            if(!funcReturnsVoid)
                types.Add(returnPInfo.ParameterType);

            Type funcTypeBound = funcTypeUnBound.MakeGenericType(types.ToArray());

            return Delegate.CreateDelegate(funcTypeBound, target, method);
        }

        private MethodInfo GetMethod(string functionName)
        {
            // The type name is part of the key because s_methods is static and shared by every
            // derived handler.
            string key = this.GetType().Name + "+" + functionName;
            MethodInfo method;

            using (Web.Util.Lock.GetReaderLock(s_methodLock))
            {
                if (s_methods.TryGetValue(key, out method))
                    return method;
            }

            // Looked up outside the lock, so two threads that miss at the same time both store the
            // same MethodInfo. GetMethod(string) finds only public methods.
            method = this.GetType().GetMethod(functionName);

            using (Web.Util.Lock.GetWriterLock(s_methodLock))
            {
                s_methods[key] = method; 
            }

            return method;
        }

        private Delegate GetDelegate(string functionName)
        {
            Delegate del;
            string key = functionName;

            using (Web.Util.Lock.GetReaderLock(m_delLock))
            {
                if (m_delegates.TryGetValue(key, out del))
                    return del;
            }

            MethodInfo method = GetMethod(functionName);
            // A null delegate is cached too, so later calls for an unmappable signature skip
            // MakeDelegate.
            del = MakeDelegate(method, this);

            using (Web.Util.Lock.GetWriterLock(m_delLock))
            {
                m_delegates[key] = del;
            }
            return del;
        }

        //make a list with function's parameters
        private List<Object> BuildFuncArgList(string functionName, Dictionary<string, object> objDict)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Looked up directly, not through the s_methods cache.
            MethodInfo methodInfo = this.GetType().GetMethod(functionName);
            List<Object> listArgs = new List<Object>();
            ParameterInfo[] parameters = methodInfo.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                // Each parameter is read from the body by its exact name, and a missing key throws
                // KeyNotFoundException.
                object o = objDict[parameters[i].Name];
                // The loosely typed value, such as a nested dictionary, is serialized back to JSON
                // and then deserialized as the parameter's declared type. A JSON null stays null
                // without conversion.
                string parameterString = serializer.Serialize(o);

                MethodInfo deserialize = typeof(System.Web.Script.Serialization.JavaScriptSerializer).GetMethod("Deserialize", new Type[] { typeof(string) });

                MethodInfo generic = deserialize.MakeGenericMethod(parameters[i].ParameterType);
                object arg = o == null ? null : generic.Invoke(serializer, new object[] { parameterString });
                //all args in this list are in order
                listArgs.Add(arg);
            }
            return listArgs;
        }

        private static string GetRequestPostString(HttpContext context)
        {
            HttpRequest request = context.Request;
            // Reads exactly ContentLength bytes and decodes them as UTF-8.
            Byte[] requestBuffer = new System.IO.BinaryReader(request.InputStream).ReadBytes(request.ContentLength);
            string commonString = System.Text.Encoding.UTF8.GetString(requestBuffer);

            return commonString;
        }

        private static string GetMethodNameFromURL(string url)
        {
            string methodName = string.Empty;
            // The last non-empty segment of the raw URL is the method name, so
            // /app/Service.ashx/Login gives Login. A URL with no segments gives an empty name.
            string[] addressPieces = url.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (addressPieces.Length >= 1)
                methodName = addressPieces[addressPieces.Length - 1]; //If the aurl was properly tailed by the method name, the last part of the url should be the methodname

            return methodName;
        }

        public bool IsReusable
        {
            get
            {
                // Returning true lets ASP.NET reuse one instance across requests. That is why
                // m_delegates persists between requests and m_context is reset on every request.
                return true;
            }
        }
    }

    /// <summary>
    /// Holds one access right with its allow and deny flags.
    /// </summary>
    public class AccessControlEntryItem
    {
        public LFSO91Lib.Access_Right AccessRight;
        public bool Allow;
        public bool Deny;
        public AccessControlEntryItem(LFSO91Lib.Access_Right accessRight, bool allow, bool deny)
        {

            this.AccessRight = accessRight;
            this.Allow = allow;
            this.Deny = deny;
        }
    }
}
