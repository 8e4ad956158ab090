using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WebAdmin.Util
{
    static class Extension
    {
        /// <summary>
        /// Milliseconds since the Unix epoch, as JavaScript Date expects. The subtraction ignores
        /// Kind, so a local DateTime is treated as if it were UTC.
        /// </summary>
        public static long ToJSDate(this DateTime dt)
        {
            return (long) (dt - JSEpoch).TotalMilliseconds;
        }

        private static DateTime JSEpoch = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    }
}

namespace WebAdmin.Util.Threading
{
    /// <summary>
    /// Runs func on a thread-pool thread as soon as it is constructed. Reading Result blocks until
    /// func has finished.
    /// </summary>
    class Future<R>
    {
        public Future(Func<R> func)
        {
            IsComplete = false;

            ThreadPool.QueueUserWorkItem((unused) =>
            {
                try
                {
                    _result = func();
                }
                catch (Exception e)
                {
                    _exception = e;
                }
                finally
                {
                    // Completion is signalled in finally, so a waiter is released even when func
                    // throws.
                    IsComplete = true;
                    _completeEvent.Set();
                }
            });
        }

        public bool IsComplete
        {
            get { lock (_completeFlagLock) { return _complete; } }
            private set { lock (_completeFlagLock) { _complete = value; } }
        }

        /// <summary>
        /// Rethrows any exception from func on the reading thread; the throw resets that
        /// exception's stack trace.
        /// </summary>
        public R Result
        {
            get
            {
                _completeEvent.WaitOne();

                if (_exception != null)
                {
                    throw _exception;
                }

                return _result;
            }
        }

        private object _completeFlagLock = new object();
        private bool _complete = false;
        private EventWaitHandle _completeEvent = new ManualResetEvent(false);   // unsignaled event
        private Exception _exception = null;
        private R _result;
    }

    public class Parallel
    {
        /// <summary>
        /// Uses an iterator, so no work starts until enumeration begins. At that point ToList
        /// starts every Future at once, and results come back in argument order.
        /// </summary>
        public static IEnumerable<R> Invoke<R, A>(IEnumerable<A> args, Func<A, R> func)
        {
            // This code defines an enumerable that can invoke an arbitrary function
            // in parallel for different argument values.
            //
            // The code works by lazily invoking all the functions and producing an
            // iterator of Futures that refer to all the async results. Then when you
            // enumerate the enumerable, those Future instances are forced to complete
            // and yield their result, which blocks the enumerating thread

            var futures = args.Select((arg) => new Future<R>(() => func(arg)));

            foreach (var f in futures.ToList())
            {
                yield return f.Result;
            }
        }
    }
}
