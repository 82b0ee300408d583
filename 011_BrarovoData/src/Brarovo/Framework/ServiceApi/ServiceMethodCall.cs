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
  } 
}
