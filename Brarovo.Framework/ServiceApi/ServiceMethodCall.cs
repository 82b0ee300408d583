using System;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.Framework.ServiceApi {
  internal sealed class ServiceMethodCall<T> : Brarovo.Data.IServiceMethodCall<T> { 

    private readonly Brarovo.Data.RemoteMethodCaller caller;
	private readonly object[] args;
	private readonly Guid callId;

    /// <summary>
    /// Each instance gets its own call id, so repeated CallSync calls on one instance reuse the
    /// same id.
    /// </summary>
    public ServiceMethodCall( Brarovo.Data.RemoteMethodCaller caller, object[] args ) {
      this.caller = caller;
	  this.args = args;
	  this.callId = Guid.NewGuid();
    }
    public T CallSync( Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext cache ) { 
      // Blocks until the remote call returns; the null argument is passed through unchanged to the
      // caller.
      return caller.Call<T>( cache, callId, null, args ); 
    } 
    public T CallSync( Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext cache, TimeSpan timeout ) {
      return caller.Call<T>( cache, callId, timeout, args );
    }
    public T CallSync() {
      // The cast selects the TimeSpan? overload; a bare null would be ambiguous.
      return CallSync( (TimeSpan?)null );
    }
    public T CallSync( TimeSpan? timeout ) {
      return caller.Call<T>( callId, timeout, args );
    }

    public Brarovo.Data.IAsyncCallResult CallAsync( Brarovo.Data.AsyncResultHandler<T> handler,
      Brarovo.Data.AsyncErrorHandler errorHandler,
      Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext context = null ) {
      return CallAsync( handler, errorHandler, null, context );
    }

    public Brarovo.Data.IAsyncCallResult CallAsync( Brarovo.Data.AsyncResultHandler<T> handler,
      Brarovo.Data.AsyncErrorHandler errorHandler, Brarovo.Data.AsyncWarningHandler warningHandler,
      Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext context = null ) {
      // Only the first element of the result array is used, cast to T.
      Brarovo.Data.AsyncResultHandler newResHandler = values => handler?.Invoke( (T)values[0] );
      Brarovo.Data.AsyncErrorHandler newErrHandler = ( error, exception ) => {
        // A warning-flagged BrarovoServiceException goes to the warning handler when there is one;
        // a retry it asks for goes without it, so a second warning reaches errorHandler.
        var serviceException = exception as Brarovo.Data.BrarovoServiceException;
        if( warningHandler != null && error && serviceException != null && serviceException.IsWarning ) {
          if( warningHandler( serviceException ) ) {
            CallAsync( handler, errorHandler, context );
          }
        } else {
          errorHandler?.Invoke( error, exception );
        }
      };
      caller.CallAsync<T>( args, newResHandler, newErrHandler, callId, context );
      // The call keeps its id, so the server can cancel it by that id.
      return new AsyncCallResult( callId );
    }

    private sealed class AsyncCallResult : Brarovo.Data.IAsyncCallResult {
      private readonly Guid callId;

      public AsyncCallResult( Guid callId ) {
        this.callId = callId;
      }

      public void CancelAsync( Brarovo.Data.AsyncErrorHandler errorHandler ) {
        // Cancelling is itself a remote call; only its failures are reported.
        Brarovo.Data.ServiceClientFactory.SystemService.CancelRequestById( callId ).CallAsync( null,
          ( error, exception ) => errorHandler?.Invoke( error, exception ) );
      }
    }
  } 
}
