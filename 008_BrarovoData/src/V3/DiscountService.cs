/*
 * Exposes nine remote DiscountService operations through three calling styles apiece: adding,
 * updating, removing and restoring discount periods and types, and creating a discount card type.
 * The constructor builds one RemoteMethodCaller per operation, fixing the service name, the remote
 * method name, and the name and type of each argument. Every public method only packs its
 * parameters into an object array and hands it to that caller. CreateCall returns an
 * IServiceMethodCall, CallAsync reports through handlers, and Call returns a Task. The callers are
 * assigned once and only read afterwards, so the three styles of one operation share a single
 * caller.
 */
#pragma warning disable 1591

namespace Brarovo.Data.V3 {
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Proxy for DiscountService covering discount periods, discount types and creation of an
    /// BraratroCard5 discount card type. One caller per remote method, each reused by the deferred,
    /// callback and task forms.
    /// </summary>
    internal class DiscountService : IDiscountService {

        /// <summary>
        /// Nine readonly callers, one per remote method. Each is assigned in the constructor and
        /// used by all three overloads of the matching public method. Adding an operation means a
        /// new field, its setup in the constructor, and three overloads.
        /// </summary>
        private readonly RemoteMethodCaller addDiscountPeriodCaller;
        private readonly RemoteMethodCaller addDiscountTypeCaller;
        private readonly RemoteMethodCaller createBraratroCard5DiscountCaller;
        private readonly RemoteMethodCaller createOrUpdateDiscountPeriodCaller;
        private readonly RemoteMethodCaller removeDiscountPeriodCaller;
        private readonly RemoteMethodCaller removeDiscountTypeCaller;
        private readonly RemoteMethodCaller restoreDiscountPeriodCaller;
        private readonly RemoteMethodCaller restoreDiscountTypeCaller;
        private readonly RemoteMethodCaller updateDiscountTypeCaller;

        /// <summary>
        /// The order of the AddArg calls fixes the order that the object arrays built below must
        /// follow. The remote names in the strings are the camelCase counterparts of the public
        /// method names, and they are literals, so renaming a C# method leaves the remote name
        /// untouched.
        /// </summary>
        internal DiscountService() {
            addDiscountPeriodCaller = new RemoteMethodCaller("DiscountService", "addDiscountPeriod");
            // Period and type records travel as ByValue wrappers. The type written here and the
            // overloads' parameter type name the same generic, because DiscountPeriod resolves to
            // Brarovo.Data.V3.DiscountPeriod inside this namespace.
            addDiscountPeriodCaller.AddArg("discountPeriod", typeof(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.DiscountPeriod>));
            addDiscountTypeCaller = new RemoteMethodCaller("DiscountService", "addDiscountType");
            addDiscountTypeCaller.AddArg("discountType", typeof(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.DiscountType>));
            createBraratroCard5DiscountCaller = new RemoteMethodCaller("DiscountService", "createBraratroCard5Discount");
            // There are three arguments, in this order: name, shortName, applyBeforeExcludedVat.
            // Every overload of CreateBraratroCard5Discount builds its array in the same order, so
            // a reorder here must be mirrored in all three arrays.
            createBraratroCard5DiscountCaller.AddArg("name", typeof(string));
            createBraratroCard5DiscountCaller.AddArg("shortName", typeof(string));
            createBraratroCard5DiscountCaller.AddArg("applyBeforeExcludedVat", typeof(bool));
            createOrUpdateDiscountPeriodCaller = new RemoteMethodCaller("DiscountService", "createOrUpdateDiscountPeriod");
            createOrUpdateDiscountPeriodCaller.AddArg("discountPeriod", typeof(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.DiscountPeriod>));
            removeDiscountPeriodCaller = new RemoteMethodCaller("DiscountService", "removeDiscountPeriod");
            // Ids are registered as Nullable<Guid>, matching the nullable parameters of the remove
            // and restore overloads, so a caller can pass null. Nothing in this class checks for
            // null before the call is made.
            removeDiscountPeriodCaller.AddArg("discountPeriodId", typeof(System.Nullable<System.Guid>));
            removeDiscountTypeCaller = new RemoteMethodCaller("DiscountService", "removeDiscountType");
            removeDiscountTypeCaller.AddArg("discountTypeId", typeof(System.Nullable<System.Guid>));
            restoreDiscountPeriodCaller = new RemoteMethodCaller("DiscountService", "restoreDiscountPeriod");
            restoreDiscountPeriodCaller.AddArg("discountPeriodId", typeof(System.Nullable<System.Guid>));
            restoreDiscountTypeCaller = new RemoteMethodCaller("DiscountService", "restoreDiscountType");
            restoreDiscountTypeCaller.AddArg("discountTypeId", typeof(System.Nullable<System.Guid>));
            updateDiscountTypeCaller = new RemoteMethodCaller("DiscountService", "updateDiscountType");
            updateDiscountTypeCaller.AddArg("discountType", typeof(Brarovo.Framework.Data.ByValue<Brarovo.Data.V3.DiscountType>));
        }

