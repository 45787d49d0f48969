/*
 * Outcome of the async-run dispatch. Ok means it ran with no error code, Skipped means nothing was
 * done, and Error carries a code and is not skipped.
 */
namespace SolraBex.Common.Services
{
    public class RunAsResult
    {
        private readonly bool isSkipped;
        private readonly int? errorCode;

        /// <summary>
        /// Private, so the three factories are the only way to build one.
        /// </summary>
        private RunAsResult(bool isSkipped = true, int? errorCode = null)
        {
            this.isSkipped = isSkipped;
            this.errorCode = errorCode;
        }

        public bool IsSkipped
        {
            get { return this.isSkipped; }
        }

        public int? ErrorCode
        {
            get { return this.errorCode; }
        }

        public static RunAsResult Ok()
        {
            return new RunAsResult(isSkipped: false);
        }

        public static RunAsResult Skipped()
        {
            return new RunAsResult(isSkipped: true);
        }

        public static RunAsResult Error(int code)
        {
            return new RunAsResult(isSkipped: false, errorCode: code);
        }
    }
}
