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

        /// <summary>
        /// The exception itself or the first exception it wraps (inner exceptions, and each of an
        /// aggregate's) that is a <typeparamref name="T"/>; null when none is.
        /// </summary>
        public static T GetException<T>(this Exception exception)
            where T : Exception
        {
            switch (exception)
            {
                case null:
                    return null;
                case T found:
                    return found;
                case AggregateException aggregate:
                    foreach (var inner in aggregate.InnerExceptions)
                    {
                        var result = inner.GetException<T>();
                        if (result != null)
                            return result;
                    }
                    return null;
                default:
                    return exception.InnerException.GetException<T>();
            }
        }
    }
}
