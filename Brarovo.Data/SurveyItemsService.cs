/*
 * Wraps two remote methods on the surveyItems endpoint. saveSurveyItem sends one SurveyItem
 * wrapped in ByValue, and setSurveyItemDeleted sends a nullable id together with a deleted flag.
 * The constructor builds one caller per method, and each method has deferred, callback and Task
 * overloads sharing that caller. Both methods return object.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Common;
using Brarovo.Data.RemoteApi;
using Brarovo.Framework;
using Brarovo.Framework.Contract.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Xml;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Security;
using Brarovo.Framework.WCF;
using Brarovo.Management.Bo.ApiDto;
using System.Xml.Serialization;
using Brarovo.Wcf;
#pragma warning disable 169 // ReSharper warns that private field xxx is not used but it doesn't know that they're used in auto-generated service proxies

namespace Brarovo.Data
{
#pragma warning disable 1591
	internal class SurveyItemsService : ISurveyItemsService
	{

		#region Fields
		
		/// <summary>
		/// Readonly callers; each serves only the three overloads of its own method.
		/// </summary>
		private readonly RemoteMethodCaller saveSurveyItemCaller;
		private readonly RemoteMethodCaller setSurveyItemDeletedCaller;
		#endregion

		#region Constructor

		internal SurveyItemsService()
		{
			saveSurveyItemCaller = new RemoteMethodCaller("surveyItems", "saveSurveyItem");
			// The registered names are string literals, city here and cityId below. Renaming the
			// C# parameters would leave what is registered unchanged.
			saveSurveyItemCaller.AddArg("city", typeof(ByValue<SurveyItem>)); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.SurveyItem]
			setSurveyItemDeletedCaller = new RemoteMethodCaller("surveyItems", "setSurveyItemDeleted");
			// The id is registered first and the flag second. deleted is a plain bool, so a value
			// is always sent, while a null id is passed on as null.
			setSurveyItemDeletedCaller.AddArg("cityId", typeof(Guid?)); // Guid?
			setSurveyItemDeletedCaller.AddArg("deleted", typeof(bool)); // bool
		}
		#endregion

		#region Methods

		public IServiceMethodCall<object> SaveSurveyItem(ByValue<SurveyItem> city)
		{
			// Deferred call with the wrapped item as its only argument.
			return this.saveSurveyItemCaller.CreateCall<object>(city); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.SurveyItem]
		}

		public IServiceMethodCall<object> SetSurveyItemDeleted(Guid? cityId, bool deleted)
		{
			// The values are passed in registration order: id, then flag.
			return this.setSurveyItemDeletedCaller.CreateCall<object>(cityId, deleted); // Guid?, bool
		}
		#endregion

		#region Async Methods

		public void SaveSurveyItem(ByValue<SurveyItem> city, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The non-generic CallAsync is used, so resultHandler receives no value; it precedes
			// errorHandler.
			this.saveSurveyItemCaller.CallAsync(new object[] { city }, resultHandler, errorHandler); // city [Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.SurveyItem]]
		}

		public void SetSurveyItemDeleted(Guid? cityId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// A two-element array holding the id and the boxed bool, in constructor order.
			this.setSurveyItemDeletedCaller.CallAsync(new object[] { cityId, deleted }, resultHandler, errorHandler); // cityId [Guid?], deleted [bool]
		}
		#endregion

		#region Async Task Methods

		public Task<object> SaveSurveyItem(ByValue<SurveyItem> city, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The wrapped item is the only array element; a missing timeout is forwarded as null.
			return this.saveSurveyItemCaller.Call<object>(new object[] { city }, asyncState, requestTimeout); // Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.SurveyItem]
		}

		public Task<object> SetSurveyItemDeleted(Guid? cityId, bool deleted, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Same id and flag array, returned as a Task of object.
			return this.setSurveyItemDeletedCaller.Call<object>(new object[] { cityId, deleted }, asyncState, requestTimeout); // Guid?, bool
		}
		#endregion
	}
}
