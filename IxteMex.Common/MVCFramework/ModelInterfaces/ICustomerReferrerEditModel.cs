using Brarovo.CashServer.Services.Data.BraratroCard51;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Enters the referrer of a guest by phone or email.
    /// </summary>
    public interface ICustomerReferrerEditModel
    {
        /// <summary>
        /// Информация об авторизации покупателя.
        /// </summary>
        AuthorizationData CustomerAuthData { get; }
        /// <summary>
        /// Флаг, указывающий, что реферал уже зарегистрирован
        /// </summary>
        bool ReferrerExist { get; set; }
        /// <summary>
        /// Телефонный номер рефовода
        /// </summary>
        string Phone { get; set; }
        /// <summary>
        /// Email рефовода
        /// </summary>
        string Email { get; set; }
        /// <summary>
        /// Флаг, указывающий, что в результате попыта ввести рефовода рефовод был зарегистрирован
        /// </summary>
        bool IsSaved { get; set; }
        /// <summary>
        /// Флаг, указывающий, можно ли зарегистрировать рефовода 
        /// </summary>
        bool CanBeSaved { get; }
    }
}
