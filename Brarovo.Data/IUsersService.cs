using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Create and update return validation info alongside the user.
    /// </summary>
    public interface IUsersService
    {
        ///<summary>Create new discount card</summary>
        IServiceMethodCall<DiscountCard> CreateDiscountCard(ByValue<DiscountCard> card);

        ///<summary>Create new employee</summary>
        IServiceMethodCall<UserWithValidationInfo> CreateUser(ByValue<User> user);

        ///<summary>Delete user's discount card</summary>
        IServiceMethodCall<object> DeleteDiscountCard(DiscountCard card);

        ///<summary>Delete client's discount cards</summary>
        IServiceMethodCall<object> DeleteDiscountCards(List<DiscountCard> cards);

        ///<summary>Generate not used on any station external pin</summary>
        IServiceMethodCall<string> GenerateExternalPin();

        ///<summary>Generate not used on this station pin-code</summary>
        IServiceMethodCall<string> GeneratePinCode();

        ///<summary>Mark/unmark employee or client as deleted</summary>
        IServiceMethodCall<UserValidationInfo> SetUserDeleted(User user, bool deleted);

        ///<summary>Undelete user's discount card</summary>
        IServiceMethodCall<object> UndeleteDiscountCard(DiscountCard card);

        ///<summary>
        ///Update new or add change existing discount card
        ///Deeper validation needed
        ///<br><b>For now used exclusively for importing counteragent data across multiple franchisees servers</b></summary>
        IServiceMethodCall<object> UpdateDiscountCard(ByValue<DiscountCard> card);

        ///<summary> Update existing employee or client
        ///Deeper validation needed </summary>
        IServiceMethodCall<UserWithValidationInfo> UpdateUser(ByValue<User> user);

        ///<summary> ! This function is not for all users update, it uses for override persons on changing RestaurantChain !
        /// Use forced override on other users</summary> 
        IServiceMethodCall<object> UpdateUsers(List<ByValue<User>> users);

        /// <summary>
        /// Callback overloads mirror the summaries above.
        /// </summary>
        void CreateDiscountCard(ByValue<DiscountCard> card, AsyncErrorHandler errorHandler, System.Action<DiscountCard> resultHandler);

        void CreateUser(ByValue<User> user, AsyncErrorHandler errorHandler, System.Action<UserWithValidationInfo> resultHandler);

        void DeleteDiscountCard(DiscountCard card, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void DeleteDiscountCards(List<DiscountCard> cards, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void GenerateExternalPin(AsyncErrorHandler errorHandler, System.Action<string> resultHandler);

        void GeneratePinCode(AsyncErrorHandler errorHandler, System.Action<string> resultHandler);

        /// <summary>
        /// Returns validation info, so marking deleted can report problems instead of only failing.
        /// </summary>
        void SetUserDeleted(User user, bool deleted, AsyncErrorHandler errorHandler, System.Action<UserValidationInfo> resultHandler);

        void UndeleteDiscountCard(DiscountCard card, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateDiscountCard(ByValue<DiscountCard> card, AsyncErrorHandler errorHandler, System.Action resultHandler);

        void UpdateUser(ByValue<User> user, AsyncErrorHandler errorHandler, System.Action<UserWithValidationInfo> resultHandler);

        /// <summary>
        /// Subject to the same restriction as the UpdateUsers summary above.
        /// </summary>
        void UpdateUsers(List<ByValue<User>> users, AsyncErrorHandler errorHandler, System.Action resultHandler);

        System.Threading.Tasks.Task<DiscountCard> CreateDiscountCard(ByValue<DiscountCard> card, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<UserWithValidationInfo> CreateUser(ByValue<User> user, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeleteDiscountCard(DiscountCard card, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeleteDiscountCards(List<DiscountCard> cards, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<string> GenerateExternalPin(object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<string> GeneratePinCode(object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<UserValidationInfo> SetUserDeleted(User user, bool deleted, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UndeleteDiscountCard(DiscountCard card, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdateDiscountCard(ByValue<DiscountCard> card, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<UserWithValidationInfo> UpdateUser(ByValue<User> user, object asyncState, System.TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdateUsers(List<ByValue<User>> users, object asyncState, System.TimeSpan? requestTimeout = null);

    }
}
