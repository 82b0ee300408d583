/*
 * Wraps eleven remote methods of the "users" service: creating, updating, deleting and undeleting
 * discount cards, creating and updating users, setting a user's deleted flag, and generating a PIN
 * code or an external PIN. The constructor builds one RemoteMethodCaller per method and registers
 * its argument names and types. Every public method only packs its parameters into an object array
 * and hands it to the matching caller. Each operation comes in three forms: one returns an
 * IServiceMethodCall, one reports through an AsyncErrorHandler and an Action, and one returns a
 * Task with an asyncState and an optional timeout.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common.Service;
using Brarovo.Data;

namespace Brarovo.Data {
    
    internal class UsersService : IUsersService {
        
        /// <summary>
        /// Each field is the caller for one remote method, set once in the constructor and then
        /// shared by that method's three call forms, so the forms use the same argument names and
        /// types.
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
        /// All eleven callers are built with the same first string, "users", and a camel-case
        /// method name that matches the C# method it serves. The argument names registered here are
        /// in the order the public methods later fill their arrays.
        /// </summary>
        internal UsersService() {
            this.createDiscountCardCaller = new RemoteMethodCaller("users", "createDiscountCard");
            // Create and update calls register their card or user as ByValue<T>, the same wrapped
            // type the matching public methods take as parameters.
            this.createDiscountCardCaller.AddArg("card", typeof(Brarovo.Framework.Data.ByValue<DiscountCard>));
            this.createUserCaller = new RemoteMethodCaller("users", "createUser");
            this.createUserCaller.AddArg("user", typeof(Brarovo.Framework.Data.ByValue<User>));
            this.deleteDiscountCardCaller = new RemoteMethodCaller("users", "deleteDiscountCard");
            // Delete and undelete register the plain DiscountCard instead, so DeleteDiscountCard
            // and UndeleteDiscountCard take the card unwrapped.
            this.deleteDiscountCardCaller.AddArg("card", typeof(DiscountCard));
            this.deleteDiscountCardsCaller = new RemoteMethodCaller("users", "deleteDiscountCards");
            // The two bulk methods wrap their elements differently: deleteDiscountCards takes a
            // List<DiscountCard>, while updateUsers takes a List of ByValue<User>.
            this.deleteDiscountCardsCaller.AddArg("cards", typeof(List<DiscountCard>));
            // Neither PIN generator registers an argument, and every call to them passes an empty
            // array.
            this.generateExternalPinCaller = new RemoteMethodCaller("users", "generateExternalPin");
            this.generatePinCodeCaller = new RemoteMethodCaller("users", "generatePinCode");
            this.setUserDeletedCaller = new RemoteMethodCaller("users", "setUserDeleted");
            // setUserDeleted is the only caller here with two arguments, user then deleted, and
            // the SetUserDeleted arrays follow that order.
            this.setUserDeletedCaller.AddArg("user", typeof(User));
            this.setUserDeletedCaller.AddArg("deleted", typeof(bool));
            this.undeleteDiscountCardCaller = new RemoteMethodCaller("users", "undeleteDiscountCard");
            this.undeleteDiscountCardCaller.AddArg("card", typeof(DiscountCard));
            this.updateDiscountCardCaller = new RemoteMethodCaller("users", "updateDiscountCard");
            this.updateDiscountCardCaller.AddArg("card", typeof(Brarovo.Framework.Data.ByValue<DiscountCard>));
            this.updateUserCaller = new RemoteMethodCaller("users", "updateUser");
            this.updateUserCaller.AddArg("user", typeof(Brarovo.Framework.Data.ByValue<User>));
            this.updateUsersCaller = new RemoteMethodCaller("users", "updateUsers");
            this.updateUsersCaller.AddArg("users", typeof(List<Brarovo.Framework.Data.ByValue<User>>));
        }
        
        /// <summary>
        /// Builds the call from the card exactly as given; the result type DiscountCard comes from
        /// the type argument passed to CreateCall.
        /// </summary>
        public IServiceMethodCall<DiscountCard> CreateDiscountCard(Brarovo.Framework.Data.ByValue<DiscountCard> card) {
            return this.createDiscountCardCaller.CreateCall<DiscountCard>(new object[] { card });
        }
        
        /// <summary>
        /// CreateUser and UpdateUser yield UserWithValidationInfo, while SetUserDeleted yields
        /// UserValidationInfo; these are two different types.
        /// </summary>
        public IServiceMethodCall<UserWithValidationInfo> CreateUser(Brarovo.Framework.Data.ByValue<User> user) {
            return this.createUserCaller.CreateCall<UserWithValidationInfo>(new object[] { user });
        }
        
        /// <summary>
        /// Methods with no result are typed as object here and in the Task forms, and take a plain
        /// Action with no value in the callback form.
        /// </summary>
        public IServiceMethodCall<object> DeleteDiscountCard(DiscountCard card) {
            return this.deleteDiscountCardCaller.CreateCall<object>(new object[] { card });
        }
        
        public IServiceMethodCall<object> DeleteDiscountCards(List<DiscountCard> cards) {
            return this.deleteDiscountCardsCaller.CreateCall<object>(new object[] { cards });
        }
        
        /// <summary>
        /// Both generators return their value as a string, and the empty array matches the empty
        /// argument list registered for them.
        /// </summary>
        public IServiceMethodCall<string> GenerateExternalPin() {
            return this.generateExternalPinCaller.CreateCall<string>(new object[0]);
        }
        
        public IServiceMethodCall<string> GeneratePinCode() {
            return this.generatePinCodeCaller.CreateCall<string>(new object[0]);
        }
        
        /// <summary>
        /// The array holds user then deleted, the same order as the two names registered in the
        /// constructor.
        /// </summary>
        public IServiceMethodCall<UserValidationInfo> SetUserDeleted(User user, bool deleted) {
            return this.setUserDeletedCaller.CreateCall<UserValidationInfo>(new object[] { user, deleted });
        }
        
        public IServiceMethodCall<object> UndeleteDiscountCard(DiscountCard card) {
            return this.undeleteDiscountCardCaller.CreateCall<object>(new object[] { card });
        }
        
        public IServiceMethodCall<object> UpdateDiscountCard(Brarovo.Framework.Data.ByValue<DiscountCard> card) {
            return this.updateDiscountCardCaller.CreateCall<object>(new object[] { card });
        }
        
        public IServiceMethodCall<UserWithValidationInfo> UpdateUser(Brarovo.Framework.Data.ByValue<User> user) {
            return this.updateUserCaller.CreateCall<UserWithValidationInfo>(new object[] { user });
        }
        
        /// <summary>
        /// The whole list is the single array element, matching the one "users" argument registered
        /// as a List of ByValue&lt;User&gt;; it is not spread into several arguments.
        /// </summary>
        public IServiceMethodCall<object> UpdateUsers(List<Brarovo.Framework.Data.ByValue<User>> users) {
            return this.updateUsersCaller.CreateCall<object>(new object[] { users });
        }
        /// <summary>
        /// The callback forms hand resultHandler before errorHandler to CallAsync, the reverse of
        /// their own parameter order, so keep that swap when adding a method.
        /// </summary>
        public void CreateDiscountCard(Brarovo.Framework.Data.ByValue<DiscountCard> card, AsyncErrorHandler errorHandler, Action<DiscountCard> resultHandler) {
            this.createDiscountCardCaller.CallAsync<DiscountCard>(new object[] { card }, resultHandler, errorHandler);
        }

        public void CreateUser(Brarovo.Framework.Data.ByValue<User> user, AsyncErrorHandler errorHandler, Action<UserWithValidationInfo> resultHandler) {
            this.createUserCaller.CallAsync<UserWithValidationInfo>(new object[] { user }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Methods without a result use the non-generic CallAsync, with an Action that receives
        /// nothing when the call completes.
        /// </summary>
        public void DeleteDiscountCard(DiscountCard card, AsyncErrorHandler errorHandler, Action resultHandler) {
            this.deleteDiscountCardCaller.CallAsync(new object[] { card }, resultHandler, errorHandler);
        }

        public void DeleteDiscountCards(List<DiscountCard> cards, AsyncErrorHandler errorHandler, Action resultHandler) {
            this.deleteDiscountCardsCaller.CallAsync(new object[] { cards }, resultHandler, errorHandler);
        }

        public void GenerateExternalPin(AsyncErrorHandler errorHandler, Action<string> resultHandler) {
            this.generateExternalPinCaller.CallAsync<string>(new object[0], resultHandler, errorHandler);
        }

        public void GeneratePinCode(AsyncErrorHandler errorHandler, Action<string> resultHandler) {
            this.generatePinCodeCaller.CallAsync<string>(new object[0], resultHandler, errorHandler);
        }

        /// <summary>
        /// Hands the UserValidationInfo result to resultHandler; the flag travels with the user in
        /// one two-element array.
        /// </summary>
        public void SetUserDeleted(User user, bool deleted, AsyncErrorHandler errorHandler, Action<UserValidationInfo> resultHandler) {
            this.setUserDeletedCaller.CallAsync<UserValidationInfo>(new object[] { user, deleted }, resultHandler, errorHandler);
        }

        public void UndeleteDiscountCard(DiscountCard card, AsyncErrorHandler errorHandler, Action resultHandler) {
            this.undeleteDiscountCardCaller.CallAsync(new object[] { card }, resultHandler, errorHandler);
        }

        public void UpdateDiscountCard(Brarovo.Framework.Data.ByValue<DiscountCard> card, AsyncErrorHandler errorHandler, Action resultHandler) {
            this.updateDiscountCardCaller.CallAsync(new object[] { card }, resultHandler, errorHandler);
        }

        public void UpdateUser(Brarovo.Framework.Data.ByValue<User> user, AsyncErrorHandler errorHandler, Action<UserWithValidationInfo> resultHandler) {
            this.updateUserCaller.CallAsync<UserWithValidationInfo>(new object[] { user }, resultHandler, errorHandler);
        }

        public void UpdateUsers(List<Brarovo.Framework.Data.ByValue<User>> users, AsyncErrorHandler errorHandler, Action resultHandler) {
            this.updateUsersCaller.CallAsync(new object[] { users }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The Task forms pass asyncState and requestTimeout to Call unchanged; requestTimeout is
        /// null when the caller leaves it out.
        /// </summary>
        public global::System.Threading.Tasks.Task<DiscountCard> CreateDiscountCard(Brarovo.Framework.Data.ByValue<DiscountCard> card, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.createDiscountCardCaller.Call<DiscountCard>(new object[] { card }, asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<UserWithValidationInfo> CreateUser(Brarovo.Framework.Data.ByValue<User> user, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.createUserCaller.Call<UserWithValidationInfo>(new object[] { user }, asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<object> DeleteDiscountCard(DiscountCard card, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.deleteDiscountCardCaller.Call<object>(new object[] { card }, asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<object> DeleteDiscountCards(List<DiscountCard> cards, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.deleteDiscountCardsCaller.Call<object>(new object[] { cards }, asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<string> GenerateExternalPin(object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.generateExternalPinCaller.Call<string>(new object[0], asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<string> GeneratePinCode(object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.generatePinCodeCaller.Call<string>(new object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// Uses the same two-value array as the other SetUserDeleted forms, here returned as a Task
        /// of UserValidationInfo.
        /// </summary>
        public global::System.Threading.Tasks.Task<UserValidationInfo> SetUserDeleted(User user, bool deleted, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.setUserDeletedCaller.Call<UserValidationInfo>(new object[] { user, deleted }, asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<object> UndeleteDiscountCard(DiscountCard card, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.undeleteDiscountCardCaller.Call<object>(new object[] { card }, asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<object> UpdateDiscountCard(Brarovo.Framework.Data.ByValue<DiscountCard> card, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.updateDiscountCardCaller.Call<object>(new object[] { card }, asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<UserWithValidationInfo> UpdateUser(Brarovo.Framework.Data.ByValue<User> user, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.updateUserCaller.Call<UserWithValidationInfo>(new object[] { user }, asyncState, requestTimeout);
        }

        public global::System.Threading.Tasks.Task<object> UpdateUsers(List<Brarovo.Framework.Data.ByValue<User>> users, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null) {
            return this.updateUsersCaller.Call<object>(new object[] { users }, asyncState, requestTimeout);
        }
    }
}
