/*
 * Exposes three remote operations on template report items as client calls: create, mark deleted
 * or not deleted, and update. Each comes in three forms: a call object, a callback call and a Task
 * call. The constructor builds one RemoteMethodCaller per remote method and registers its
 * arguments, and each public method puts its parameters into an object array in that order before
 * delegating. Create and update register the item wrapped in ByValue, while
 * setDeletedTemplateReportItem registers the bare TemplateReportItem plus a bool flag. The two
 * kinds of overloads therefore take different parameter types.
 */
using Brarovo.Framework.Common.Services;
using System;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization;
using RemoteMethodCaller = Brarovo.Framework.Common.Services.RemoteMethodCaller;
using Brarovo.Framework.Data;

namespace Brarovo.Data.V3
{
    internal class TemplateReportService : ITemplateReportService {
        
        private readonly RemoteMethodCaller createTemplateReportItemCaller;
        
        /// <summary>
        /// Registered with a plain TemplateReportItem and a bool named deleted, unlike the create
        /// and update callers, whose item argument is ByValue&lt;TemplateReportItem&gt;.
        /// </summary>
        private readonly RemoteMethodCaller setDeletedTemplateReportItemCaller;
        
        private readonly RemoteMethodCaller updateTemplateReportItemCaller;
        
        /// <summary>
        /// Registers one argument each for create and update and two for setDeleted. The object
        /// arrays in the overloads below follow these positions.
        /// </summary>
        internal TemplateReportService() {
            this.createTemplateReportItemCaller = new RemoteMethodCaller("TemplateReportService", "createTemplateReportItem");
            this.createTemplateReportItemCaller.AddArg("templateReportItem", typeof(Brarovo.Framework.Data.ByValue<TemplateReportItem>));
            this.setDeletedTemplateReportItemCaller = new RemoteMethodCaller("TemplateReportService", "setDeletedTemplateReportItem");
            this.setDeletedTemplateReportItemCaller.AddArg("templateReportItem", typeof(TemplateReportItem));
            this.setDeletedTemplateReportItemCaller.AddArg("deleted", typeof(bool));
            this.updateTemplateReportItemCaller = new RemoteMethodCaller("TemplateReportService", "updateTemplateReportItem");
            this.updateTemplateReportItemCaller.AddArg("templateReportItem", typeof(Brarovo.Framework.Data.ByValue<TemplateReportItem>));
        }
        
        /// <summary>
        /// All three operations return object from CreateCall and Call. Their callback forms take a
        /// parameterless Action, so none of them exposes a typed result.
        /// </summary>
        public IServiceMethodCall<object> CreateTemplateReportItem(Brarovo.Framework.Data.ByValue<TemplateReportItem> templateReportItem) {
            return this.createTemplateReportItemCaller.CreateCall<object>(new object[] {
                        templateReportItem});
        }
        
        public IServiceMethodCall<object> SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted) {
            return this.setDeletedTemplateReportItemCaller.CreateCall<object>(new object[] {
                        templateReportItem,
                        deleted});
        }
        
        /// <summary>
        /// Update mirrors create exactly in argument type and shape; only the remote method name
        /// its caller targets differs.
        /// </summary>
        public IServiceMethodCall<object> UpdateTemplateReportItem(Brarovo.Framework.Data.ByValue<TemplateReportItem> templateReportItem) {
            return this.updateTemplateReportItemCaller.CreateCall<object>(new object[] {
                        templateReportItem});
        }
        
        public void CreateTemplateReportItem(Brarovo.Framework.Data.ByValue<TemplateReportItem> templateReportItem, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.createTemplateReportItemCaller.CallAsync(new object[] {
                        templateReportItem}, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// The array is [templateReportItem, deleted], so the bool passed here is sent under the
        /// name deleted. The handlers go to CallAsync as resultHandler then errorHandler, reversed
        /// from the parameters.
        /// </summary>
        public void SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.setDeletedTemplateReportItemCaller.CallAsync(new object[] {
                        templateReportItem,
                        deleted}, resultHandler, errorHandler, null);
        }
        
        public void UpdateTemplateReportItem(Brarovo.Framework.Data.ByValue<TemplateReportItem> templateReportItem, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.updateTemplateReportItemCaller.CallAsync(new object[] {
                        templateReportItem}, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// The Task forms forward asyncState unchanged, and requestTimeout defaults to null when
        /// omitted.
        /// </summary>
        public Task<object> CreateTemplateReportItem(Brarovo.Framework.Data.ByValue<TemplateReportItem> templateReportItem, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.createTemplateReportItemCaller.Call<object>(new object[] {
                        templateReportItem}, asyncState, requestTimeout);
        }
        
        public Task<object> SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.setDeletedTemplateReportItemCaller.Call<object>(new object[] {
                        templateReportItem,
                        deleted}, asyncState, requestTimeout);
        }
        
        public Task<object> UpdateTemplateReportItem(Brarovo.Framework.Data.ByValue<TemplateReportItem> templateReportItem, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.updateTemplateReportItemCaller.Call<object>(new object[] {
                        templateReportItem}, asyncState, requestTimeout);
        }
    }
}
