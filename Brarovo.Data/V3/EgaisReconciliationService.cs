/*
 * Exposes six read operations over reconciliation data, reconciliation documents, document lists
 * and opened pouring marks. The constructor builds one RemoteMethodCaller per operation with its
 * remote method name and argument list. The callers take between one and three arguments, mixing
 * string identifiers, collections of string identifiers, nullable dates, a nullable Guid and a
 * plain int revision. Each operation has three overloads sharing one caller: a prepared call, a
 * callback call and a Task call. Nothing changes after construction, so the instance holds only
 * the readonly callers.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Framework.Common;

namespace Brarovo.Data.V3
{
	internal class EgaisReconciliationService : IEgaisReconciliationService
	{
		/// <summary>
		/// The batch and single forms of reconciliation data use separate callers: the batch one
		/// takes a collection of identifiers, the single one a string identifier, and both take a
		/// nullable last reconciliation date.
		/// </summary>
		private readonly RemoteMethodCaller getBatchReconciliationDataCaller;
		private readonly RemoteMethodCaller getEgaisReconciliationDocumentCaller;
		private readonly RemoteMethodCaller getEgaisReconciliationDocumentListCaller;
		private readonly RemoteMethodCaller getEgaisReconciliationDocumentWithMovementsCaller;
		private readonly RemoteMethodCaller getOpenedPouringMarksCaller;
		private readonly RemoteMethodCaller getReconciliationDataCaller;

		/// <summary>
		/// The argument order registered for each caller matches the order of the values arrays in
		/// the overloads, for example fsRarId, dateFrom, dateTo for the document list. Parameters
		/// must therefore be reordered in both places together.
		/// </summary>
		internal EgaisReconciliationService()
		{
			getBatchReconciliationDataCaller = new RemoteMethodCaller("EgaisReconciliationService", "getBatchReconciliationData");
			getBatchReconciliationDataCaller.AddArg("fsRarIds", typeof(ICollection<string>));
			getBatchReconciliationDataCaller.AddArg("lastReconciliationDate", typeof(DateTime?));
			getEgaisReconciliationDocumentCaller = new RemoteMethodCaller("EgaisReconciliationService", "getEgaisReconciliationDocument");
			getEgaisReconciliationDocumentCaller.AddArg("id", typeof(Guid?));
			getEgaisReconciliationDocumentListCaller = new RemoteMethodCaller("EgaisReconciliationService", "getEgaisReconciliationDocumentList");
			getEgaisReconciliationDocumentListCaller.AddArg("fsRarId", typeof(string));
			getEgaisReconciliationDocumentListCaller.AddArg("dateFrom", typeof(DateTime?));
			getEgaisReconciliationDocumentListCaller.AddArg("dateTo", typeof(DateTime?));
			getEgaisReconciliationDocumentWithMovementsCaller = new RemoteMethodCaller("EgaisReconciliationService", "getEgaisReconciliationDocumentWithMovements");
			getEgaisReconciliationDocumentWithMovementsCaller.AddArg("id", typeof(Guid?));
			getOpenedPouringMarksCaller = new RemoteMethodCaller("EgaisReconciliationService", "getOpenedPouringMarks");
			getOpenedPouringMarksCaller.AddArg("fsRarIds", typeof(ICollection<string>));
			// knownRevision is registered as a non-nullable int, unlike the nullable ids and
			// dates; in the values array it is boxed to an object.
			getOpenedPouringMarksCaller.AddArg("knownRevision", typeof(int));
			getReconciliationDataCaller = new RemoteMethodCaller("EgaisReconciliationService", "getReconciliationData");
			getReconciliationDataCaller.AddArg("fsRarId", typeof(string));
			getReconciliationDataCaller.AddArg("lastReconciliationDate", typeof(DateTime?));
		}

		/// <summary>
		/// The batch result is a dictionary from string keys to collections of reconciliation
		/// items, while the single form returns one collection. The type argument passed to
		/// CreateCall fixes the declared result type.
		/// </summary>
		public IServiceMethodCall<Dictionary<string, ICollection<EgaisReconciliationItem>>> GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate)
			=> getBatchReconciliationDataCaller.CreateCall<Dictionary<string, ICollection<EgaisReconciliationItem>>>(fsRarIds, lastReconciliationDate);

		public IServiceMethodCall<EgaisReconciliationDocument> GetEgaisReconciliationDocument(Guid? id)
			=> getEgaisReconciliationDocumentCaller.CreateCall<EgaisReconciliationDocument>(id);

		/// <summary>
		/// dateFrom and dateTo are nullable and forwarded as given, so either bound can be null.
		/// This class neither checks them nor gives them defaults.
		/// </summary>
		public IServiceMethodCall<ICollection<EgaisReconciliationDocumentListRecord>> GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo)
			=> getEgaisReconciliationDocumentListCaller.CreateCall<ICollection<EgaisReconciliationDocumentListRecord>>(fsRarId, dateFrom, dateTo);

		/// <summary>
		/// Two lookups take the same nullable Guid id through separate remote methods: one returns
		/// an EgaisReconciliationDocument, the other an EgaisReconciliationDocumentResponse.
		/// </summary>
		public IServiceMethodCall<EgaisReconciliationDocumentResponse> GetEgaisReconciliationDocumentWithMovements(Guid? id)
			=> getEgaisReconciliationDocumentWithMovementsCaller.CreateCall<EgaisReconciliationDocumentResponse>(id);

		public IServiceMethodCall<EgaisOpenedPouringMarksResult> GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision)
			=> getOpenedPouringMarksCaller.CreateCall<EgaisOpenedPouringMarksResult>(fsRarIds, knownRevision);

		public IServiceMethodCall<ICollection<EgaisReconciliationItem>> GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate)
			=> getReconciliationDataCaller.CreateCall<ICollection<EgaisReconciliationItem>>(fsRarId, lastReconciliationDate);

		/// <summary>
		/// Callback overloads wrap the arguments in an object array in registration order and pass
		/// resultHandler before errorHandler, with null as the last argument.
		/// </summary>
		public void GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate, AsyncErrorHandler errorHandler, Action<Dictionary<string, ICollection<EgaisReconciliationItem>>> resultHandler)
			=> getBatchReconciliationDataCaller.CallAsync<Dictionary<string, ICollection<EgaisReconciliationItem>>>(new object[] { fsRarIds, lastReconciliationDate }, resultHandler, errorHandler, null);

		public void GetEgaisReconciliationDocument(Guid? id, AsyncErrorHandler errorHandler, Action<EgaisReconciliationDocument> resultHandler)
			=> getEgaisReconciliationDocumentCaller.CallAsync<EgaisReconciliationDocument>(new object[] { id }, resultHandler, errorHandler, null);

		public void GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EgaisReconciliationDocumentListRecord>> resultHandler)
			=> getEgaisReconciliationDocumentListCaller.CallAsync<ICollection<EgaisReconciliationDocumentListRecord>>(new object[] { fsRarId, dateFrom, dateTo }, resultHandler, errorHandler, null);

		public void GetEgaisReconciliationDocumentWithMovements(Guid? id, AsyncErrorHandler errorHandler, Action<EgaisReconciliationDocumentResponse> resultHandler)
			=> getEgaisReconciliationDocumentWithMovementsCaller.CallAsync<EgaisReconciliationDocumentResponse>(new object[] { id }, resultHandler, errorHandler, null);

		/// <summary>
		/// For example, fsRarIds with two entries and knownRevision 0 become a two-element values
		/// array: the collection first and the boxed int 0 second.
		/// </summary>
		public void GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision, AsyncErrorHandler errorHandler, Action<EgaisOpenedPouringMarksResult> resultHandler)
			=> getOpenedPouringMarksCaller.CallAsync<EgaisOpenedPouringMarksResult>(new object[] { fsRarIds, knownRevision }, resultHandler, errorHandler, null);

		public void GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate, AsyncErrorHandler errorHandler, Action<ICollection<EgaisReconciliationItem>> resultHandler)
			=> getReconciliationDataCaller.CallAsync<ICollection<EgaisReconciliationItem>>(new object[] { fsRarId, lastReconciliationDate }, resultHandler, errorHandler, null);

		/// <summary>
		/// Task overloads pass asyncState and requestTimeout straight through; an omitted timeout
		/// is null.
		/// </summary>
		public Task<Dictionary<string, ICollection<EgaisReconciliationItem>>> GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate, object asyncState, TimeSpan? requestTimeout = null)
			=> getBatchReconciliationDataCaller.Call<Dictionary<string, ICollection<EgaisReconciliationItem>>>(new object[] { fsRarIds, lastReconciliationDate }, asyncState, requestTimeout);

		public Task<EgaisReconciliationDocument> GetEgaisReconciliationDocument(Guid? id, object asyncState, TimeSpan? requestTimeout = null)
			=> getEgaisReconciliationDocumentCaller.Call<EgaisReconciliationDocument>(new object[] { id }, asyncState, requestTimeout);

		public Task<ICollection<EgaisReconciliationDocumentListRecord>> GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null)
			=> getEgaisReconciliationDocumentListCaller.Call<ICollection<EgaisReconciliationDocumentListRecord>>(new object[] { fsRarId, dateFrom, dateTo }, asyncState, requestTimeout);

		public Task<EgaisReconciliationDocumentResponse> GetEgaisReconciliationDocumentWithMovements(Guid? id, object asyncState, TimeSpan? requestTimeout = null)
			=> getEgaisReconciliationDocumentWithMovementsCaller.Call<EgaisReconciliationDocumentResponse>(new object[] { id }, asyncState, requestTimeout);

		/// <summary>
		/// The Task overload builds the same two-element values array as the callback overload,
		/// with the collection first and the boxed revision second.
		/// </summary>
		public Task<EgaisOpenedPouringMarksResult> GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision, object asyncState, TimeSpan? requestTimeout = null)
			=> getOpenedPouringMarksCaller.Call<EgaisOpenedPouringMarksResult>(new object[] { fsRarIds, knownRevision }, asyncState, requestTimeout);

		public Task<ICollection<EgaisReconciliationItem>> GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate, object asyncState, TimeSpan? requestTimeout = null)
			=> getReconciliationDataCaller.Call<ICollection<EgaisReconciliationItem>>(new object[] { fsRarId, lastReconciliationDate }, asyncState, requestTimeout);
	}
}
