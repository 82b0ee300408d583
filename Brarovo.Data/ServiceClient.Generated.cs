namespace Brarovo.Data {
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Reactive.Subjects;
    using System.Reactive.Linq;
    using System.Xml.Serialization;
    
    /// <summary>
    /// Сервис построения бюджетного плана по ЕНВД с разбивкой по дням/неделям/периодам
    /// </summary>
    internal class AnnualPnLBudgetService : Brarovo.Data.IAnnualPnLBudgetService {
        /// <summary>
        /// Each remote method has exactly one caller, built once in the constructor and kept for
        /// the life of the instance. The deferred, callback and task overloads of a method all
        /// share that caller. Adding or removing an argument means changing the AddArg list and the
        /// argument arrays of all three overloads together.
        /// </summary>
        private readonly RemoteMethodCaller copyOfBudgetPlanCaller;
        
        private readonly RemoteMethodCaller createBudgetPlanCaller;
        
        private readonly RemoteMethodCaller fillBudgetPlanWithFactsCaller;
        
        private readonly RemoteMethodCaller getBudgetPlanCaller;
        
        private readonly RemoteMethodCaller getBudgetPlanListCaller;
        
        private readonly RemoteMethodCaller getFullHierarchyCaller;
        
        private readonly RemoteMethodCaller getHierarchyCaller;
        
        private readonly RemoteMethodCaller saveBudgetPlanCaller;
        
        private readonly RemoteMethodCaller setDeletedStatusCaller;
        
        private readonly RemoteMethodCaller updateHierarchyUsageCaller;
        
        /// <summary>
        /// The constructor is internal, so instances can only be created inside this assembly. It
        /// does nothing but build and configure the callers, and it never contacts the server. Each
        /// caller's arguments must be registered in the same order in which the public methods
        /// place their values.
        /// </summary>
        internal AnnualPnLBudgetService() {
            // The first string selects the remote service and the second selects the method on it.
            // Only these strings identify the remote target, so renaming the C# members leaves the
            // calls unchanged, and editing the strings changes which server method is invoked.
            // Every caller in this class uses the same service string.
            this.copyOfBudgetPlanCaller = new RemoteMethodCaller("accounting_budget_plan_service", "copyOfBudgetPlan");
            // The argument arrays built in the methods below carry values only, never names.
            // Position is therefore the only link between a value and these AddArg registrations.
            // Budget plan first and departments second must stay the same in every
            // CopyOfBudgetPlan overload; reordering either side alone pairs each value with the
            // other's name and type.
            this.copyOfBudgetPlanCaller.AddArg("budgetPlan", typeof(Nullable<Guid>));
            this.copyOfBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            this.createBudgetPlanCaller = new RemoteMethodCaller("accounting_budget_plan_service", "createBudgetPlan");
            // The yearly service registers this date as int, while the monthly service registers
            // its create-date as Nullable<DateTime>. The two CreateBudgetPlan signatures are
            // therefore not interchangeable. Because the value here is a non-nullable int, it is
            // always boxed as an int and never sent as null.
            this.createBudgetPlanCaller.AddArg("date", typeof(int));
            this.createBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            // The yearly service calls fillBudgetPlanWithFacts, while the monthly service calls a
            // differently named remote method, fillBudgetPlanWithFactsNew. The C# names mirror the
            // remote names, so the two services do not expose a common fill method.
            this.fillBudgetPlanWithFactsCaller = new RemoteMethodCaller("accounting_budget_plan_service", "fillBudgetPlanWithFacts");
            // The fill method sends the whole plan record rather than its identifier, and it
            // returns a record. Copy and get, by contrast, take only a Nullable<Guid> identifier.
            this.fillBudgetPlanWithFactsCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
            this.fillBudgetPlanWithFactsCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            // The yearly flag is registered as fillWithLastYearFacts, and the monthly service
            // registers its equivalent flag as fillPrevYear. Each registered name has to stay as
            // its own remote method expects it. It is a bool, so it is always sent as true or
            // false and never as null.
            this.fillBudgetPlanWithFactsCaller.AddArg("fillWithLastYearFacts", typeof(bool));
            this.getBudgetPlanCaller = new RemoteMethodCaller("accounting_budget_plan_service", "getBudgetPlan");
            this.getBudgetPlanCaller.AddArg("budgetPlanId", typeof(Nullable<Guid>));
            this.getBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            this.getBudgetPlanListCaller = new RemoteMethodCaller("accounting_budget_plan_service", "getBudgetPlanList");
            // Each bound is a separate int?, so either one may be given without the other. The
            // monthly list filter uses Nullable<DateTime> bounds under the names dateFrom and
            // dateTo instead.
            this.getBudgetPlanListCaller.AddArg("yearFrom", typeof(Nullable<int>));
            this.getBudgetPlanListCaller.AddArg("yearTo", typeof(Nullable<int>));
            // The two hierarchy methods take no arguments, so nothing is registered here. Their
            // calls below pass an empty array to match. Registering an argument here without
            // passing a value would leave the registration and the array out of step.
            this.getFullHierarchyCaller = new RemoteMethodCaller("accounting_budget_plan_service", "getFullHierarchy");
            // This caller is separate from the full-hierarchy caller even though both return
            // BudgetPlanAccountHierarchy. Only the remote method name tells the active groups
            // apart from the full tree down to the leaf accounts.
            this.getHierarchyCaller = new RemoteMethodCaller("accounting_budget_plan_service", "getHierarchy");
            this.saveBudgetPlanCaller = new RemoteMethodCaller("accounting_budget_plan_service", "saveBudgetPlan");
            this.saveBudgetPlanCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
            this.setDeletedStatusCaller = new RemoteMethodCaller("accounting_budget_plan_service", "setDeletedStatus");
            this.setDeletedStatusCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
            this.setDeletedStatusCaller.AddArg("deleted", typeof(bool));
            this.updateHierarchyUsageCaller = new RemoteMethodCaller("accounting_budget_plan_service", "updateHierarchyUsage");
            // This argument is registered as the concrete List<Guid>, while the department filters
            // elsewhere use ICollection<DepartmentEntity>. The public UpdateHierarchyUsage
            // signatures take List<Guid> to match, so callers must pass a List and not some other
            // collection.
            this.updateHierarchyUsageCaller.AddArg("disable", typeof(System.Collections.Generic.List<Guid>));
        }
        
        /// <summary>
        /// Копирование бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Следует задавать идентификатор набора значений бюджетного плана. Если задать null, то результатом будет новый пустой прогноз.</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public IServiceMethodCall<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(Nullable<Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
            // A Nullable<Guid> with no value boxes to a null reference when it is put into the
            // object array, and one with a value boxes to a plain Guid. The nullability is
            // therefore recorded only by the typeof(Nullable<Guid>) registration in the
            // constructor. The same holds for the int? and DateTime? arguments further down.
            return this.copyOfBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments});
        }
        
        /// <summary>
        /// Создание таблицы бюджета по подразделениям с автоматическим определением периода прогноза
        /// </summary>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public IServiceMethodCall<BudgetPlanDocumentListRecord> CreateBudgetPlan(int date, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
            // The int is boxed into the object array, and its registered type is int.
            return this.createBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(new object[] {
                        date,
                        departments});
        }
        
        /// <summary>
        /// Наполнение бюджетного плана фактическими данными
        /// </summary>
        /// <param name="budgetPlan">Заполняемый бюджетный план</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public IServiceMethodCall<BudgetPlanDocumentListRecord> FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillWithLastYearFacts) {
            return this.fillBudgetPlanWithFactsCaller.CreateCall<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments,
                        fillWithLastYearFacts});
        }
        
        /// <summary>
        /// Получение списка значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlanId">Идентификатор набора значений бюджетного плана. Если задать NULL, то возвращается таблица, ответственное лицо в которой соответствует текущему пользователю</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public IServiceMethodCall<BudgetPlanDocumentListRecord> GetBudgetPlan(Nullable<Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
            return this.getBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlanId,
                        departments});
        }
        
        /// <summary>
        /// Получение списка бюджетных планов
        /// </summary>
        /// <param name="yearFrom">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        /// <param name="yearTo">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        public IServiceMethodCall<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(Nullable<int> yearFrom, Nullable<int> yearTo) {
            // The result is a collection of plan records, unlike GetBudgetPlan, which returns a
            // single record.
            return this.getBudgetPlanListCaller.CreateCall<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(new object[] {
                        yearFrom,
                        yearTo});
        }
        
        /// <summary>
        /// Получение всей иерархии по счетам, вплоть до каждого конечного счета, на котором формируются обороты
        /// 
        /// </summary>
        public IServiceMethodCall<BudgetPlanAccountHierarchy> GetFullHierarchy() {
            // A new empty array matches the zero registered arguments of this caller. The same
            // shape is used by every GetFullHierarchy and GetHierarchy overload.
            return this.getFullHierarchyCaller.CreateCall<BudgetPlanAccountHierarchy>(new object[0]);
        }
        
        /// <summary>
        /// Получение активных иерархических групп по счетам
        /// </summary>
        public IServiceMethodCall<BudgetPlanAccountHierarchy> GetHierarchy() {
            return this.getHierarchyCaller.CreateCall<BudgetPlanAccountHierarchy>(new object[0]);
        }
        
        /// <summary>
        /// Сохранение значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Сохраняемый бюджетный план</param>
        public IServiceMethodCall<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan) {
            // The result type is object. The callback overload of this method uses a parameterless
            // Action, so any value the server returns is never handed to that handler. The same
            // holds for SetDeletedStatus and UpdateHierarchyUsage.
            return this.saveBudgetPlanCaller.CreateCall<object>(new object[] {
                        budgetPlan});
        }
        
        /// <summary>
        /// Установка признака удаления для бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Бюджетный план, требующий изменения</param>
        /// <param name="deleted">Требуемое состояние бюджетного плана: true - удаление; false - восстановление</param>
        public IServiceMethodCall<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted) {
            // The whole record is sent together with the flag, so the server receives the record
            // as the client holds it, not just an identifier. Passing false requests the opposite
            // state to true, as the parameter text describes.
            return this.setDeletedStatusCaller.CreateCall<object>(new object[] {
                        budgetPlan,
                        deleted});
        }
        
        /// <summary>
        /// Обновление иерархии
        /// 
        /// </summary>
        public IServiceMethodCall<object> UpdateHierarchyUsage(System.Collections.Generic.List<Guid> disable) {
            // The list is placed in the array by reference. This method itself makes no copy of it
            // before the call.
            return this.updateHierarchyUsageCaller.CreateCall<object>(new object[] {
                        disable});
        }
        
        /// <summary>
        /// Копирование бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Следует задавать идентификатор набора значений бюджетного плана. Если задать null, то результатом будет новый пустой прогноз.</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public void CopyOfBudgetPlan(Nullable<Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
            // CallAsync takes the result handler before the error handler, which is the reverse of
            // this method's own parameter order. Every callback overload in this file swaps them
            // in the same way. If the two are passed in this method's order instead, a failure
            // would reach the result callback and a success would reach the error callback.
            this.copyOfBudgetPlanCaller.CallAsync<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Создание таблицы бюджета по подразделениям с автоматическим определением периода прогноза
        /// </summary>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public void CreateBudgetPlan(int date, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
            this.createBudgetPlanCaller.CallAsync<BudgetPlanDocumentListRecord>(new object[] {
                        date,
                        departments}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Наполнение бюджетного плана фактическими данными
        /// </summary>
        /// <param name="budgetPlan">Заполняемый бюджетный план</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public void FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillWithLastYearFacts, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
            this.fillBudgetPlanWithFactsCaller.CallAsync<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments,
                        fillWithLastYearFacts}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Получение списка значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlanId">Идентификатор набора значений бюджетного плана. Если задать NULL, то возвращается таблица, ответственное лицо в которой соответствует текущему пользователю</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public void GetBudgetPlan(Nullable<Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
            this.getBudgetPlanCaller.CallAsync<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlanId,
                        departments}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Получение списка бюджетных планов
        /// </summary>
        /// <param name="yearFrom">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        /// <param name="yearTo">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        public void GetBudgetPlanList(Nullable<int> yearFrom, Nullable<int> yearTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> resultHandler) {
            this.getBudgetPlanListCaller.CallAsync<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(new object[] {
                        yearFrom,
                        yearTo}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Получение всей иерархии по счетам, вплоть до каждого конечного счета, на котором формируются обороты
        /// 
        /// </summary>
        public void GetFullHierarchy(AsyncErrorHandler errorHandler, System.Action<BudgetPlanAccountHierarchy> resultHandler) {
            this.getFullHierarchyCaller.CallAsync<BudgetPlanAccountHierarchy>(new object[0], resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Получение активных иерархических групп по счетам
        /// </summary>
        public void GetHierarchy(AsyncErrorHandler errorHandler, System.Action<BudgetPlanAccountHierarchy> resultHandler) {
            this.getHierarchyCaller.CallAsync<BudgetPlanAccountHierarchy>(new object[0], resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Сохранение значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Сохраняемый бюджетный план</param>
        public void SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            // The non-generic CallAsync is used here because there is no typed result to deliver.
            // The result and error handlers are still swapped relative to this method's
            // parameters.
            this.saveBudgetPlanCaller.CallAsync(new object[] {
                        budgetPlan}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Установка признака удаления для бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Бюджетный план, требующий изменения</param>
        /// <param name="deleted">Требуемое состояние бюджетного плана: true - удаление; false - восстановление</param>
        public void SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.setDeletedStatusCaller.CallAsync(new object[] {
                        budgetPlan,
                        deleted}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Обновление иерархии
        /// 
        /// </summary>
        public void UpdateHierarchyUsage(System.Collections.Generic.List<Guid> disable, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.updateHierarchyUsageCaller.CallAsync(new object[] {
                        disable}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Копирование бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Следует задавать идентификатор набора значений бюджетного плана. Если задать null, то результатом будет новый пустой прогноз.</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(Nullable<Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            // asyncState is passed to Call unchanged, and this method never reads it. When
            // requestTimeout is omitted, it reaches Call as null, and Call decides what a null
            // timeout means.
            return this.copyOfBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Создание таблицы бюджета по подразделениям с автоматическим определением периода прогноза
        /// </summary>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> CreateBudgetPlan(int date, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            // The argument order is date first, then departments, matching the constructor
            // registrations on lines 42 and 43.
            return this.createBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {
                        date,
                        departments}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Наполнение бюджетного плана фактическими данными
        /// </summary>
        /// <param name="budgetPlan">Заполняемый бюджетный план</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillWithLastYearFacts, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            // There are three values here, in the order plan, departments, flag, matching the
            // three registrations on lines 45 to 47.
            return this.fillBudgetPlanWithFactsCaller.Call<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments,
                        fillWithLastYearFacts}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Получение списка значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlanId">Идентификатор набора значений бюджетного плана. Если задать NULL, то возвращается таблица, ответственное лицо в которой соответствует текущему пользователю</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> GetBudgetPlan(Nullable<Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.getBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlanId,
                        departments}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Получение списка бюджетных планов
        /// </summary>
        /// <param name="yearFrom">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        /// <param name="yearTo">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(Nullable<int> yearFrom, Nullable<int> yearTo, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.getBudgetPlanListCaller.Call<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(new object[] {
                        yearFrom,
                        yearTo}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Получение всей иерархии по счетам, вплоть до каждого конечного счета, на котором формируются обороты
        /// 
        /// </summary>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanAccountHierarchy> GetFullHierarchy(object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.getFullHierarchyCaller.Call<BudgetPlanAccountHierarchy>(new object[0], asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Получение активных иерархических групп по счетам
        /// </summary>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanAccountHierarchy> GetHierarchy(object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.getHierarchyCaller.Call<BudgetPlanAccountHierarchy>(new object[0], asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Сохранение значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Сохраняемый бюджетный план</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.saveBudgetPlanCaller.Call<object>(new object[] {
                        budgetPlan}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Установка признака удаления для бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Бюджетный план, требующий изменения</param>
        /// <param name="deleted">Требуемое состояние бюджетного плана: true - удаление; false - восстановление</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.setDeletedStatusCaller.Call<object>(new object[] {
                        budgetPlan,
                        deleted}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Обновление иерархии
        /// 
        /// </summary>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<object> UpdateHierarchyUsage(System.Collections.Generic.List<Guid> disable, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.updateHierarchyUsageCaller.Call<object>(new object[] {
                        disable}, asyncState, requestTimeout);
        }
    }
    
    
    /// <summary>
    /// Сервис построения бюджетного плана по ЕНВД с разбивкой по дням/неделям/периодам
    /// </summary>
    internal class MonthlyPnLBudgetService : Brarovo.Data.IMonthlyPnLBudgetService {
        /// <summary>
        /// This class mirrors the yearly service's field layout but has no hierarchy callers.
        /// Account hierarchy reads and updates exist only on the yearly service.
        /// </summary>
        private readonly RemoteMethodCaller copyOfBudgetPlanCaller;
        
        private readonly RemoteMethodCaller createBudgetPlanCaller;
        
        private readonly RemoteMethodCaller fillBudgetPlanWithFactsNewCaller;
        
        private readonly RemoteMethodCaller getBudgetPlanCaller;
        
        private readonly RemoteMethodCaller getBudgetPlanListCaller;
        
        private readonly RemoteMethodCaller saveBudgetPlanCaller;
        
        private readonly RemoteMethodCaller setDeletedStatusCaller;
        
        /// <summary>
        /// This constructor follows the same construction rules as the yearly service. Every caller
        /// here targets accounting_month_budget_service, so same-named methods such as
        /// copyOfBudgetPlan reach a different remote service than their yearly counterparts.
        /// </summary>
        internal MonthlyPnLBudgetService() {
            this.copyOfBudgetPlanCaller = new RemoteMethodCaller("accounting_month_budget_service", "copyOfBudgetPlan");
            this.copyOfBudgetPlanCaller.AddArg("budgetPlan", typeof(Nullable<Guid>));
            this.copyOfBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            this.createBudgetPlanCaller = new RemoteMethodCaller("accounting_month_budget_service", "createBudgetPlan");
            // The monthly create-date is registered as Nullable<DateTime>, so a missing date is
            // boxed as null rather than as a DateTime. What the server does with a null date is
            // not decided here.
            this.createBudgetPlanCaller.AddArg("date", typeof(Nullable<System.DateTime>));
            this.createBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            // The remote name ends in New, and the C# method name below carries that suffix too.
            // There is no fillBudgetPlanWithFacts caller in this class.
            this.fillBudgetPlanWithFactsNewCaller = new RemoteMethodCaller("accounting_month_budget_service", "fillBudgetPlanWithFactsNew");
            this.fillBudgetPlanWithFactsNewCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
            this.fillBudgetPlanWithFactsNewCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            // The flag is registered under the name fillPrevYear. The yearly service registers its
            // corresponding flag as fillWithLastYearFacts.
            this.fillBudgetPlanWithFactsNewCaller.AddArg("fillPrevYear", typeof(bool));
            this.getBudgetPlanCaller = new RemoteMethodCaller("accounting_month_budget_service", "getBudgetPlan");
            this.getBudgetPlanCaller.AddArg("budgetPlanId", typeof(Nullable<Guid>));
            this.getBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            this.getBudgetPlanListCaller = new RemoteMethodCaller("accounting_month_budget_service", "getBudgetPlanList");
            // The bounds here are dates rather than the yearly service's int? years, and each
            // bound may be null independently of the other.
            this.getBudgetPlanListCaller.AddArg("dateFrom", typeof(Nullable<System.DateTime>));
            this.getBudgetPlanListCaller.AddArg("dateTo", typeof(Nullable<System.DateTime>));
            this.saveBudgetPlanCaller = new RemoteMethodCaller("accounting_month_budget_service", "saveBudgetPlan");
            this.saveBudgetPlanCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
            this.setDeletedStatusCaller = new RemoteMethodCaller("accounting_month_budget_service", "setDeletedStatus");
            this.setDeletedStatusCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
            this.setDeletedStatusCaller.AddArg("deleted", typeof(bool));
        }
        
        /// <summary>
        /// Копирование бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Следует задавать идентификатор набора значений бюджетного плана. Если задать null, то результатом будет новый пустой прогноз</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        public IServiceMethodCall<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(Nullable<Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
            return this.copyOfBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments});
        }
        
        /// <summary>
        /// Создание таблицы бюджета по подразделениям с автоматическим определением периода прогноза
        /// </summary>
        /// <param name="date">Данные за выбранный месяц</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        public IServiceMethodCall<BudgetPlanDocumentListRecord> CreateBudgetPlan(Nullable<System.DateTime> date, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
            // A date with no value boxes to null before it reaches the caller.
            return this.createBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(new object[] {
                        date,
                        departments});
        }
        
        /// <summary>
        /// Наполнение бюджетного плана фактическими данными за текущий и предыдущий периоды.
        /// </summary>
        /// <param name="budgetPlan">Заполняемый бюджетный план</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        /// <param name="fillPrevYear">Выполнить наполнение также за период в прошлом году</param>
        public IServiceMethodCall<BudgetPlanDocumentListRecord> FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillPrevYear) {
            // There are three values here, in the order plan, departments, fillPrevYear, matching
            // lines 410 to 412.
            return this.fillBudgetPlanWithFactsNewCaller.CreateCall<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments,
                        fillPrevYear});
        }
        
        /// <summary>
        /// Получение списка значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlanId">Идентификатор набора значений бюджетного плана. Если задать NULL, то возвращается таблица, ответственное лицо в которой соответствует текущему пользователю</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public IServiceMethodCall<BudgetPlanDocumentListRecord> GetBudgetPlan(Nullable<Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
            return this.getBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlanId,
                        departments});
        }
        
        /// <summary>
        /// Получение списка бюджетных планов
        /// </summary>
        /// <param name="dateFrom">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        /// <param name="dateTo">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        public IServiceMethodCall<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo) {
            return this.getBudgetPlanListCaller.CreateCall<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(new object[] {
                        dateFrom,
                        dateTo});
        }
        
        /// <summary>
        /// Сохранение значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Сохраняемый бюджетный план</param>
        public IServiceMethodCall<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan) {
            return this.saveBudgetPlanCaller.CreateCall<object>(new object[] {
                        budgetPlan});
        }
        
        /// <summary>
        /// Установка признака удаления для бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Бюджетный план, требующий изменения</param>
        /// <param name="deleted">Требуемое состояние бюджетного плана: true - удаление; false - восстановление</param>
        public IServiceMethodCall<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted) {
            return this.setDeletedStatusCaller.CreateCall<object>(new object[] {
                        budgetPlan,
                        deleted});
        }
        
        /// <summary>
        /// Копирование бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Следует задавать идентификатор набора значений бюджетного плана. Если задать null, то результатом будет новый пустой прогноз</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        public void CopyOfBudgetPlan(Nullable<Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
            // The result and error handlers are passed in reverse of this method's parameter
            // order. The same swap is made in every callback overload of this class.
            this.copyOfBudgetPlanCaller.CallAsync<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Создание таблицы бюджета по подразделениям с автоматическим определением периода прогноза
        /// </summary>
        /// <param name="date">Данные за выбранный месяц</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        public void CreateBudgetPlan(Nullable<System.DateTime> date, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
            this.createBudgetPlanCaller.CallAsync<BudgetPlanDocumentListRecord>(new object[] {
                        date,
                        departments}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Наполнение бюджетного плана фактическими данными за текущий и предыдущий периоды.
        /// </summary>
        /// <param name="budgetPlan">Заполняемый бюджетный план</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        /// <param name="fillPrevYear">Выполнить наполнение также за период в прошлом году</param>
        public void FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillPrevYear, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
            this.fillBudgetPlanWithFactsNewCaller.CallAsync<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments,
                        fillPrevYear}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Получение списка значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlanId">Идентификатор набора значений бюджетного плана. Если задать NULL, то возвращается таблица, ответственное лицо в которой соответствует текущему пользователю</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        public void GetBudgetPlan(Nullable<Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
            this.getBudgetPlanCaller.CallAsync<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlanId,
                        departments}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Получение списка бюджетных планов
        /// </summary>
        /// <param name="dateFrom">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        /// <param name="dateTo">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        public void GetBudgetPlanList(Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> resultHandler) {
            this.getBudgetPlanListCaller.CallAsync<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(new object[] {
                        dateFrom,
                        dateTo}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Сохранение значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Сохраняемый бюджетный план</param>
        public void SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            // The non-generic CallAsync is used because the result type is object. Any returned
            // value is not passed to the parameterless handler.
            this.saveBudgetPlanCaller.CallAsync(new object[] {
                        budgetPlan}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Установка признака удаления для бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Бюджетный план, требующий изменения</param>
        /// <param name="deleted">Требуемое состояние бюджетного плана: true - удаление; false - восстановление</param>
        public void SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.setDeletedStatusCaller.CallAsync(new object[] {
                        budgetPlan,
                        deleted}, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Копирование бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Следует задавать идентификатор набора значений бюджетного плана. Если задать null, то результатом будет новый пустой прогноз</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(Nullable<Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.copyOfBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Создание таблицы бюджета по подразделениям с автоматическим определением периода прогноза
        /// </summary>
        /// <param name="date">Данные за выбранный месяц</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> CreateBudgetPlan(Nullable<System.DateTime> date, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.createBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {
                        date,
                        departments}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Наполнение бюджетного плана фактическими данными за текущий и предыдущий периоды.
        /// </summary>
        /// <param name="budgetPlan">Заполняемый бюджетный план</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется</param>
        /// <param name="fillPrevYear">Выполнить наполнение также за период в прошлом году</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillPrevYear, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            // The asyncState and timeout are forwarded exactly as in the yearly service's Task
            // overloads.
            return this.fillBudgetPlanWithFactsNewCaller.Call<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlan,
                        departments,
                        fillPrevYear}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Получение списка значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlanId">Идентификатор набора значений бюджетного плана. Если задать NULL, то возвращается таблица, ответственное лицо в которой соответствует текущему пользователю</param>
        /// <param name="departments">Фильтр по подразделениям. Если NULL, то фильтр не применяется.</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> GetBudgetPlan(Nullable<Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.getBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {
                        budgetPlanId,
                        departments}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Получение списка бюджетных планов
        /// </summary>
        /// <param name="dateFrom">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        /// <param name="dateTo">Фильтр по периоду. Если NULL, то фильтр не применяется.</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.getBudgetPlanListCaller.Call<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(new object[] {
                        dateFrom,
                        dateTo}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Сохранение значений бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Сохраняемый бюджетный план</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.saveBudgetPlanCaller.Call<object>(new object[] {
                        budgetPlan}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Установка признака удаления для бюджетного плана
        /// </summary>
        /// <param name="budgetPlan">Бюджетный план, требующий изменения</param>
        /// <param name="deleted">Требуемое состояние бюджетного плана: true - удаление; false - восстановление</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, object asyncState, Nullable<System.TimeSpan> requestTimeout = default(Nullable<System.TimeSpan>)) {
            return this.setDeletedStatusCaller.Call<object>(new object[] {
                        budgetPlan,
                        deleted}, asyncState, requestTimeout);
        }
    }
    
    /// <summary>
    /// Сервис для построения отчета о движении денежных средств
    /// </summary>
    internal class CashFlowReportService : ICashFlowReportService
    {
        /// <summary>
        /// This service has a single remote method, and it is shared by the three overloads below.
        /// </summary>
        private readonly RemoteMethodCaller buildCashFlowReportCaller;

        internal CashFlowReportService()
        {
            // The service string here is camel-cased, unlike the snake-case accounting service
            // names. It is matched exactly as written.
            this.buildCashFlowReportCaller = new RemoteMethodCaller("cashFlowReportService", "buildCashFlowReport");
            // DateTime? is the same type as Nullable<DateTime>. Either bound may be null and is
            // then boxed as a null reference. Unlike the department filter, no meaning for a null
            // bound is stated on these overloads.
            this.buildCashFlowReportCaller.AddArg("dateFrom", typeof (DateTime?));
            this.buildCashFlowReportCaller.AddArg("dateTo", typeof (DateTime?));
            // This is the third and last registration, so every array below must hold exactly
            // dateFrom, dateTo and departments, in that order.
            this.buildCashFlowReportCaller.AddArg("departments", typeof (ICollection<DepartmentEntity>));
        }

        /// <summary>
        /// Создание OLAP-отчета о движении денежных средств
        /// </summary>
        /// <param name="departments">Фильтр по подразделениям, если NULL, то фильтр не применяется</param>
        public IServiceMethodCall<Report> BuildCashFlowReport(DateTime? dateFrom, DateTime? dateTo, ICollection<DepartmentEntity> departments)
        {
            // The order must follow the registrations on lines 682 to 684. Swapping the dates here
            // would silently exchange the start and end of the period.
            return buildCashFlowReportCaller.CreateCall<Report>(new object[] { dateFrom, dateTo, departments });
        }

        /// <summary>
        /// Создание OLAP-отчета о движении денежных средств
        /// </summary>
        /// <param name="departments">Фильтр по подразделениям, если NULL, то фильтр не применяется</param>
        public void BuildCashFlowReport(DateTime? dateFrom, DateTime? dateTo, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<Report> resultHandler)
        {
            // Handlers go to CallAsync with the result handler first, which is the reverse of this
            // method's parameters.
            buildCashFlowReportCaller.CallAsync<Report>(new object[] { dateFrom, dateTo, departments }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Создание OLAP-отчета о движении денежных средств
        /// </summary>
        /// <param name="departments">Фильтр по подразделениям, если NULL, то фильтр не применяется</param>
        /// <param name="asyncState">Пользовательский объект, который характеризует асинхронный запрос. Значение пользовательского объекта будет передано как аргумент параметра <see cref="AsyncCallerFactory.BeginCall(ICallDescription,Object,AsyncCallback)"/>.</param>
        /// <param name="requestTimeout">Требуемый таймаут для запроса.</param>
        public System.Threading.Tasks.Task<Report> BuildCashFlowReport(DateTime? dateFrom, DateTime? dateTo, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            // The timeout defaults to null and is forwarded as given, together with asyncState.
            return buildCashFlowReportCaller.Call<Report>(new object[] { dateFrom, dateTo, departments }, asyncState, requestTimeout);
        }
    }
}
