using System;
using System.Reflection;
using Microsoft.Deployment.WindowsInstaller;

namespace InstallerActions
{
    /// <summary>
    /// Does the installer's part: sets the session properties, calls one custom action of one part
    /// and prints its result and the session log.
    /// usage: InstallerActions PART ACTION [PROPERTY=value ...]
    ///   PART: ATManagedCA, WACManagedCA or WAManagedCA
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: InstallerActions PART ACTION [PROPERTY=value ...]");
                return 2;
            }

            Type actions = Type.GetType(args[0] + ".CustomActions, " + args[0]);
            MethodInfo action = actions == null ? null : actions.GetMethod(args[1], BindingFlags.Public | BindingFlags.Static);
            if (action == null || !action.IsDefined(typeof(CustomActionAttribute), false))
            {
                Console.Error.WriteLine("no custom action {0} in {1}", args[1], args[0]);
                return 2;
            }

            Session session = new Session();
            for (int i = 2; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                session[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
            }

            ActionResult result;
            try
            {
                result = (ActionResult)action.Invoke(null, new object[] { session });
            }
            catch (TargetInvocationException e)
            {
                // As the installer does: an action that throws has failed, and the exception goes to the log.
                session.Log("Exception thrown by custom action:");
                session.Log(e.InnerException.ToString());
                result = ActionResult.Failure;
            }

            Console.WriteLine("{0}.{1}: {2}", args[0], args[1], result);
            foreach (string line in session.LogLines)
            {
                Console.WriteLine(line);
            }
            return result == ActionResult.Success ? 0 : 1;
        }
    }
}
