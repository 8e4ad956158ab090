using System;
using System.Security.Principal;

namespace WebAdmin
{
    /// <summary>
    /// Runs a block as the web application's own account instead of the impersonated caller, for
    /// work on the machine's registry; disposing returns to the caller's identity.
    /// </summary>
    public class WindowsImpersonation : IDisposable
    {
        private WindowsImpersonationContext m_context;

        public WindowsImpersonation()
        {
            m_context = WindowsIdentity.Impersonate(IntPtr.Zero);
        }

        public void Dispose()
        {
            if (m_context != null)
            {
                m_context.Undo();
                m_context = null;
            }
        }
    }
}
