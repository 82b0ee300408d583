/*
 * Base customer fields shared by the customer edit and read-only models: the customer, phone with
 * a validity flag, email, city phone code and a read-only flag.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Инофрмация имени, фамилии и т.п.
    /// </summary>
    public interface ICustomerBaseInfoModel
    {
        ICustomerModel Customer { get; }
        string Phone { get; set; }
        bool IsValidPhone { get; }

        string Email { get; set; }

        string CityPhoneCode { get; }
        bool IsReadOnly { get; }
    }
}
