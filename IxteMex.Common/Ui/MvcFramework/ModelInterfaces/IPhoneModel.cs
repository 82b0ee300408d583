/*
 * Editable phone entry with number, comment and main flag; ToPhone converts it to a Phone data
 * object.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPhoneModel
    {
        Phone ToPhone();
        string Number { get; set; }
        string Comment { get; set; }
        bool IsMain { get; set; }
    }
}
