/*
 * Sends a list of regions to updateRegions on the regions endpoint, with each region wrapped in
 * ByValue<Region>. A single RemoteMethodCaller with one registered argument backs the deferred,
 * callback and Task overloads. The result is typed as object, so no typed data comes back.
 */
using System;
using System.Collections.Generic;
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
	internal class RegionsService : IRegionsService
	{

		#region Fields
		
		/// <summary>
		/// Readonly caller shared by the three overloads.
		/// </summary>
		private readonly RemoteMethodCaller updateRegionsCaller;
		#endregion

		#region Constructor

		internal RegionsService()
		{
			updateRegionsCaller = new RemoteMethodCaller("regions", "updateRegions");
			// The registered type is a list of ByValue wrappers, so callers must wrap each Region
			// before passing it in.
			updateRegionsCaller.AddArg("regions", typeof(List<ByValue<Region>>)); // System.Collections.Generic.List`1[Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.Region]]
		}
		#endregion

		#region Methods

		public IServiceMethodCall<object> UpdateRegions(List<ByValue<Region>> regions)
		{
			// Returns a deferred call for the whole list as one argument.
			return this.updateRegionsCaller.CreateCall<object>(regions); // System.Collections.Generic.List`1[Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.Region]]
		}
		#endregion

		#region Async Methods

		public void UpdateRegions(List<ByValue<Region>> regions, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The non-generic CallAsync is used, so resultHandler is a plain Action and receives
			// no value.
			this.updateRegionsCaller.CallAsync(new object[] { regions }, resultHandler, errorHandler); // regions [System.Collections.Generic.List`1[Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.Region]]]
		}
		#endregion

		#region Async Task Methods

		public Task<object> UpdateRegions(List<ByValue<Region>> regions, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The list is the only element of the array; a null timeout is passed through when
			// none is given.
			return this.updateRegionsCaller.Call<object>(new object[] { regions }, asyncState, requestTimeout); // System.Collections.Generic.List`1[Brarovo.Framework.Data.ByValue`1[Brarovo.Management.Bo.ApiDto.Region]]
		}
		#endregion
	}
}
