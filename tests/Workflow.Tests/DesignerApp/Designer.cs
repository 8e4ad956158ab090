using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.UI;
using Xunit;
using Xunit.Abstractions;

// Mono's Windows Forms posts the completion of every BackgroundWorker to the first thread of the
// process that used Windows Forms, so the designer's tests run first (their window thread is that
// one) and close the designer when they are done.
[assembly: TestCollectionOrderer("Workflow.Tests.DesignerApp.DesignerCollection+DesignerFirst", "Workflow.Tests")]

namespace Workflow.Tests.DesignerApp
{
    /// <summary>
    /// The tests of the designer program share one designer, closed after the last of them.
    /// </summary>
    [CollectionDefinition("Designer")]
    public class DesignerCollection : ICollectionFixture<DesignerCollection.Session>
    {
        public sealed class Session : IDisposable
        {
            public void Dispose()
            {
                Designer.Stop();
            }
        }

        public sealed class DesignerFirst : ITestCollectionOrderer
        {
            public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
            {
                return testCollections.OrderBy(c => c.DisplayName == "Designer" ? 0 : 1).ToList();
            }
        }
    }

    /// <summary>
    /// The designer program as its Main starts it (<see cref="DUIManager.Start"/>), running its
    /// main window on a thread of its own; tests give it work on that thread and fail when the work
    /// takes too long.
    /// </summary>
    internal static class Designer
    {
        private const int TimeoutSeconds = 60;
        private static DUIManager manager;
        private static Thread thread;

        /// <summary>
        /// Runs the work on the designer's window thread (starting the designer first).
        /// </summary>
        public static void Run(Action<DUIManager> work)
        {
            Start();
            Exception error = null;
            IAsyncResult done = manager.Form.BeginInvoke(new MethodInvoker(delegate
            {
                try
                {
                    work(manager);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }));
            if (!done.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(TimeoutSeconds)))
            {
                // what is open tells where it stopped (a message box, a dialog)
                throw new TimeoutException("The designer did not finish the work in time; open: "
                    + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "' " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)))));
            }
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }

        /// <summary>
        /// Lets the window thread handle its messages until the condition holds.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > TimeoutSeconds)
                {
                    throw new TimeoutException("The designer did not get there in time.");
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Handles the next dialog of the type (and title, and what the match asks, when given)
        /// shown on the window thread (as the user would), from a timer that runs inside the
        /// dialog's own message loop.
        /// </summary>
        public static void WhenShown<T>(Action<T> handle, string title = null, Func<T, bool> match = null) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (title == null || f.Text == title) && (match == null || match(f)));
                if (dialog != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    handle(dialog);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// The control of the type (and name, and what the match asks, when given) inside the parent.
        /// </summary>
        public static T Find<T>(Control parent, string name = null, Func<T, bool> match = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T && (name == null || child.Name == name) && (match == null || match((T)child)))
                {
                    return (T)child;
                }
                T found = Find<T>(child, name, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Closes the designer (its documents without asking to save them) and ends its thread, so
        /// that no other window thread stays behind for the tests that follow.
        /// </summary>
        public static void Stop()
        {
            if (manager == null)
            {
                return;
            }
            Run(designer =>
            {
                foreach (IBackendItem document in designer.WorkflowDocuments.ToList())
                {
                    designer.Items.Remove(document);
                }
                designer.Form.Close();
            });
            thread.Join(TimeSpan.FromSeconds(TimeoutSeconds));
            manager = null;
        }

        private static void Start()
        {
            if (manager != null)
            {
                return;
            }
            TestDisplay.Ensure();
            Exception error = null;
            ManualResetEvent started = new ManualResetEvent(false);
            thread = new Thread(delegate ()
            {
                try
                {
                    manager = DUIManager.Start();
                    manager.Form.Show();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                started.Set();
                if (error == null)
                {
                    Application.Run(manager.Form);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            if (!started.WaitOne(TimeSpan.FromSeconds(TimeoutSeconds)) || error != null)
            {
                throw new InvalidOperationException("The designer did not start.", error);
            }
        }
    }
}
