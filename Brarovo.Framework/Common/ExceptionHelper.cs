using System;
using System.Runtime.ExceptionServices;

namespace Brarovo.Framework.Common
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Keeps the stack trace the exception was first thrown with, so that a later
        /// <c>throw exception.PrepareForRethrow();</c> shows it before the new one. The exception is
        /// returned, not thrown: a caller may also put it in a task or hand it on.
        /// </summary>
        public static Exception PrepareForRethrow(this Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException(nameof(exception));
            try
            {
                // Throwing through ExceptionDispatchInfo stores the captured trace in the exception.
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
            catch (Exception thrown) when (ReferenceEquals(thrown, exception))
            {
            }

            return exception;
        }
    }
}
