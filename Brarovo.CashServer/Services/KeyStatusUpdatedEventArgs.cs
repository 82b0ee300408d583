using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// The result of a key scan holds either a user or a failure reason. KeyNumber defaults to an
    /// empty string, never null, unless a caller passes null.
    /// </summary>
    public sealed class KeyStatusUpdatedEventArgs {
        public readonly IUser User;
        public readonly string KeyNumber = string.Empty;
        public readonly UserAuthorizationFailReason UserAuthorizationFailReason;

        /// <summary>
        /// Пустой объект, который передается в обработчике события(или конструкторе KeyScannedEventArgs) по умолчанию, если пользователь не определен
        /// </summary>
        public static readonly KeyStatusUpdatedEventArgs Empty = new KeyStatusUpdatedEventArgs();

        /// <summary>
        /// Плагинам создавать объекты этого класса нельзя, т.к. действия с аутентификацией пользователей и объекты класса, связанные с этим - серверные.(плагину и так сообщат результат)
        /// </summary>
        private KeyStatusUpdatedEventArgs()
        {
        }

        /// <summary>
        /// This overload leaves the user null and KeyNumber empty.
        /// </summary>
        public KeyStatusUpdatedEventArgs(UserAuthorizationFailReason failReason)
        {
            UserAuthorizationFailReason = failReason;
        }

        /// <summary>
        /// The fail reason keeps its default value here. The user is not checked for null.
        /// </summary>
        public KeyStatusUpdatedEventArgs(IUser user, string keyNumber)
        {
            User = user;
            KeyNumber = keyNumber;
        }

        public KeyStatusUpdatedEventArgs(UserAuthorizationFailReason failReason, string keyNumber)
        {
            UserAuthorizationFailReason = failReason;
            KeyNumber = keyNumber;
        }
    }
}
