/*
 * Error callback taken by the asynchronous service methods, carrying a flag and an exception.
 */
using System;

namespace Brarovo.Data {
    
    public delegate void AsyncErrorHandler(bool error, Exception exception);
}
