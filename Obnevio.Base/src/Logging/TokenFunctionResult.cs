namespace Obnevio.Logging
{
    using System.Collections.Generic;

    /// <summary>
    /// The value a token function chain gave, with the errors met on the way.
    /// </summary>
    public class TokenFunctionResult
    {
        private readonly List<string> errors = new List<string>();

        public TokenFunctionResult(object result)
        {
            this.Result = result;
        }

        public object Result { get; set; }

        public List<string> Errors
        {
            get { return this.errors; }
        }
    }
}
