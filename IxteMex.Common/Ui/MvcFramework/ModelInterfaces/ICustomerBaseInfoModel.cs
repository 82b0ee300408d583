/*
 * Core customer fields tied to a customer model: editable phone and email, phone validity, a city
 * phone code and a read-only flag.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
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
