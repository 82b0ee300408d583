/*
 * Wraps a single remote operation, createOrUpdateTemplates on the chequeTemplateService endpoint,
 * which sends a collection of ChequeTemplateUpdateDto together with three text values for bill
 * footer, bill header and report header. The constructor builds one RemoteMethodCaller and
 * registers the four argument names and types in order. All three public overloads go through that
 * caller: one returns a deferred IServiceMethodCall, one runs the call with result and error
 * callbacks, and one returns a Task. The result is typed as object, so callers get no typed data
 * back.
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
	internal class ChequeTemplateService : IChequeTemplateService
	{

		#region Fields
		
		/// <summary>
		/// Built once in the constructor and shared by all three overloads; being readonly, it is
		/// never replaced afterwards.
		/// </summary>
		private readonly RemoteMethodCaller createOrUpdateTemplatesCaller;
		#endregion

		#region Constructor

		internal ChequeTemplateService()
		{
			// The AddArg calls below fix the argument order. Every overload passes templates,
			// billFooter, billHeader, reportHeader in this same order. Reordering the
			// registrations without changing the calls would pair values with the wrong names, and
			// the three string arguments share a type, so the compiler would not notice.
			createOrUpdateTemplatesCaller = new RemoteMethodCaller("chequeTemplateService", "createOrUpdateTemplates");
			createOrUpdateTemplatesCaller.AddArg("templates", typeof(ICollection<ChequeTemplateUpdateDto>)); // System.Collections.Generic.ICollection`1[Brarovo.Management.Bo.ApiDto.ChequeTemplateUpdateDto]
			createOrUpdateTemplatesCaller.AddArg("billFooter", typeof(string)); // string
			createOrUpdateTemplatesCaller.AddArg("billHeader", typeof(string)); // string
			createOrUpdateTemplatesCaller.AddArg("reportHeader", typeof(string)); // string
		}
		#endregion

		#region Methods

		/// <summary>
		/// Hands the four values to CreateCall in registration order and returns the call object
		/// instead of running the request here.
		/// </summary>
		public IServiceMethodCall<object> CreateOrUpdateTemplates(ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader)
		{
			return this.createOrUpdateTemplatesCaller.CreateCall<object>(templates, billFooter, billHeader, reportHeader); // System.Collections.Generic.ICollection`1[Brarovo.Management.Bo.ApiDto.ChequeTemplateUpdateDto], string, string, string
		}
		#endregion

		#region Async Methods

		/// <summary>
		/// CallAsync takes resultHandler before errorHandler, the reverse of this method's
		/// parameter order. The non-generic form is used, so the Action receives no result value.
		/// </summary>
		public void CreateOrUpdateTemplates(ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			this.createOrUpdateTemplatesCaller.CallAsync(new object[] { templates, billFooter, billHeader, reportHeader }, resultHandler, errorHandler); // templates [System.Collections.Generic.ICollection`1[Brarovo.Management.Bo.ApiDto.ChequeTemplateUpdateDto]], billFooter [string], billHeader [string], reportHeader [string]
		}
		#endregion

		#region Async Task Methods

		/// <summary>
		/// The values are packed into an object array in registration order. asyncState is
		/// forwarded unchanged, and requestTimeout is forwarded as null when the caller omits it.
		/// </summary>
		public Task<object> CreateOrUpdateTemplates(ICollection<ChequeTemplateUpdateDto> templates, string billFooter, string billHeader, string reportHeader, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.createOrUpdateTemplatesCaller.Call<object>(new object[] { templates, billFooter, billHeader, reportHeader }, asyncState, requestTimeout); // templates [System.Collections.Generic.ICollection`1[Brarovo.Management.Bo.ApiDto.ChequeTemplateUpdateDto]], billFooter [string], billHeader [string], reportHeader [string]
		}
		#endregion
	}
}
