/*
 * Exposes the single remote createSynchroEntity operation in deferred, callback and Task styles,
 * all sharing one RemoteMethodCaller built in the constructor. The argument is a
 * ByValue<SynchroEntity> wrapper, and every style types its result as SynchroEntity.
 */
using System;
using Brarovo.Framework.AccessNet;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.SoapNet.Caching;
using System.Threading.Tasks;
using Brarovo.Framework.Security;


namespace Brarovo.Data.V3 {
	internal class SynchroEntityService : ISynchroEntityService {
		private readonly RemoteMethodCaller createSynchroEntityCaller;

		internal SynchroEntityService() {
			createSynchroEntityCaller = new RemoteMethodCaller("SynchroEntityService", "createSynchroEntity");
			// The registered type is the ByValue wrapper, matching the parameter type of all three
			// public methods.
			createSynchroEntityCaller.AddArg("synchroEntity", typeof(ByValue<SynchroEntity>));
		}

		public IServiceMethodCall<SynchroEntity> CreateSynchroEntity(ByValue<SynchroEntity> synchroEntity) {
			return createSynchroEntityCaller.CreateCall<SynchroEntity>(new object[] { synchroEntity });
		}

		/// <summary>
		/// CallAsync receives the result handler before the error handler, the reverse of this
		/// method's parameter order.
		/// </summary>
		public void CreateSynchroEntity(ByValue<SynchroEntity> synchroEntity, AsyncErrorHandler errorHandler, Action<SynchroEntity> resultHandler) {
			createSynchroEntityCaller.CallAsync(new object[] { synchroEntity }, resultHandler, errorHandler);
		}

		public Task<SynchroEntity> CreateSynchroEntity(ByValue<SynchroEntity> synchroEntity, object asyncState, TimeSpan? requestTimeout = null) {
			return createSynchroEntityCaller.Call<SynchroEntity>(new object[] { synchroEntity }, asyncState, requestTimeout);
		}
	}
}
