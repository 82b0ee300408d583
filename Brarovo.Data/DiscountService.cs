/*
 * Forwards discount type and discount period operations to the remote discountType service. It can
 * add, update, remove and restore types and periods, and can create a discount card type. All nine
 * remote methods are set up once in the constructor, each with its own RemoteMethodCaller and
 * ordered argument list, and each is exposed as three overloads. CreateCall returns an
 * IServiceMethodCall, and CallAsync reports through a result callback and an AsyncErrorHandler.
 * Call returns a Task and also takes an async state and an optional timeout. If a remote signature
 * changes, the AddArg list and the argument order of all three overloads must be changed together.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;

    using NodaTime;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;

    class DiscountService : IDiscountService
    {
        /// <summary>
        /// There is one caller per remote method. All are readonly and assigned only in the
        /// constructor, so each set of overloads reuses the same instance.
        /// </summary>
        readonly RemoteMethodCaller addDiscountPeriodCaller;
        readonly RemoteMethodCaller addDiscountTypeCaller;
        readonly RemoteMethodCaller createBraratroCard5DiscountCaller;
        readonly RemoteMethodCaller createOrUpdateDiscountPeriodCaller;
        readonly RemoteMethodCaller removeDiscountPeriodCaller;
        readonly RemoteMethodCaller removeDiscountTypeCaller;
        readonly RemoteMethodCaller restoreDiscountPeriodCaller;
        readonly RemoteMethodCaller restoreDiscountTypeCaller;
        readonly RemoteMethodCaller updateDiscountTypeCaller;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create the service.
        /// </summary>
        internal DiscountService()
        {
            // Every caller here targets the same remote service name, discountType, including the
            // callers for discount periods. Only the method name tells them apart.
            addDiscountPeriodCaller = new RemoteMethodCaller("discountType", "addDiscountPeriod");
            // Entity arguments are registered as ByValue wrappers of DiscountPeriod or
            // DiscountType. The public signatures match this, so callers must pass the wrapper,
            // not the bare entity.
            addDiscountPeriodCaller.AddArg("discountPeriod", typeof(Brarovo.Framework.Data.ByValue<DiscountPeriod >));
            addDiscountTypeCaller = new RemoteMethodCaller("discountType", "addDiscountType");
            addDiscountTypeCaller.AddArg("discountType", typeof(Brarovo.Framework.Data.ByValue<DiscountType >));
            createBraratroCard5DiscountCaller = new RemoteMethodCaller("discountType", "createBraratroCard5Discount");
            // createBraratroCard5Discount takes three arguments, registered in the order name,
            // shortName, applyBeforeExcludedVat. The CreateCall arguments and the object arrays
            // below pass them in that same order.
            createBraratroCard5DiscountCaller.AddArg("name", typeof(string));
            createBraratroCard5DiscountCaller.AddArg("shortName", typeof(string));
            createBraratroCard5DiscountCaller.AddArg("applyBeforeExcludedVat", typeof(bool));
            createOrUpdateDiscountPeriodCaller = new RemoteMethodCaller("discountType", "createOrUpdateDiscountPeriod");
            createOrUpdateDiscountPeriodCaller.AddArg("discountPeriod", typeof(Brarovo.Framework.Data.ByValue<DiscountPeriod >));
            removeDiscountPeriodCaller = new RemoteMethodCaller("discountType", "removeDiscountPeriod");
            // Remove and restore calls identify their target by a nullable Guid, which is passed
            // through unchanged. A null id is forwarded as is.
            removeDiscountPeriodCaller.AddArg("discountPeriodId", typeof(Guid?));
            removeDiscountTypeCaller = new RemoteMethodCaller("discountType", "removeDiscountType");
            removeDiscountTypeCaller.AddArg("discountTypeId", typeof(Guid?));
            restoreDiscountPeriodCaller = new RemoteMethodCaller("discountType", "restoreDiscountPeriod");
            restoreDiscountPeriodCaller.AddArg("discountPeriodId", typeof(Guid?));
            restoreDiscountTypeCaller = new RemoteMethodCaller("discountType", "restoreDiscountType");
            restoreDiscountTypeCaller.AddArg("discountTypeId", typeof(Guid?));
            updateDiscountTypeCaller = new RemoteMethodCaller("discountType", "updateDiscountType");
            updateDiscountTypeCaller.AddArg("discountType", typeof(Brarovo.Framework.Data.ByValue<DiscountType >));
        }

        /// <summary>
        /// Add, create-or-update and update operations return a DiscountServiceResult. Remove and
        /// restore operations return bool.
        /// </summary>
        public IServiceMethodCall< DiscountServiceResult > AddDiscountPeriod( Brarovo.Framework.Data.ByValue<DiscountPeriod > discountPeriod)
        {
            return addDiscountPeriodCaller.CreateCall<DiscountServiceResult >(discountPeriod);
        }

        /// <summary>
        /// AddDiscountType and UpdateDiscountType take the same ByValue&lt;DiscountType&gt;
        /// argument and return the same result type. Only the remote method name differs:
        /// addDiscountType or updateDiscountType.
        /// </summary>
        public IServiceMethodCall< DiscountServiceResult > AddDiscountType( Brarovo.Framework.Data.ByValue<DiscountType > discountType)
        {
            return addDiscountTypeCaller.CreateCall<DiscountServiceResult >(discountType);
        }

        /// <summary>
        /// Unlike the other methods, this one returns the DiscountCardType produced by the remote
        /// method.
        /// </summary>
        public IServiceMethodCall< DiscountCardType > CreateBraratroCard5Discount( string name, string shortName, bool applyBeforeExcludedVat)
        {
            return createBraratroCard5DiscountCaller.CreateCall<DiscountCardType >(name, shortName, applyBeforeExcludedVat);
        }

        /// <summary>
        /// CreateOrUpdateDiscountPeriod has the same argument and result types as AddDiscountPeriod
        /// but calls createOrUpdateDiscountPeriod instead.
        /// </summary>
        public IServiceMethodCall< DiscountServiceResult > CreateOrUpdateDiscountPeriod( Brarovo.Framework.Data.ByValue<DiscountPeriod > discountPeriod)
        {
            return createOrUpdateDiscountPeriodCaller.CreateCall<DiscountServiceResult >(discountPeriod);
        }

        /// <summary>
        /// RemoveDiscountPeriod and RestoreDiscountPeriod take the same kind of id argument but go
        /// to different remote methods through separate callers.
        /// </summary>
        public IServiceMethodCall< bool > RemoveDiscountPeriod( Guid? discountPeriodId)
        {
            return removeDiscountPeriodCaller.CreateCall<bool >(discountPeriodId);
        }

        public IServiceMethodCall< bool > RemoveDiscountType( Guid? discountTypeId)
        {
            return removeDiscountTypeCaller.CreateCall<bool >(discountTypeId);
        }

        public IServiceMethodCall< bool > RestoreDiscountPeriod( Guid? discountPeriodId)
        {
            return restoreDiscountPeriodCaller.CreateCall<bool >(discountPeriodId);
        }

        /// <summary>
        /// Each bool result is the remote method's return value; this class does not interpret it.
        /// </summary>
        public IServiceMethodCall< bool > RestoreDiscountType( Guid? discountTypeId)
        {
            return restoreDiscountTypeCaller.CreateCall<bool >(discountTypeId);
        }

        public IServiceMethodCall< DiscountServiceResult > UpdateDiscountType( Brarovo.Framework.Data.ByValue<DiscountType > discountType)
        {
            return updateDiscountTypeCaller.CreateCall<DiscountServiceResult >(discountType);
        }


        /// <summary>
        /// Callback overloads return nothing. The result is delivered to resultHandler and errors
        /// go to errorHandler, in whatever way CallAsync dispatches them.
        /// </summary>
        public void AddDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod > discountPeriod, AsyncErrorHandler errorHandler, Action< DiscountServiceResult > resultHandler)
        {
            addDiscountPeriodCaller.CallAsync<DiscountServiceResult >(new object[]{discountPeriod}, resultHandler, errorHandler);
        }

        public void AddDiscountType(Brarovo.Framework.Data.ByValue<DiscountType > discountType, AsyncErrorHandler errorHandler, Action< DiscountServiceResult > resultHandler)
        {
            addDiscountTypeCaller.CallAsync<DiscountServiceResult >(new object[]{discountType}, resultHandler, errorHandler);
        }

        public void CreateBraratroCard5Discount(string name, string shortName, bool applyBeforeExcludedVat, AsyncErrorHandler errorHandler, Action< DiscountCardType > resultHandler)
        {
            // Arguments are passed by position, so the array order name, shortName,
            // applyBeforeExcludedVat must match the AddArg order in the constructor.
            createBraratroCard5DiscountCaller.CallAsync<DiscountCardType >(new object[]{name, shortName, applyBeforeExcludedVat}, resultHandler, errorHandler);
        }

        public void CreateOrUpdateDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod > discountPeriod, AsyncErrorHandler errorHandler, Action< DiscountServiceResult > resultHandler)
        {
            createOrUpdateDiscountPeriodCaller.CallAsync<DiscountServiceResult >(new object[]{discountPeriod}, resultHandler, errorHandler);
        }

        public void RemoveDiscountPeriod(Guid? discountPeriodId, AsyncErrorHandler errorHandler, Action< bool > resultHandler)
        {
            // The nullable id is boxed into the array, so a null Guid? becomes a null element.
            removeDiscountPeriodCaller.CallAsync<bool >(new object[]{discountPeriodId}, resultHandler, errorHandler);
        }

        public void RemoveDiscountType(Guid? discountTypeId, AsyncErrorHandler errorHandler, Action< bool > resultHandler)
        {
            removeDiscountTypeCaller.CallAsync<bool >(new object[]{discountTypeId}, resultHandler, errorHandler);
        }

        public void RestoreDiscountPeriod(Guid? discountPeriodId, AsyncErrorHandler errorHandler, Action< bool > resultHandler)
        {
            restoreDiscountPeriodCaller.CallAsync<bool >(new object[]{discountPeriodId}, resultHandler, errorHandler);
        }

        public void RestoreDiscountType(Guid? discountTypeId, AsyncErrorHandler errorHandler, Action< bool > resultHandler)
        {
            restoreDiscountTypeCaller.CallAsync<bool >(new object[]{discountTypeId}, resultHandler, errorHandler);
        }

        public void UpdateDiscountType(Brarovo.Framework.Data.ByValue<DiscountType > discountType, AsyncErrorHandler errorHandler, Action< DiscountServiceResult > resultHandler)
        {
            // As in every callback overload here, the argument is wrapped in a new object array on
            // each call.
            updateDiscountTypeCaller.CallAsync<DiscountServiceResult >(new object[]{discountType}, resultHandler, errorHandler);
        }



        /// <summary>
        /// Task overloads pass asyncState to Call together with requestTimeout. requestTimeout is
        /// null when the caller omits it.
        /// </summary>
        public Task< DiscountServiceResult > AddDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod > discountPeriod, object asyncState, TimeSpan? requestTimeout = null)
        {
            return addDiscountPeriodCaller.Call< DiscountServiceResult >(new object[]{discountPeriod}, asyncState, requestTimeout);
        }
        public Task< DiscountServiceResult > AddDiscountType(Brarovo.Framework.Data.ByValue<DiscountType > discountType, object asyncState, TimeSpan? requestTimeout = null)
        {
            return addDiscountTypeCaller.Call< DiscountServiceResult >(new object[]{discountType}, asyncState, requestTimeout);
        }
        public Task< DiscountCardType > CreateBraratroCard5Discount(string name, string shortName, bool applyBeforeExcludedVat, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Uses the same positional order as the other two overloads of this method.
            return createBraratroCard5DiscountCaller.Call< DiscountCardType >(new object[]{name, shortName, applyBeforeExcludedVat}, asyncState, requestTimeout);
        }
        public Task< DiscountServiceResult > CreateOrUpdateDiscountPeriod(Brarovo.Framework.Data.ByValue<DiscountPeriod > discountPeriod, object asyncState, TimeSpan? requestTimeout = null)
        {
            return createOrUpdateDiscountPeriodCaller.Call< DiscountServiceResult >(new object[]{discountPeriod}, asyncState, requestTimeout);
        }
        public Task< bool > RemoveDiscountPeriod(Guid? discountPeriodId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return removeDiscountPeriodCaller.Call< bool >(new object[]{discountPeriodId}, asyncState, requestTimeout);
        }
        public Task< bool > RemoveDiscountType(Guid? discountTypeId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return removeDiscountTypeCaller.Call< bool >(new object[]{discountTypeId}, asyncState, requestTimeout);
        }
        public Task< bool > RestoreDiscountPeriod(Guid? discountPeriodId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return restoreDiscountPeriodCaller.Call< bool >(new object[]{discountPeriodId}, asyncState, requestTimeout);
        }
        public Task< bool > RestoreDiscountType(Guid? discountTypeId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return restoreDiscountTypeCaller.Call< bool >(new object[]{discountTypeId}, asyncState, requestTimeout);
        }
        /// <summary>
        /// This is the last Task overload. Like the rest, it matches its CreateCall and CallAsync
        /// counterparts one to one.
        /// </summary>
        public Task< DiscountServiceResult > UpdateDiscountType(Brarovo.Framework.Data.ByValue<DiscountType > discountType, object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateDiscountTypeCaller.Call< DiscountServiceResult >(new object[]{discountType}, asyncState, requestTimeout);
        }
    }
}
