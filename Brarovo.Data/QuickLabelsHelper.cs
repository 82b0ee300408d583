/*
 * Wraps getAllNotDeletedQuickLabels on the quickLabels endpoint. It sends a list of
 * DepartmentEntity and yields a dictionary mapping each DepartmentEntity to a list of QuickLabels.
 * One RemoteMethodCaller, built in the constructor with a single registered argument, serves all
 * three overloads: a deferred call, a callback pair, and a Task.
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
	internal class QuickLabelsHelper : IQuickLabelsHelper
	{

		#region Fields
		
		/// <summary>
		/// Readonly and shared by the three overloads below.
		/// </summary>
		private readonly RemoteMethodCaller getAllNotDeletedQuickLabelsCaller;
		#endregion

		#region Constructor

		internal QuickLabelsHelper()
		{
			getAllNotDeletedQuickLabelsCaller = new RemoteMethodCaller("quickLabels", "getAllNotDeletedQuickLabels");
			// Registered as the concrete List type, matching the parameter type of every overload
			// rather than a wider collection interface.
			getAllNotDeletedQuickLabelsCaller.AddArg("departmentList", typeof(List<DepartmentEntity>)); // System.Collections.Generic.List`1[Brarovo.Management.Bo.ApiDto.DepartmentEntity]
		}
		#endregion

		#region Methods

		public IServiceMethodCall<Dictionary<DepartmentEntity, List<QuickLabels>>> GetAllNotDeletedQuickLabels(List<DepartmentEntity> departmentList)
		{
			// The result is keyed by DepartmentEntity. Unless the dictionary carries its own
			// comparer, lookups in it depend on DepartmentEntity's Equals and GetHashCode.
			return this.getAllNotDeletedQuickLabelsCaller.CreateCall<Dictionary<DepartmentEntity, List<QuickLabels>>>(departmentList); // System.Collections.Generic.List`1[Brarovo.Management.Bo.ApiDto.DepartmentEntity]
		}
		#endregion

		#region Async Methods

		public void GetAllNotDeletedQuickLabels(List<DepartmentEntity> departmentList, AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, List<QuickLabels>>> resultHandler)
		{
			// The whole list becomes one element of the argument array rather than being spread
			// into several arguments. resultHandler is passed before errorHandler.
			this.getAllNotDeletedQuickLabelsCaller.CallAsync<Dictionary<DepartmentEntity, List<QuickLabels>>>(new object[] { departmentList }, resultHandler, errorHandler); // departmentList [System.Collections.Generic.List`1[Brarovo.Management.Bo.ApiDto.DepartmentEntity]]
		}
		#endregion

		#region Async Task Methods

		public Task<Dictionary<DepartmentEntity, List<QuickLabels>>> GetAllNotDeletedQuickLabels(List<DepartmentEntity> departmentList, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Same single-element array; asyncState and the optional timeout are forwarded
			// unchanged.
			return this.getAllNotDeletedQuickLabelsCaller.Call<Dictionary<DepartmentEntity, List<QuickLabels>>>(new object[] { departmentList }, asyncState, requestTimeout); // System.Collections.Generic.List`1[Brarovo.Management.Bo.ApiDto.DepartmentEntity]
		}
		#endregion
	}
}
