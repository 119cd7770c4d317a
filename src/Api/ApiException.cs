/*
 * Carries the numeric status that ApiClient assigns (-1, -2 or -3) beside the error message.
 */
using System;

namespace Api
{
    public class ApiException : ApplicationException
    {
        public readonly int ApiStatus;

        public ApiException(int status, string message) : base(message)
        {
            this.ApiStatus = status;
        }
    }
}
