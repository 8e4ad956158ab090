namespace Obnevio
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// An error of the product that carries a numeric error id.
    /// </summary>
    [Serializable]
    public class ObnevioException : Exception
    {
        public ObnevioException(int errorId, string message)
            : this(errorId, message, null)
        {
        }

        public ObnevioException(int errorId, string message, Exception innerException)
            : base(message, innerException)
        {
            this.ErrorId = errorId;
        }

        /// <summary>
        /// Reads the "ErrorId" value that GetObjectData writes; the key must be the same in both.
        /// </summary>
        protected ObnevioException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.ErrorId = info.GetInt32("ErrorId");
        }

        public int ErrorId { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is stored first so the message and inner exception travel with
            // ErrorId.
            base.GetObjectData(info, context);
            info.AddValue("ErrorId", this.ErrorId);
        }
    }
}
