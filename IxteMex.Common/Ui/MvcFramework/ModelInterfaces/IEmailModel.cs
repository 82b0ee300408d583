/*
 * Editable email entry with a main flag, convertible to the service Email type.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IEmailModel {
        Email ToEmail();
        string Email { get; set; }
        string Comment { get; set; }
        bool IsMain { get; set; }
    }
}
