namespace NurApiDotNet
{
    using System;

    /// <summary>
    /// Exception that keeps the numeric error code in the public error field.
    /// </summary>
    public class NurApiException : ApplicationException
    {
        public int error;

        /// <summary>
        /// With only a message there is no code to store, so error is set to NUR_ERROR_GENERAL.
        /// </summary>
        public NurApiException(string message) : base(message)
        {
            this.error = NurApiErrors.NUR_ERROR_GENERAL;
        }

        /// <summary>
        /// The message takes the form "NUR API error &lt;code&gt;: &lt;driver text&gt;", with the
        /// code printed in decimal.
        /// </summary>
        public NurApiException(int error) : base("NUR API error " + error + ": " + NurApiDll.NurApiGetErrorMessage(error))
        {
            this.error = error;
        }

        /// <summary>
        /// Puts the function name first, then the same code and driver text as the single-code
        /// constructor.
        /// </summary>
        public NurApiException(string function, int error) : base(function + "; NUR API error " + error + ": " + NurApiDll.NurApiGetErrorMessage(error))
        {
            this.error = error;
        }
    }
}
