using System;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Names the view class that draws an activity proxy; it is constructed with the proxy
    /// followed by the arguments given here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class ActivityUIAttribute : Attribute
    {
        public ActivityUIAttribute(Type representingType, params object[] arguments)
        {
            this.RepresentingType = representingType;
            this.Arguments = arguments;
        }

        public Type RepresentingType { get; private set; }

        public object[] Arguments { get; private set; }
    }

    /// <summary>
    /// Put on a view class (or canvas): names the class that draws the same thing for printing;
    /// it is constructed with the view's own first arguments followed by the arguments given here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class PrintableActivityUIAttribute : Attribute
    {
        public PrintableActivityUIAttribute(Type printableUIType, params object[] arguments)
        {
            this.PrintableUIType = printableUIType;
            this.Arguments = arguments;
        }

        public Type PrintableUIType { get; private set; }

        public object[] Arguments { get; private set; }
    }
}
