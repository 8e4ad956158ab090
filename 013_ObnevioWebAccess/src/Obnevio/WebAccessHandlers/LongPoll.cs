/*
 * Implements long polling as an ASP.NET async handler. BeginProcessRequest reads waitTime and
 * wantPending from the JSON request body and fetches the session's message queue. It either
 * completes at once with pending messages or parks the request until a new message arrives or the
 * timer fires. Both of those wake-up paths funnel through one cleanup action that sets the
 * Result's event and invokes the ASP.NET callback, which leads to EndProcessRequest writing the
 * JSON body. Result carries the HttpContext and the messages between the two halves.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using Web.Util;

namespace Obnevio.WebAccessHandlers
{
    public class LongPoll : IHttpAsyncHandler, IReadOnlySessionState
    {
        /// <summary>
        /// Polls for client messages
        /// </summary>
        /// <param name="waitTime">How long in milliseconds to wait</param>
        /// <param name="wantPending">Whether to return immediately if a message is pending</param>
        [WAWebMethod]
        public void GetMessages(int waitTime, bool wantPending) { }

        /// <summary>
        /// Both values are converted with Convert.ChangeType, so numbers or numeric strings are
        /// accepted; a missing key throws. When wantPending is false, messages already queued do
        /// not end the wait early.
        /// </summary>
        public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object extraData)
        {
            var parameters = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(GetRequestPostString(context));
            var waitTime = (int)Convert.ChangeType(parameters["waitTime"], typeof(int));
            var wantPending = (bool)Convert.ChangeType(parameters["wantPending"], typeof(bool));

            var queue = LongPollMessageQueue.GetLongPollQueue(context);

            var res = new Result { Context = context };

            var messages = queue.GetMessages();
            if (wantPending && messages.Count > 0)
            {
                res.WsResult = messages.ToArray();
                res.Event.Set();
                res.CompletedSynchronously = true;
                cb(res);
                return res;
            }

            SetupCallbacks(queue, waitTime, cb, res);

            // it will be called by the Notification when it's been alerted of the new message
            return res;
        }

        /// <summary>
        /// The timer and the queue listener race to finish the request. Interlocked.CompareExchange
        /// on callbackInvoked lets only the first winner run cleanup, so the callback fires once.
        /// The timer is created with no due time and is armed only after the listener is
        /// registered.
        /// </summary>
        private static void SetupCallbacks(LongPollMessageQueue queue, int waitTime, AsyncCallback cb, Result res)
        {
            Timer timeout = null;
            Action added = null;

            // Interlocked CompareExchange for thread-safe Timer callback
            int callbackInvoked = 0;

            // The lambdas capture the timeout and added variables, which are both assigned before
            // either can fire, so cleanup can dispose the timer and unregister the listener.
            var cleanup = new Action(() =>
            {
                res.Event.Set();    // unblock web service
                cb(res);            // call EndProcessRequest() on the queued
                timeout.Dispose();
                queue.UnregisterListener(added);
            });

            timeout = new Timer((unused) =>
            {
                if (Interlocked.CompareExchange(ref callbackInvoked, 1, 0) == 0)
                {
                    cleanup();
                }
            });

            added = new Action(() =>
            {
                if (Interlocked.CompareExchange(ref callbackInvoked, 1, 0) == 0)
                {
                    res.WsResult = queue.GetMessages().ToArray();  // prep the result
                    cleanup();
                }
                // otherwise the timeout already occurred
            });

            queue.RegisterListener(added);
            // A one-shot timer fires after waitTime milliseconds. On a timeout WsResult stays
            // null, and the response becomes {"d":null}.
            timeout.Change(waitTime, Timeout.Infinite);
        }

        /// <summary>
        /// Runs after cleanup or the synchronous path calls back. It writes the JSON, then flushes
        /// and ends the response.
        /// </summary>
        public void EndProcessRequest(IAsyncResult result)
        {
            var res = (Result)result;
            var context = res.Context;
            WriteJsonResponse(res);

            context.Response.Flush();
            context.Response.End();
        }

        private void WriteJsonResponse(Result result)
        {
            // The messages are wrapped under a single "d" key, for example {"d":[...]}.
            var jsonWrapper = new Dictionary<string, object> { { "d", result.WsResult } };
            result.Context.Response.Write(new JavaScriptSerializer().Serialize(jsonWrapper));
        }

        /// <summary>
        /// Per-request state for the async cycle. IsCompleted checks the event without waiting, and
        /// AsyncWaitHandle exposes that same event.
        /// </summary>
        private class Result : IAsyncResult
        {
            public ManualResetEvent Event = new ManualResetEvent(false);
            public HttpContext Context { get; set; }
            public LongPollMessage[] WsResult { get; set; }

            #region IAsyncResult

            public object AsyncState { get { return null; } }
            public WaitHandle AsyncWaitHandle { get { return Event; } }
            public bool CompletedSynchronously { get; set; }
            public bool IsCompleted { get { return Event.WaitOne(0); } }

            #endregion
        }

        #region IHttpHandler Members

        /// <summary>
        /// The handler itself holds no per-request data, because all of it lives in Result, so one
        /// instance can be reused.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        /// <summary>
        /// Only the async path is used; a synchronous request is rejected.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Reads exactly ContentLength bytes of the body and decodes them as UTF-8.
        /// </summary>
        private static string GetRequestPostString(HttpContext context)
        {
            HttpRequest request = context.Request;

            // Create an array to store the contents of the stream in.
            byte[] bytes = new System.IO.BinaryReader(request.InputStream).ReadBytes(request.ContentLength);

            // Return the RequestString.
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
    }
}
