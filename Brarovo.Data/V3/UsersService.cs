/*
 * Forwards user and discount-card operations to the remote UsersService: creating, updating,
 * deleting and undeleting cards, creating and updating users, marking a user deleted, and
 * generating two kinds of PIN strings. The constructor builds one RemoteMethodCaller per operation
 * from the service and method name and registers each argument's name and type. Every public
 * method then only forwards its arguments to the matching caller in one of three shapes:
 * CreateCall returning an IServiceMethodCall, CallAsync with result and error handlers, or Call
 * returning a Task that takes asyncState and an optional timeout. The readonly callers are shared
 * by all three shapes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;



using Brarovo.Framework.Common.XmlSerialization;


using Brarovo.Framework.Attributes.XmlSerialization;
using Brarovo.Framework.Data;

using Brarovo.Framework.Common;

#pragma warning disable CS0067 // Неиспользуемые события
#pragma warning disable CS0169 // Неиспользуемые поля
namespace Brarovo.Data.V3
{
    internal class UsersService : IUsersService
    {
        #region Client Methods

        /// <summary>
        /// There is one caller per remote UsersService operation. Each is created and given its
        /// argument list once in the constructor and is shared by the three call shapes of that
        /// operation.
        /// </summary>
        private readonly RemoteMethodCaller createDiscountCardCaller;
        private readonly RemoteMethodCaller createUserCaller;
        private readonly RemoteMethodCaller deleteDiscountCardCaller;
        private readonly RemoteMethodCaller deleteDiscountCardsCaller;
        private readonly RemoteMethodCaller generateExternalPinCaller;
        private readonly RemoteMethodCaller generatePinCodeCaller;
        private readonly RemoteMethodCaller setUserDeletedCaller;
        private readonly RemoteMethodCaller undeleteDiscountCardCaller;
        private readonly RemoteMethodCaller updateDiscountCardCaller;
        private readonly RemoteMethodCaller updateUserCaller;
        private readonly RemoteMethodCaller updateUsersCaller;

        /// <summary>
        /// The order of AddArg calls defines the expected argument positions. For example,
        /// setUserDeleted registers user then deleted, and the SetUserDeleted overloads pass {
        /// user, deleted } in that order.
        /// </summary>
        internal UsersService()
        {
			createDiscountCardCaller = new RemoteMethodCaller("UsersService", "createDiscountCard");
			// Create and update operations register ByValue wrappers, and the matching methods
			// take the same wrapper types. Delete, undelete and setUserDeleted register the plain
			// entity type instead, so the type given to AddArg follows each method's parameter
			// type.
			createDiscountCardCaller.AddArg("card", typeof(ByValue<DiscountCard>));
			createUserCaller = new RemoteMethodCaller("UsersService", "createUser");
			createUserCaller.AddArg("user", typeof(ByValue<User>));
			deleteDiscountCardCaller = new RemoteMethodCaller("UsersService", "deleteDiscountCard");
			deleteDiscountCardCaller.AddArg("card", typeof(DiscountCard));
			deleteDiscountCardsCaller = new RemoteMethodCaller("UsersService", "deleteDiscountCards");
			// Batch operations register the whole list as one argument, so a list travels as a
			// single element of the argument array rather than being spread across it.
			deleteDiscountCardsCaller.AddArg("cards", typeof(List<DiscountCard>));
			// generateExternalPin and generatePinCode get no AddArg calls, and their wrappers pass
			// no arguments or an empty array.
			generateExternalPinCaller = new RemoteMethodCaller("UsersService", "generateExternalPin");
			generatePinCodeCaller = new RemoteMethodCaller("UsersService", "generatePinCode");
			setUserDeletedCaller = new RemoteMethodCaller("UsersService", "setUserDeleted");
			setUserDeletedCaller.AddArg("user", typeof(User));
			setUserDeletedCaller.AddArg("deleted", typeof(System.Boolean));
			undeleteDiscountCardCaller = new RemoteMethodCaller("UsersService", "undeleteDiscountCard");
			undeleteDiscountCardCaller.AddArg("card", typeof(DiscountCard));
			updateDiscountCardCaller = new RemoteMethodCaller("UsersService", "updateDiscountCard");
			updateDiscountCardCaller.AddArg("card", typeof(ByValue<DiscountCard>));
			updateUserCaller = new RemoteMethodCaller("UsersService", "updateUser");
			updateUserCaller.AddArg("user", typeof(ByValue<User>));
			updateUsersCaller = new RemoteMethodCaller("UsersService", "updateUsers");
			// updateUsers registers a list of ByValue<User>, unlike deleteDiscountCards, which
			// registers a list of plain DiscountCard.
			updateUsersCaller.AddArg("users", typeof(List<ByValue<User>>));
        }

        #region IUsersService implementation

        /// <summary>
        /// This only hands the card to CreateCall and returns its call object. The result type
        /// asked for is DiscountCard, while the update and delete variants ask for Object.
        /// </summary>
        public IServiceMethodCall<DiscountCard> CreateDiscountCard(ByValue<DiscountCard> card)
        {
            return createDiscountCardCaller.CreateCall<DiscountCard>(card);
        }

        /// <summary>
        /// CreateUser and UpdateUser both yield UserWithValidationInfo, whereas SetUserDeleted
        /// yields UserValidationInfo alone.
        /// </summary>
        public IServiceMethodCall<UserWithValidationInfo> CreateUser(ByValue<User> user)
        {
            return createUserCaller.CreateCall<UserWithValidationInfo>(user);
        }

        /// <summary>
        /// Operations with no result use Object as the type argument in this shape.
        /// </summary>
        public IServiceMethodCall<System.Object> DeleteDiscountCard(DiscountCard card)
        {
            return deleteDiscountCardCaller.CreateCall<System.Object>(card);
        }

        public IServiceMethodCall<System.Object> DeleteDiscountCards(List<DiscountCard> cards)
        {
            return deleteDiscountCardsCaller.CreateCall<System.Object>(cards);
        }

        public IServiceMethodCall<System.String> GenerateExternalPin()
        {
            return generateExternalPinCaller.CreateCall<System.String>();
        }

        public IServiceMethodCall<System.String> GeneratePinCode()
        {
            return generatePinCodeCaller.CreateCall<System.String>();
        }

        /// <summary>
        /// The Boolean flag travels as the second argument, and false goes through the same remote
        /// operation as true.
        /// </summary>
        public IServiceMethodCall<UserValidationInfo> SetUserDeleted(User user, System.Boolean deleted)
        {
            return setUserDeletedCaller.CreateCall<UserValidationInfo>(user, deleted);
        }

        public IServiceMethodCall<System.Object> UndeleteDiscountCard(DiscountCard card)
        {
            return undeleteDiscountCardCaller.CreateCall<System.Object>(card);
        }

        public IServiceMethodCall<System.Object> UpdateDiscountCard(ByValue<DiscountCard> card)
        {
            return updateDiscountCardCaller.CreateCall<System.Object>(card);
        }

        public IServiceMethodCall<UserWithValidationInfo> UpdateUser(ByValue<User> user)
        {
            return updateUserCaller.CreateCall<UserWithValidationInfo>(user);
        }

        public IServiceMethodCall<System.Object> UpdateUsers(List<ByValue<User>> users)
        {
            return updateUsersCaller.CreateCall<System.Object>(users);
        }

        #endregion

        #region IUsersServiceAsync implementation

        /// <summary>
        /// In the callback shape, the arguments are boxed into an object array in registration
        /// order. That array goes to CallAsync with the result handler before the error handler,
        /// which is the reverse of this method's own parameter order.
        /// </summary>
        public void CreateDiscountCard(ByValue<DiscountCard> card, AsyncErrorHandler errorHandler, Action<DiscountCard> resultHandler)
        {
            createDiscountCardCaller.CallAsync<DiscountCard>(new object[] { card }, resultHandler, errorHandler);
        }

        public void CreateUser(ByValue<User> user, AsyncErrorHandler errorHandler, Action<UserWithValidationInfo> resultHandler)
        {
            createUserCaller.CallAsync<UserWithValidationInfo>(new object[] { user }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Operations without a result use the non-generic CallAsync with a plain Action, so the
        /// success callback receives no value.
        /// </summary>
        public void DeleteDiscountCard(DiscountCard card, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            deleteDiscountCardCaller.CallAsync(new object[] { card }, resultHandler, errorHandler);
        }

        public void DeleteDiscountCards(List<DiscountCard> cards, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            deleteDiscountCardsCaller.CallAsync(new object[] { cards }, resultHandler, errorHandler);
        }

        public void GenerateExternalPin(AsyncErrorHandler errorHandler, Action<System.String> resultHandler)
        {
            // An empty array is passed for operations that registered no arguments.
            generateExternalPinCaller.CallAsync<System.String>(new object[0], resultHandler, errorHandler);
        }

        public void GeneratePinCode(AsyncErrorHandler errorHandler, Action<System.String> resultHandler)
        {
            generatePinCodeCaller.CallAsync<System.String>(new object[0], resultHandler, errorHandler);
        }

        public void SetUserDeleted(User user, System.Boolean deleted, AsyncErrorHandler errorHandler, Action<UserValidationInfo> resultHandler)
        {
            // The bool is boxed into the array alongside the user, and it has to stay in second
            // position to match the constructor's registration.
            setUserDeletedCaller.CallAsync<UserValidationInfo>(new object[] { user, deleted }, resultHandler, errorHandler);
        }

        public void UndeleteDiscountCard(DiscountCard card, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            undeleteDiscountCardCaller.CallAsync(new object[] { card }, resultHandler, errorHandler);
        }

        public void UpdateDiscountCard(ByValue<DiscountCard> card, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateDiscountCardCaller.CallAsync(new object[] { card }, resultHandler, errorHandler);
        }

        public void UpdateUser(ByValue<User> user, AsyncErrorHandler errorHandler, Action<UserWithValidationInfo> resultHandler)
        {
            updateUserCaller.CallAsync<UserWithValidationInfo>(new object[] { user }, resultHandler, errorHandler);
        }

        public void UpdateUsers(List<ByValue<User>> users, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateUsersCaller.CallAsync(new object[] { users }, resultHandler, errorHandler);
        }
       

        #endregion

        #region IUsersServiceTaped implementation

        /// <summary>
        /// In the Task shape, the same argument arrays go to Call together with the caller-supplied
        /// asyncState and an optional timeout. A null timeout is forwarded unchanged.
        /// </summary>
        public Task<DiscountCard> CreateDiscountCard(ByValue<DiscountCard> card, object asyncState, TimeSpan? requestTimeout = null)
        {
            return createDiscountCardCaller.Call<DiscountCard>(new object[] { card }, asyncState, requestTimeout);
        }

        public Task<UserWithValidationInfo> CreateUser(ByValue<User> user, object asyncState, TimeSpan? requestTimeout = null)
        {
            return createUserCaller.Call<UserWithValidationInfo>(new object[] { user }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Operations without a result return Task&lt;Object&gt; here instead of a plain Task.
        /// </summary>
        public Task<System.Object> DeleteDiscountCard(DiscountCard card, object asyncState, TimeSpan? requestTimeout = null)
        {
            return deleteDiscountCardCaller.Call<System.Object>(new object[] { card }, asyncState, requestTimeout);
        }

        public Task<System.Object> DeleteDiscountCards(List<DiscountCard> cards, object asyncState, TimeSpan? requestTimeout = null)
        {
            return deleteDiscountCardsCaller.Call<System.Object>(new object[] { cards }, asyncState, requestTimeout);
        }

        public Task<System.String> GenerateExternalPin(object asyncState, TimeSpan? requestTimeout = null)
        {
            return generateExternalPinCaller.Call<System.String>(new object[0], asyncState, requestTimeout);
        }

        public Task<System.String> GeneratePinCode(object asyncState, TimeSpan? requestTimeout = null)
        {
            return generatePinCodeCaller.Call<System.String>(new object[0], asyncState, requestTimeout);
        }

        public Task<UserValidationInfo> SetUserDeleted(User user, System.Boolean deleted, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setUserDeletedCaller.Call<UserValidationInfo>(new object[] { user, deleted }, asyncState, requestTimeout);
        }

        public Task<System.Object> UndeleteDiscountCard(DiscountCard card, object asyncState, TimeSpan? requestTimeout = null)
        {
            return undeleteDiscountCardCaller.Call<System.Object>(new object[] { card }, asyncState, requestTimeout);
        }

        public Task<System.Object> UpdateDiscountCard(ByValue<DiscountCard> card, object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateDiscountCardCaller.Call<System.Object>(new object[] { card }, asyncState, requestTimeout);
        }

        public Task<UserWithValidationInfo> UpdateUser(ByValue<User> user, object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateUserCaller.Call<UserWithValidationInfo>(new object[] { user }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The whole list is one element of the array, which matches the single users argument
        /// registered in the constructor.
        /// </summary>
        public Task<System.Object> UpdateUsers(List<ByValue<User>> users, object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateUsersCaller.Call<System.Object>(new object[] { users }, asyncState, requestTimeout);
        }

        #endregion

        #endregion
    }
}