        /// <summary>
        /// Handler-free form: it builds the argument array and returns the IServiceMethodCall
        /// produced by CreateCall, typed to DiscountServiceResult. No handler, state or timeout is
        /// supplied at this point.
        /// </summary>
        public IServiceMethodCall<DiscountServiceResult> AddDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod> discountPeriod) {
            return addDiscountPeriodCaller.CreateCall<DiscountServiceResult>(new object[] { discountPeriod });
        }

        public IServiceMethodCall<DiscountServiceResult> AddDiscountType(Brarovo.Framework.Data.ByValue<DiscountType> discountType) {
            return addDiscountTypeCaller.CreateCall<DiscountServiceResult>(new object[] { discountType });
        }

        /// <summary>
        /// Returns a DiscountCardType rather than a DiscountServiceResult, unlike the add and
        /// update operations. For example, CreateBraratroCard5Discount("Gold", "G", true) yields
        /// the array { "Gold", "G", true }, lined up with name, shortName and
        /// applyBeforeExcludedVat as registered.
        /// </summary>
        public IServiceMethodCall<DiscountCardType> CreateBraratroCard5Discount(string name, string shortName, bool applyBeforeExcludedVat) {
            return createBraratroCard5DiscountCaller.CreateCall<DiscountCardType>(new object[] { name, shortName, applyBeforeExcludedVat });
        }

