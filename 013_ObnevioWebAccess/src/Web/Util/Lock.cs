using System;
using System.Threading;

namespace Web.Util
{
    /// <summary>
    /// Takes a reader or writer lock on a <see cref="ReaderWriterLockSlim"/> for the life of a
    /// <c>using</c> block.
    /// </summary>
    public static class Lock
    {
        public static IDisposable GetReaderLock(ReaderWriterLockSlim rwLock)
        {
            rwLock.EnterReadLock();
            return new Releaser(rwLock.ExitReadLock);
        }

        public static IDisposable GetWriterLock(ReaderWriterLockSlim rwLock)
        {
            rwLock.EnterWriteLock();
            return new Releaser(rwLock.ExitWriteLock);
        }

        private sealed class Releaser : IDisposable
        {
            private Action m_release;

            public Releaser(Action release)
            {
                m_release = release;
            }

            public void Dispose()
            {
                // releases once, however often it is disposed
                Action release = Interlocked.Exchange(ref m_release, null);
                if (release != null)
                {
                    release();
                }
            }
        }
    }
}
