namespace Obnevio
{
    /// <summary>
    /// Event data carrying one value.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// Event data whose value is set later (or stays the default).
        /// </summary>
        public EventArgs()
        {
        }

        public EventArgs(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }
    }

    /// <summary>
    /// Event data for a value that changed: the old value and the new one (Value).
    /// </summary>
    public class ChangedEventArgs<T> : EventArgs<T>
    {
        public ChangedEventArgs(T oldValue, T newValue)
            : base(newValue)
        {
            this.OldValue = oldValue;
        }

        public T OldValue { get; private set; }

        public T NewValue
        {
            get { return this.Value; }
        }
    }

    /// <summary>
    /// Event data through which a handler is asked for a value: the raiser passes the current
    /// value in Value and reads back what the handler left there; a handler that sets Value has
    /// answered the request.
    /// </summary>
    public class RequestEventArgs<T> : EventArgs<T>
    {
        public RequestEventArgs()
        {
        }

        public RequestEventArgs(T value)
            : base(value)
        {
        }

        /// <summary>
        /// Gets or sets the value asked for; setting it marks the request <see cref="Handled"/>.
        /// </summary>
        public new T Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
                this.Handled = true;
            }
        }

        /// <summary>
        /// Gets or sets whether a handler answered the request.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// A request that also hands the handler some data to work from.
    /// </summary>
    public class RequestEventArgs<T, TUserData> : RequestEventArgs<T>
    {
        public RequestEventArgs(T value, TUserData userData)
            : base(value)
        {
            this.UserData = userData;
        }

        public TUserData UserData { get; private set; }
    }

    /// <summary>
    /// Event data telling what happened (Notification) with the data that goes with it.
    /// </summary>
    public class NotificationEventArgs<T> : System.EventArgs
    {
        public NotificationEventArgs(T notification, object data)
        {
            this.Notification = notification;
            this.Data = data;
        }

        public T Notification { get; private set; }

        public object Data { get; private set; }

        /// <summary>
        /// Gets or sets whether a handler dealt with the notification.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// A method with no arguments and no result.
    /// </summary>
    public delegate void VoidDelegate();
}