        /// <summary>
        /// Same argument shape and result type as AddDiscountPeriod, but bound to the
        /// createOrUpdateDiscountPeriod remote method.
        /// </summary>
        public IServiceMethodCall<DiscountServiceResult> CreateOrUpdateDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod> discountPeriod) {
            return createOrUpdateDiscountPeriodCaller.CreateCall<DiscountServiceResult>(new object[] { discountPeriod });
        }

        /// <summary>
        /// The remove and restore operations take only an id and are typed to return bool.
        /// </summary>
        public IServiceMethodCall<bool> RemoveDiscountPeriod(Nullable<Guid> discountPeriodId) {
            return removeDiscountPeriodCaller.CreateCall<bool>(new object[] { discountPeriodId });
        }

        public IServiceMethodCall<bool> RemoveDiscountType(Nullable<Guid> discountTypeId) {
            return removeDiscountTypeCaller.CreateCall<bool>(new object[] { discountTypeId });
        }

        public IServiceMethodCall<bool> RestoreDiscountPeriod(Nullable<Guid> discountPeriodId) {
            return restoreDiscountPeriodCaller.CreateCall<bool>(new object[] { discountPeriodId });
        }

        public IServiceMethodCall<bool> RestoreDiscountType(Nullable<Guid> discountTypeId) {
            return restoreDiscountTypeCaller.CreateCall<bool>(new object[] { discountTypeId });
        }

        public IServiceMethodCall<DiscountServiceResult> UpdateDiscountType(Brarovo.Framework.Data.ByValue<DiscountType> discountType) {
            return updateDiscountTypeCaller.CreateCall<DiscountServiceResult>(new object[] { discountType });
        }

        /// <summary>
        /// Callback form. The public signature takes errorHandler before resultHandler, but
        /// CallAsync receives them the other way round, with the result handler first. Keep this
        /// swap when editing or adding overloads.
        /// </summary>
        public void AddDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod> discountPeriod, AsyncErrorHandler errorHandler, System.Action<DiscountServiceResult> resultHandler) {
            addDiscountPeriodCaller.CallAsync<DiscountServiceResult>(new object[] { discountPeriod }, resultHandler, errorHandler);
        }

        public void AddDiscountType(Brarovo.Framework.Data.ByValue<DiscountType> discountType, AsyncErrorHandler errorHandler, System.Action<DiscountServiceResult> resultHandler) {
            addDiscountTypeCaller.CallAsync<DiscountServiceResult>(new object[] { discountType }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Builds the same three-argument array as the other CreateBraratroCard5Discount overloads;
        /// here resultHandler is typed to DiscountCardType.
        /// </summary>
        public void CreateBraratroCard5Discount(string name, string shortName, bool applyBeforeExcludedVat, AsyncErrorHandler errorHandler, System.Action<DiscountCardType> resultHandler) {
            createBraratroCard5DiscountCaller.CallAsync<DiscountCardType>(new object[] { name, shortName, applyBeforeExcludedVat }, resultHandler, errorHandler);
        }

        public void CreateOrUpdateDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod> discountPeriod, AsyncErrorHandler errorHandler, System.Action<DiscountServiceResult> resultHandler) {
            createOrUpdateDiscountPeriodCaller.CallAsync<DiscountServiceResult>(new object[] { discountPeriod }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Bool-returning callback forms for the id-based operations. The id goes into the array
        /// exactly as given, null included.
        /// </summary>
        public void RemoveDiscountPeriod(Nullable<Guid> discountPeriodId, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler) {
            removeDiscountPeriodCaller.CallAsync<bool>(new object[] { discountPeriodId }, resultHandler, errorHandler);
        }

        public void RemoveDiscountType(Nullable<Guid> discountTypeId, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler) {
            removeDiscountTypeCaller.CallAsync<bool>(new object[] { discountTypeId }, resultHandler, errorHandler);
        }

        public void RestoreDiscountPeriod(Nullable<Guid> discountPeriodId, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler) {
            restoreDiscountPeriodCaller.CallAsync<bool>(new object[] { discountPeriodId }, resultHandler, errorHandler);
        }

        public void RestoreDiscountType(Nullable<Guid> discountTypeId, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler) {
            restoreDiscountTypeCaller.CallAsync<bool>(new object[] { discountTypeId }, resultHandler, errorHandler);
        }

        public void UpdateDiscountType(Brarovo.Framework.Data.ByValue<DiscountType> discountType, AsyncErrorHandler errorHandler, System.Action<DiscountServiceResult> resultHandler) {
            updateDiscountTypeCaller.CallAsync<DiscountServiceResult>(new object[] { discountType }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form: passes the same array plus asyncState and requestTimeout to Call. Omitting
        /// requestTimeout leaves it null, and handling of a null timeout is left to Call.
        /// </summary>
        public Task<DiscountServiceResult> AddDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod> discountPeriod, object asyncState, TimeSpan? requestTimeout = default) {
            return addDiscountPeriodCaller.Call<DiscountServiceResult>(new object[] { discountPeriod }, asyncState, requestTimeout);
        }

        public Task<DiscountServiceResult> AddDiscountType(Brarovo.Framework.Data.ByValue<DiscountType> discountType, object asyncState, TimeSpan? requestTimeout = default) {
            return addDiscountTypeCaller.Call<DiscountServiceResult>(new object[] { discountType }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Returns Task&lt;DiscountCardType&gt;, with the arguments in registration order as in the
        /// other two forms.
        /// </summary>
        public Task<DiscountCardType> CreateBraratroCard5Discount(string name, string shortName, bool applyBeforeExcludedVat, object asyncState, TimeSpan? requestTimeout = default) {
            return createBraratroCard5DiscountCaller.Call<DiscountCardType>(new object[] { name, shortName, applyBeforeExcludedVat }, asyncState, requestTimeout);
        }

        public Task<DiscountServiceResult> CreateOrUpdateDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod> discountPeriod, object asyncState, TimeSpan? requestTimeout = default) {
            return createOrUpdateDiscountPeriodCaller.Call<DiscountServiceResult>(new object[] { discountPeriod }, asyncState, requestTimeout);
        }

        /// <summary>
        /// asyncState is handed to Call untouched, alongside the one-element id array.
        /// </summary>
        public Task<bool> RemoveDiscountPeriod(Nullable<Guid> discountPeriodId, object asyncState, TimeSpan? requestTimeout = default) {
            return removeDiscountPeriodCaller.Call<bool>(new object[] { discountPeriodId }, asyncState, requestTimeout);
        }

        public Task<bool> RemoveDiscountType(Nullable<Guid> discountTypeId, object asyncState, TimeSpan? requestTimeout = default) {
            return removeDiscountTypeCaller.Call<bool>(new object[] { discountTypeId }, asyncState, requestTimeout);
        }

        public Task<bool> RestoreDiscountPeriod(Nullable<Guid> discountPeriodId, object asyncState, TimeSpan? requestTimeout = default) {
            return restoreDiscountPeriodCaller.Call<bool>(new object[] { discountPeriodId }, asyncState, requestTimeout);
        }

        public Task<bool> RestoreDiscountType(Nullable<Guid> discountTypeId, object asyncState, TimeSpan? requestTimeout = default) {
            return restoreDiscountTypeCaller.Call<bool>(new object[] { discountTypeId }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Last of the nine Task overloads. Like the others, it adds no validation and only
        /// forwards to its caller.
        /// </summary>
        public Task<DiscountServiceResult> UpdateDiscountType(Brarovo.Framework.Data.ByValue<DiscountType> discountType, object asyncState, TimeSpan? requestTimeout = default) {
            return updateDiscountTypeCaller.Call<DiscountServiceResult>(new object[] { discountType }, asyncState, requestTimeout);
        }
    }
}

#pragma warning restore 1591
