/*
 * Declares server calls that manage discount periods and discount types: adding, creating or
 * updating, updating, removing and restoring them. There is also a call that creates a discount
 * card type from a name, a short name and a VAT flag. Every operation exists in a Task form with
 * asyncState and optional requestTimeout, an IServiceMethodCall form and a callback form. Adds and
 * updates take entities wrapped in ByValue and answer with a DiscountServiceResult, while removes
 * and restores take a nullable id and answer with a bool.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IDiscountService
    {
        /// <summary>
        /// The outcome comes back as a DiscountServiceResult object, not the bool used by the
        /// remove and restore calls.
        /// </summary>
        System.Threading.Tasks.Task<DiscountServiceResult> AddDiscountPeriod(ByValue<DiscountPeriod> discountPeriod, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DiscountServiceResult> AddDiscountPeriod(ByValue<DiscountPeriod> discountPeriod);

        void AddDiscountPeriod(ByValue<DiscountPeriod> discountPeriod, AsyncErrorHandler errorHandler, Action<DiscountServiceResult> resultHandler);


        System.Threading.Tasks.Task<DiscountServiceResult> AddDiscountType(ByValue<DiscountType> discountType, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DiscountServiceResult> AddDiscountType(ByValue<DiscountType> discountType);

        void AddDiscountType(ByValue<DiscountType> discountType, AsyncErrorHandler errorHandler, Action<DiscountServiceResult> resultHandler);


        /// <summary>
        /// Unlike the rest, this call takes plain strings and a bool instead of a ByValue entity,
        /// and it returns a DiscountCardType rather than a DiscountServiceResult.
        /// </summary>
        System.Threading.Tasks.Task<DiscountCardType> CreateBraratroCard5Discount(string name, string shortName, bool applyBeforeExcludedVat, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DiscountCardType> CreateBraratroCard5Discount(string name, string shortName, bool applyBeforeExcludedVat);

        void CreateBraratroCard5Discount(string name, string shortName, bool applyBeforeExcludedVat, AsyncErrorHandler errorHandler, Action<DiscountCardType> resultHandler);


        /// <summary>
        /// Periods have both an add call and a create-or-update call with the same ByValue input,
        /// whereas types have separate add and update calls.
        /// </summary>
        System.Threading.Tasks.Task<DiscountServiceResult> CreateOrUpdateDiscountPeriod(ByValue<DiscountPeriod> discountPeriod, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DiscountServiceResult> CreateOrUpdateDiscountPeriod(ByValue<DiscountPeriod> discountPeriod);

        void CreateOrUpdateDiscountPeriod(ByValue<DiscountPeriod> discountPeriod, AsyncErrorHandler errorHandler, Action<DiscountServiceResult> resultHandler);


        /// <summary>
        /// Pairs with RestoreDiscountPeriod, which takes the same nullable period id and also
        /// returns a bool.
        /// </summary>
        System.Threading.Tasks.Task<bool> RemoveDiscountPeriod(Nullable<System.Guid> discountPeriodId, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<bool> RemoveDiscountPeriod(Nullable<System.Guid> discountPeriodId);

        void RemoveDiscountPeriod(Nullable<System.Guid> discountPeriodId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);


        /// <summary>
        /// For removals the bool result is the only outcome signal; no DiscountServiceResult is
        /// returned.
        /// </summary>
        System.Threading.Tasks.Task<bool> RemoveDiscountType(Nullable<System.Guid> discountTypeId, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<bool> RemoveDiscountType(Nullable<System.Guid> discountTypeId);

        void RemoveDiscountType(Nullable<System.Guid> discountTypeId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);


        System.Threading.Tasks.Task<bool> RestoreDiscountPeriod(Nullable<System.Guid> discountPeriodId, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<bool> RestoreDiscountPeriod(Nullable<System.Guid> discountPeriodId);

        void RestoreDiscountPeriod(Nullable<System.Guid> discountPeriodId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);


        System.Threading.Tasks.Task<bool> RestoreDiscountType(Nullable<System.Guid> discountTypeId, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<bool> RestoreDiscountType(Nullable<System.Guid> discountTypeId);

        void RestoreDiscountType(Nullable<System.Guid> discountTypeId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);


        /// <summary>
        /// Takes the same ByValue&lt;DiscountType&gt; as AddDiscountType, so one object shape
        /// serves both the add and the update.
        /// </summary>
        System.Threading.Tasks.Task<DiscountServiceResult> UpdateDiscountType(ByValue<DiscountType> discountType, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DiscountServiceResult> UpdateDiscountType(ByValue<DiscountType> discountType);

        void UpdateDiscountType(ByValue<DiscountType> discountType, AsyncErrorHandler errorHandler, Action<DiscountServiceResult> resultHandler);
    }
}
