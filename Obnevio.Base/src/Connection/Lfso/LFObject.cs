namespace Obnevio.Connection.Lfso
{
    using System;

    /// <summary>
    /// An object that wraps an object of the repository client library (LFSO).
    /// </summary>
    public interface IBackingObject
    {
        /// <summary>
        /// The wrapped LFSO object.
        /// </summary>
        object BackingObject { get; }
    }

    /// <summary>
    /// The base of the wrappers of LFSO objects: the wrapped object and the repository it
    /// belongs to.
    /// </summary>
    public abstract class LFObject : IBackingObject, IDisposable
    {
        protected LFObject(object backingObject)
        {
            this.BackingObject = backingObject;
        }

        public object BackingObject { get; protected set; }

        public abstract LFRepository Repository { get; }

        public virtual void Dispose()
        {
            IDisposable disposable = this.BackingObject as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// A message the server gave while a connection was opened, which did not stop it: a warning
    /// (IsError) or a notice.
    /// </summary>
    public class LFConnectionError
    {
        public LFConnectionError(string message, bool isError)
        {
            this.Message = message;
            this.IsError = isError;
        }

        public string Message { get; private set; }

        public bool IsError { get; private set; }
    }
}
