using System;
using Brarovo.Framework.Common.XmlSerialization;
using XmlFormat = Brarovo.Framework.Common.XmlSerialization.XmlFormat;

namespace Brarovo.Framework.ServiceApi {
  internal sealed class ServiceMethodCall<T> : IServiceMethodCall<T> { 

    private readonly RemoteMethodCaller caller;
	private readonly object[] args;
	private readonly Guid callId;

    /// <summary>
    /// Each instance gets its own call id, so repeated CallSync calls on one instance reuse the
    /// same id.
    /// </summary>
    public ServiceMethodCall( RemoteMethodCaller caller, object[] args ) {
      this.caller = caller;
	  this.args = args;
	  this.callId = Guid.NewGuid();
    }
    public T CallSync( Brarovo.Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext cache ) { 
      // Blocks until the remote call returns; the null argument is passed through unchanged to the
      // caller.
      return caller.Call<T>( cache, callId, null, args ); 
    } 
  } 
}
