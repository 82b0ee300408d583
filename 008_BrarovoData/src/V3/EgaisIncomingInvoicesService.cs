namespace Brarovo.Data.V3 {
    using System;
    using System.Linq;
    using Brarovo.Framework.Data;
    //Generated from service IEgaisIncomingInvoicesService
    internal class EgaisIncomingInvoicesService : IEgaisIncomingInvoicesService {
    
        /// <summary>
        /// One caller exists per remote method on EgaisIncomingInvoicesService. Each is created in
        /// the constructor and reused by every overload.
        /// </summary>
        private readonly RemoteMethodCaller confirmEgaisInvoiceCaller;
        private readonly RemoteMethodCaller createInvoiceCaller;
        private readonly RemoteMethodCaller editEgaisInvoiceCaller;
        private readonly RemoteMethodCaller rejectEgaisInvoiceCaller;
        private readonly RemoteMethodCaller saveEgaisIncomingInvoiceCaller;
    
        internal EgaisIncomingInvoicesService() {
            confirmEgaisInvoiceCaller = new RemoteMethodCaller("EgaisIncomingInvoicesService", "confirmEgaisInvoice");
            // The invoice id is declared as Nullable<Guid>, so a null id is passed straight
            // through to the server without any check here.
            confirmEgaisInvoiceCaller.AddArg("egaisInvoiceId", typeof(Nullable<Guid>));
            createInvoiceCaller = new RemoteMethodCaller("EgaisIncomingInvoicesService", "createInvoice");
            createInvoiceCaller.AddArg("egaisInvoice", typeof(EgaisIncomingInvoice));
            editEgaisInvoiceCaller = new RemoteMethodCaller("EgaisIncomingInvoicesService", "editEgaisInvoice");
            editEgaisInvoiceCaller.AddArg("egaisInvoiceId", typeof(Nullable<Guid>));
            rejectEgaisInvoiceCaller = new RemoteMethodCaller("EgaisIncomingInvoicesService", "rejectEgaisInvoice");
            rejectEgaisInvoiceCaller.AddArg("egaisInvoiceId", typeof(Nullable<Guid>));
            saveEgaisIncomingInvoiceCaller = new RemoteMethodCaller("EgaisIncomingInvoicesService", "saveEgaisIncomingInvoice");
            // SaveEgaisIncomingInvoice takes three positional arguments. The two Boolean flags
            // have the same type, so swapping them would still compile but would send the wrong
            // meaning to the server.
            saveEgaisIncomingInvoiceCaller.AddArg("egaisInvoice", typeof(EgaisIncomingInvoice));
            saveEgaisIncomingInvoiceCaller.AddArg("updateSupplierProducts", typeof(Boolean));
            // The documented example is updateSupplierProducts = false with
            // allowSupplierProductsUpdate = true. Per the parameter docs, without the allow flag
            // the save fails when the supplier card is not filled in.
            saveEgaisIncomingInvoiceCaller.AddArg("allowSupplierProductsUpdate", typeof(Boolean));
        }
    
        /// <summary>
        /// Устанавливает статус накладной ЕГАИС в "Проведена".
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        public IServiceMethodCall<EgaisIncomingInvoice> ConfirmEgaisInvoice(Nullable<Guid> egaisInvoiceId) {
            return confirmEgaisInvoiceCaller.CreateCall<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId});
        }
    
        /// <summary>
        /// Создает приходную накладную на основе накладной ЕГАИС
        /// </summary>
        /// <param name="egaisInvoice">Накладная ЕГАИС</param>
        public IServiceMethodCall<IncomingInvoice> CreateInvoice(EgaisIncomingInvoice egaisInvoice) {
            // This returns an IncomingInvoice, a different type from the EgaisIncomingInvoice it
            // is given.
            return createInvoiceCaller.CreateCall<IncomingInvoice>(new Object[]{egaisInvoice});
        }

        /// <summary>
        /// Возвращает накладную ЕГАИС для редактирования
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        public IServiceMethodCall<EgaisIncomingInvoice> EditEgaisInvoice(Nullable<Guid> egaisInvoiceId) {
            return editEgaisInvoiceCaller.CreateCall<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId});
        }
    
        /// <summary>
        /// Устанавливает статус накладной ЕГАИС в "Отменена".
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        public IServiceMethodCall<EgaisIncomingInvoice> RejectEgaisInvoice(Nullable<Guid> egaisInvoiceId) {
            return rejectEgaisInvoiceCaller.CreateCall<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId});
        }
    
        /// <summary>
        /// Сохраняет накладную в braratro и в ЕГАИС. В случае успешного сохранения автоматически создаёт внутреннюю накладную и отправку на оборудование.
        /// Пример заполнения полей:
        /// updateSupplierProducts = false, 
        /// allowSupplierProductsUpdate = true
        /// </summary>
        /// <param name="egaisInvoice">Накладная в braratro и в ЕГАИС для сохранения</param>
        /// <param name="updateSupplierProducts">Необходимо ли добавить позиции с неопознанными продуктами в карточку поставщика</param>
        /// <param name="allowSupplierProductsUpdate">Разрешено ли добавлять позиции с неопознанными продуктами в карточку поставщика (без этого сохранение не будет выполнено при незаполненной карточке поставщика)</param>
        public IServiceMethodCall<EgaisInvoiceSaveResult> SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, Boolean updateSupplierProducts, Boolean allowSupplierProductsUpdate) {
            // The array order egaisInvoice, updateSupplierProducts, allowSupplierProductsUpdate
            // must match the AddArg order in the constructor.
            return saveEgaisIncomingInvoiceCaller.CreateCall<EgaisInvoiceSaveResult>(new Object[]{egaisInvoice, updateSupplierProducts, allowSupplierProductsUpdate});
        }
    
        /// <summary>
        /// Устанавливает статус накладной ЕГАИС в "Проведена".
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        public void ConfirmEgaisInvoice(Nullable<Guid> egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisIncomingInvoice> resultHandler) {
            confirmEgaisInvoiceCaller.CallAsync<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Создает приходную накладную на основе накладной ЕГАИС
        /// </summary>
        /// <param name="egaisInvoice">Накладная ЕГАИС</param>
        public void CreateInvoice(EgaisIncomingInvoice egaisInvoice, AsyncErrorHandler errorHandler, Action<IncomingInvoice> resultHandler) {
            createInvoiceCaller.CallAsync<IncomingInvoice>(new Object[]{egaisInvoice}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Возвращает накладную ЕГАИС для редактирования
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        public void EditEgaisInvoice(Nullable<Guid> egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisIncomingInvoice> resultHandler) {
            editEgaisInvoiceCaller.CallAsync<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Устанавливает статус накладной ЕГАИС в "Отменена".
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        public void RejectEgaisInvoice(Nullable<Guid> egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisIncomingInvoice> resultHandler) {
            rejectEgaisInvoiceCaller.CallAsync<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Сохраняет накладную в braratro и в ЕГАИС. В случае успешного сохранения автоматически создаёт внутреннюю накладную и отправку на оборудование.
        /// Пример заполнения полей:
        /// updateSupplierProducts = false, 
        /// allowSupplierProductsUpdate = true
        /// </summary>
        /// <param name="egaisInvoice">Накладная в braratro и в ЕГАИС для сохранения</param>
        /// <param name="updateSupplierProducts">Необходимо ли добавить позиции с неопознанными продуктами в карточку поставщика</param>
        /// <param name="allowSupplierProductsUpdate">Разрешено ли добавлять позиции с неопознанными продуктами в карточку поставщика (без этого сохранение не будет выполнено при незаполненной карточке поставщика)</param>
        public void SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, Boolean updateSupplierProducts, Boolean allowSupplierProductsUpdate, AsyncErrorHandler errorHandler, Action<EgaisInvoiceSaveResult> resultHandler) {
            // This is the same argument order as the deferred variant. The result or the failure
            // arrives only through the handlers.
            saveEgaisIncomingInvoiceCaller.CallAsync<EgaisInvoiceSaveResult>(new Object[]{egaisInvoice, updateSupplierProducts, allowSupplierProductsUpdate}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// Устанавливает статус накладной ЕГАИС в "Проведена".
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<EgaisIncomingInvoice> ConfirmEgaisInvoice(Nullable<Guid> egaisInvoiceId, Object asyncState, TimeSpan? requestTimeout = null) {
            return confirmEgaisInvoiceCaller.Call<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId}, asyncState, requestTimeout);
        }
    
        /// <summary>
        /// Создает приходную накладную на основе накладной ЕГАИС
        /// </summary>
        /// <param name="egaisInvoice">Накладная ЕГАИС</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<IncomingInvoice> CreateInvoice(EgaisIncomingInvoice egaisInvoice, Object asyncState, TimeSpan? requestTimeout = null) {
            return createInvoiceCaller.Call<IncomingInvoice>(new Object[]{egaisInvoice}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Возвращает накладную ЕГАИС для редактирования
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<EgaisIncomingInvoice> EditEgaisInvoice(Nullable<Guid> egaisInvoiceId, Object asyncState, TimeSpan? requestTimeout = null) {
            return editEgaisInvoiceCaller.Call<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId}, asyncState, requestTimeout);
        }
    
        /// <summary>
        /// Устанавливает статус накладной ЕГАИС в "Отменена".
        /// </summary>
        /// <param name="egaisInvoiceId">Id накладной ЕГАИС</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<EgaisIncomingInvoice> RejectEgaisInvoice(Nullable<Guid> egaisInvoiceId, Object asyncState, TimeSpan? requestTimeout = null) {
            return rejectEgaisInvoiceCaller.Call<EgaisIncomingInvoice>(new Object[]{egaisInvoiceId}, asyncState, requestTimeout);
        }
    
        /// <summary>
        /// Сохраняет накладную в braratro и в ЕГАИС. В случае успешного сохранения автоматически создаёт внутреннюю накладную и отправку на оборудование.
        /// Пример заполнения полей:
        /// updateSupplierProducts = false, 
        /// allowSupplierProductsUpdate = true
        /// </summary>
        /// <param name="egaisInvoice">Накладная в braratro и в ЕГАИС для сохранения</param>
        /// <param name="updateSupplierProducts">Необходимо ли добавить позиции с неопознанными продуктами в карточку поставщика</param>
        /// <param name="allowSupplierProductsUpdate">Разрешено ли добавлять позиции с неопознанными продуктами в карточку поставщика (без этого сохранение не будет выполнено при незаполненной карточке поставщика)</param>
        /// <param name="asyncState">Определяемый пользователем объект, который дополняет информацию о создаваемом поручении. Этот объект пересылается в обработчик события, определенный как <see cref="Task.AsyncState"/>. </param>
        /// <param name="requestTimeout">Таймаут 
        //(если не указан, применяется таймаут по умолчанию, зависящий от транспортного протокола).</param>
        public System.Threading.Tasks.Task<EgaisInvoiceSaveResult> SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, Boolean updateSupplierProducts, Boolean allowSupplierProductsUpdate, Object asyncState, TimeSpan? requestTimeout = null) {
            // The Task variant uses the same positional order, with asyncState and the timeout
            // appended after the remote arguments.
            return saveEgaisIncomingInvoiceCaller.Call<EgaisInvoiceSaveResult>(new Object[]{egaisInvoice, updateSupplierProducts, allowSupplierProductsUpdate}, asyncState, requestTimeout);
        }
    }
}
