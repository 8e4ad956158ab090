/*
 * Bundles a Windows impersonation context with the native token handle behind it, so one Dispose
 * call ends the impersonation and then closes the handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace LfAuthenticationLib
{
    public class ImpersonationContext : IDisposable
    {
        private WindowsImpersonationContext m_winIC;
        private IntPtr m_tokenPtr;

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        public ImpersonationContext(WindowsImpersonationContext winIC,
            IntPtr tokenPtr)
        {
            m_winIC = winIC;
            m_tokenPtr = tokenPtr;
        }
        public void Dispose()
        {
            m_winIC.Dispose();
            // A zero handle is skipped, so callers without a token can pass IntPtr.Zero.
            if (m_tokenPtr != System.IntPtr.Zero)
            {
                CloseHandle(m_tokenPtr);
            }
        }
    }
}
