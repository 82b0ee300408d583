/*
 * Exposes the remote "egaisEntities" methods as local calls. The constructor builds one
 * RemoteMethodCaller per remote method, named by service and method, and registers each argument's
 * name and type. These callers are the only state, and every later call reuses them. Each
 * operation comes in three forms over the same caller: CreateCall returns an
 * IServiceMethodCall<T>, CallAsync delivers the outcome to callbacks, and Call returns a Task that
 * carries a state object and an optional timeout. No form checks or changes its arguments; each
 * packs them into an object array in registration order and passes that array on.
 */
namespace Brarovo.Data {
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using global::Brarovo.Data;
	using global::Brarovo.Framework.Data;
	
	internal class EgaisEntitiesService : IEgaisEntitiesService {
		/// <summary>
		/// Each caller field is set once in the constructor and is shared by the three forms of its
		/// operation, so a change to its argument list affects all three.
		/// </summary>
		private readonly RemoteMethodCaller deleteEgaisOrganizationEntitiesCaller;
		
		private readonly RemoteMethodCaller deleteEgaisProductEntitiesCaller;
		
		private readonly RemoteMethodCaller getEgaisEntitiesUpdateCaller;
		
		private readonly RemoteMethodCaller unDeleteEgaisOrganizationEntitiesCaller;
		
		private readonly RemoteMethodCaller unDeleteEgaisProductEntitiesCaller;
		
		private readonly RemoteMethodCaller updateEgaisOrganizationEntityCaller;
		
		private readonly RemoteMethodCaller updateEgaisProductEntityCaller;
		
		private readonly RemoteMethodCaller updateEgaisProductMappingsCaller;
		
		/// <summary>
		/// The values each public method packs must follow the order of the AddArg calls made here.
		/// For example, getEgaisEntitiesUpdate registers revisionFrom and then dateFrom, and every
		/// overload passes them in that order.
		/// </summary>
		internal EgaisEntitiesService() {
			this.deleteEgaisOrganizationEntitiesCaller = new RemoteMethodCaller("egaisEntities", "deleteEgaisOrganizationEntities");
			this.deleteEgaisOrganizationEntitiesCaller.AddArg("ids", typeof(ICollection<System.Guid>));
			this.deleteEgaisProductEntitiesCaller = new RemoteMethodCaller("egaisEntities", "deleteEgaisProductEntities");
			this.deleteEgaisProductEntitiesCaller.AddArg("ids", typeof(ICollection<System.Guid>));
			this.getEgaisEntitiesUpdateCaller = new RemoteMethodCaller("egaisEntities", "getEgaisEntitiesUpdate");
			this.getEgaisEntitiesUpdateCaller.AddArg("revisionFrom", typeof(int));
			// dateFrom is registered as a nullable DateTime, so a call may send a revision number
			// with no date.
			this.getEgaisEntitiesUpdateCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			this.unDeleteEgaisOrganizationEntitiesCaller = new RemoteMethodCaller("egaisEntities", "unDeleteEgaisOrganizationEntities");
			this.unDeleteEgaisOrganizationEntitiesCaller.AddArg("ids", typeof(ICollection<System.Guid>));
			this.unDeleteEgaisProductEntitiesCaller = new RemoteMethodCaller("egaisEntities", "unDeleteEgaisProductEntities");
			this.unDeleteEgaisProductEntitiesCaller.AddArg("ids", typeof(ICollection<System.Guid>));
			this.updateEgaisOrganizationEntityCaller = new RemoteMethodCaller("egaisEntities", "updateEgaisOrganizationEntity");
			// The organization update takes one ByValue-wrapped entity, while the product update
			// below takes a collection of them.
			this.updateEgaisOrganizationEntityCaller.AddArg("newEntity", typeof(ByValue<EgaisOrganizationEntity>));
			this.updateEgaisProductEntityCaller = new RemoteMethodCaller("egaisEntities", "updateEgaisProductEntity");
			this.updateEgaisProductEntityCaller.AddArg("newEntities", typeof(ICollection<ByValue<EgaisProductEntity>>));
			this.updateEgaisProductMappingsCaller = new RemoteMethodCaller("egaisEntities", "updateEgaisProductMappings");
			// Product mappings are sent as a dictionary from string keys to ProductContainerKey
			// values.
			this.updateEgaisProductMappingsCaller.AddArg("values", typeof(Dictionary<string, ProductContainerKey>));
		}
		
		/// <summary>
		/// Delete and undelete operations are typed to return an int. The ids collection goes to
		/// the caller without checks, so an empty or null collection is passed on unchanged.
		/// </summary>
		public IServiceMethodCall<int> DeleteEgaisOrganizationEntities(ICollection<System.Guid> ids) {
			return this.deleteEgaisOrganizationEntitiesCaller.CreateCall<int>(new object[] {
						ids});
		}
		
		public IServiceMethodCall<int> DeleteEgaisProductEntities(ICollection<System.Guid> ids) {
			return this.deleteEgaisProductEntitiesCaller.CreateCall<int>(new object[] {
						ids});
		}
		
		/// <summary>
		/// Returns a call object for the remote update query rather than running it here;
		/// revisionFrom and dateFrom are packed in that order.
		/// </summary>
		public IServiceMethodCall<EgaisEntitiesUpdate> GetEgaisEntitiesUpdate(int revisionFrom, System.Nullable<System.DateTime> dateFrom) {
			return this.getEgaisEntitiesUpdateCaller.CreateCall<EgaisEntitiesUpdate>(new object[] {
						revisionFrom,
						dateFrom});
		}
		
