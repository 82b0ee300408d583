using System;
using System.Runtime.ExceptionServices;

namespace Brarovo.Framework.Common
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Rethrows the exception with the stack trace it was first thrown with, for
        /// <c>throw ExceptionHelper.PrepareForRethrow(e);</c> (the caller's throw is never reached).
        /// </summary>
        public static Exception PrepareForRethrow(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException(nameof(exception));
            ExceptionDispatchInfo.Capture(exception).Throw();
            return exception;
        }
    }
}
