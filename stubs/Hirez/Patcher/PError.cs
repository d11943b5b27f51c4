namespace Hirez.Patcher
{
    /// <summary>
    /// An error, warning or info the engine queues for the launcher to show.
    /// </summary>
    public class PError
    {
        public string Message { get; private set; }
        /// <summary>
        /// The launcher cannot go on.
        /// </summary>
        public bool IsFatal { get; private set; }
        public bool IsInfo { get; private set; }

        public PError(string message, bool isFatal, bool isInfo)
        {
            Message = message;
            IsFatal = isFatal;
            IsInfo = isInfo;
        }
    }
}