		public IServiceMethodCall<int> UnDeleteEgaisOrganizationEntities(ICollection<System.Guid> ids) {
			return this.unDeleteEgaisOrganizationEntitiesCaller.CreateCall<int>(new object[] {
						ids});
		}
		
		public IServiceMethodCall<int> UnDeleteEgaisProductEntities(ICollection<System.Guid> ids) {
			return this.unDeleteEgaisProductEntitiesCaller.CreateCall<int>(new object[] {
						ids});
		}
		
		/// <summary>
		/// Operations with no typed result use object as the result type in the CreateCall and Task
		/// forms.
		/// </summary>
		public IServiceMethodCall<object> UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity) {
			return this.updateEgaisOrganizationEntityCaller.CreateCall<object>(new object[] {
						newEntity});
		}
		
		public IServiceMethodCall<object> UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities) {
			return this.updateEgaisProductEntityCaller.CreateCall<object>(new object[] {
						newEntities});
		}
		
		public IServiceMethodCall<object> UpdateEgaisProductMappings(Dictionary<string, ProductContainerKey> values) {
			return this.updateEgaisProductMappingsCaller.CreateCall<object>(new object[] {
						values});
		}
		
		/// <summary>
		/// The public signature takes the error handler before the result handler, but CallAsync
		/// receives the result handler first. Keep that swap when adding overloads, or the handlers
		/// will be mixed up.
		/// </summary>
		public void DeleteEgaisOrganizationEntities(ICollection<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<int> resultHandler) {
			this.deleteEgaisOrganizationEntitiesCaller.CallAsync<int>(new object[] {
						ids}, resultHandler, errorHandler);
		}
		
		public void DeleteEgaisProductEntities(ICollection<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<int> resultHandler) {
			this.deleteEgaisProductEntitiesCaller.CallAsync<int>(new object[] {
						ids}, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// The callback receives the EgaisEntitiesUpdate; the two query arguments are packed in the
		/// same order as the other two forms use.
		/// </summary>
		public void GetEgaisEntitiesUpdate(int revisionFrom, System.Nullable<System.DateTime> dateFrom, AsyncErrorHandler errorHandler, System.Action<EgaisEntitiesUpdate> resultHandler) {
			this.getEgaisEntitiesUpdateCaller.CallAsync<EgaisEntitiesUpdate>(new object[] {
						revisionFrom,
						dateFrom}, resultHandler, errorHandler);
		}
		
		public void UnDeleteEgaisOrganizationEntities(ICollection<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<int> resultHandler) {
			this.unDeleteEgaisOrganizationEntitiesCaller.CallAsync<int>(new object[] {
						ids}, resultHandler, errorHandler);
		}
		
		public void UnDeleteEgaisProductEntities(ICollection<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<int> resultHandler) {
			this.unDeleteEgaisProductEntitiesCaller.CallAsync<int>(new object[] {
						ids}, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// Uses the non-generic CallAsync with a plain Action, so the result handler gets no value.
		/// </summary>
		public void UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			this.updateEgaisOrganizationEntityCaller.CallAsync(new object[] {
						newEntity}, resultHandler, errorHandler);
		}
		
		public void UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			this.updateEgaisProductEntityCaller.CallAsync(new object[] {
						newEntities}, resultHandler, errorHandler);
		}
		
		public void UpdateEgaisProductMappings(Dictionary<string, ProductContainerKey> values, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			this.updateEgaisProductMappingsCaller.CallAsync(new object[] {
						values}, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// Task form: asyncState is forwarded as given. requestTimeout defaults to null when
		/// omitted, which leaves the timeout to RemoteMethodCaller.Call.
		/// </summary>
		public Task<int> DeleteEgaisOrganizationEntities(ICollection<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.deleteEgaisOrganizationEntitiesCaller.Call<int>(new object[] {
						ids}, asyncState, requestTimeout);
		}
		
		public Task<int> DeleteEgaisProductEntities(ICollection<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.deleteEgaisProductEntitiesCaller.Call<int>(new object[] {
						ids}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Same query as the other two GetEgaisEntitiesUpdate forms, awaited as a Task.
		/// </summary>
		public Task<EgaisEntitiesUpdate> GetEgaisEntitiesUpdate(int revisionFrom, System.Nullable<System.DateTime> dateFrom, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.getEgaisEntitiesUpdateCaller.Call<EgaisEntitiesUpdate>(new object[] {
						revisionFrom,
						dateFrom}, asyncState, requestTimeout);
		}
		
		public Task<int> UnDeleteEgaisOrganizationEntities(ICollection<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.unDeleteEgaisOrganizationEntitiesCaller.Call<int>(new object[] {
						ids}, asyncState, requestTimeout);
		}
		
		public Task<int> UnDeleteEgaisProductEntities(ICollection<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.unDeleteEgaisProductEntitiesCaller.Call<int>(new object[] {
						ids}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Returns Task&lt;object&gt; because the remote method has no typed result, matching the
		/// object type used by CreateCall above.
		/// </summary>
		public Task<object> UpdateEgaisOrganizationEntity(ByValue<EgaisOrganizationEntity> newEntity, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.updateEgaisOrganizationEntityCaller.Call<object>(new object[] {
						newEntity}, asyncState, requestTimeout);
		}
		
		public Task<object> UpdateEgaisProductEntity(ICollection<ByValue<EgaisProductEntity>> newEntities, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.updateEgaisProductEntityCaller.Call<object>(new object[] {
						newEntities}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// The mappings dictionary is forwarded as given; there is no check here for empty or null
		/// input.
		/// </summary>
		public Task<object> UpdateEgaisProductMappings(Dictionary<string, ProductContainerKey> values, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.updateEgaisProductMappingsCaller.Call<object>(new object[] {
						values}, asyncState, requestTimeout);
		}
	}
}
