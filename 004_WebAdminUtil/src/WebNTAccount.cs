/*
 * Converts a Windows account name into its string SID through Win32 calls. GetSidByUserName first
 * strips any domain part from the name. It calls LookupAccountName once to learn the buffer sizes
 * and again to fill them, then turns the binary SID into text. Any failure is thrown as a
 * WebAdminException whose message comes from GetSystemMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using WebAdminShared.DataObjects;

namespace WebAdminUtil
{
  /*
  * Structure and API declarations:
  */
  public class WebNTAccount
  {
    const Int32 NO_ERROR = 0;
    /// <summary>
    /// Win32 error codes used to spot the buffer-sizing failure of the first lookup.
    /// </summary>
    const Int32 ERROR_INSUFFICIENT_BUFFER = 122;
    const Int32 ERROR_INVALID_FLAGS = 1004;
    /// <summary>
    /// Values start at 1 and rise by one, matching the native enumeration this out parameter
    /// receives.
    /// </summary>
    private enum SID_NAME_USE
    {
      SidTypeUser = 1,
      SidTypeGroup,
      SidTypeDomain,
      SidTypeAlias,
      SidTypeWellKnownGroup,
      SidTypeDeletedAccount,
      SidTypeInvalid,
      SidTypeUnknown,
      SidTypeComputer
    }
    /// <summary>
    /// SetLastError is set so that Marshal.GetLastWin32Error reports this call's error code.
    /// </summary>
    [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    extern static bool LookupAccountName(
        string lpSystemName,
        string lpAccountName,
        [MarshalAs(UnmanagedType.LPArray)] byte[] Sid,
        ref uint cbSid,
        StringBuilder ReferencedDomainName,
        ref uint cchReferencedDomainName,
        out SID_NAME_USE peUse);

    [DllImport("advapi32", CharSet = CharSet.Auto, SetLastError = true)]
    extern static bool ConvertSidToStringSid(
        [MarshalAs(UnmanagedType.LPArray)]
      byte[] pSID,
        out IntPtr ptrSid);

    [DllImport("kernel32.dll")]
    extern static IntPtr LocalFree(IntPtr hMem);

    [DllImport("kernel32.dll")]
    public static extern int FormatMessage(int dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, System.Text.StringBuilder lpBuffer, int nSize, IntPtr Arguments);

    /// <summary>
    /// Gets the string SID for a given user
    /// </summary>
    /// <param name="accountName">The username</param>
    /// <returns>The string SID</returns>
    [STAThread]
    public static String GetSidByUserName(String accountName)
    {
      int index = 0;
      if ((index = accountName.LastIndexOf('@')) != -1)
      {
        accountName = accountName.Substring(0, index);
      }
      else if ((index = accountName.LastIndexOf('\\')) != -1)
      {
        accountName = accountName.Substring(index + 1);
      }

      byte[] accountSID = null;
      uint cbSid = 0;
      StringBuilder referencedDomainName = new StringBuilder(); ;
      // A new StringBuilder has a capacity of 16, so the first call reports a domain buffer of 16
      // characters.
      uint cchReferencedDomainName = (uint)referencedDomainName.Capacity;
      SID_NAME_USE sidUse;

      Int32 err = 0;
      // With a null SID buffer and cbSid of 0, this call is expected to fail. It writes the sizes
      // it needs into cbSid and cchReferencedDomainName.
      if (!LookupAccountName(null, accountName, accountSID, ref cbSid, referencedDomainName,
          ref cchReferencedDomainName, out sidUse))
      {
        err = Marshal.GetLastWin32Error();
        // Only these two codes lead to a retry with buffers of the reported sizes. Any other code
        // stays in err and ends in an exception.
        if (err == ERROR_INSUFFICIENT_BUFFER || err == ERROR_INVALID_FLAGS)
        {
          accountSID = new byte[cbSid];
          referencedDomainName.EnsureCapacity((int)cchReferencedDomainName);
          // Reset so that a successful second call reaches the conversion branch.
          err = 0;
          if (!LookupAccountName(null, accountName, accountSID, ref cbSid,
          referencedDomainName, ref cchReferencedDomainName, out sidUse))
            err = Marshal.GetLastWin32Error();
        }
      }

      if (err == 0)
      {
        IntPtr ptrSid;
        if (!ConvertSidToStringSid(accountSID, out ptrSid))
        {
          err = Marshal.GetLastWin32Error();
          throw new WebAdminException(GetSystemMessage(err));
        }
        else
        {
          // The string is copied into managed memory before LocalFree releases the buffer that
          // ConvertSidToStringSid allocated.
          String strReturn = Marshal.PtrToStringAuto(ptrSid);
          LocalFree(ptrSid);
          return strReturn;
        }

      }
      else
        throw new WebAdminException(GetSystemMessage(err));
    }

    /// <summary>
    /// Get System Message by Invoking Win32 API
    /// </summary>
    /// <param name="errorCode">the error code</param>
    /// <returns>the system message for this error code</returns>
    public static String GetSystemMessage(int errorCode)
    {
      int size = 512;
      int flags = 0x1000;
      StringBuilder message = new StringBuilder(size);
      // The return value is not checked, so an unknown code leaves the builder empty and an empty
      // string is returned.
      FormatMessage(flags, IntPtr.Zero, errorCode, 0, message, message.Capacity, IntPtr.Zero);
      // strip trailing \r\n
      int length = message.Length;
      // The "\n" is removed before the "\r", so "Access is denied.\r\n" becomes "Access is
      // denied.", and a lone trailing "\n" is also removed.
      if (length > 0 && message[length - 1] == '\n')
      {
        length--;
      }
      if (length > 0 && message[length - 1] == '\r')
      {
        length--;
      }
      message.Length = length;
      return message.ToString();
    }
  }
}
