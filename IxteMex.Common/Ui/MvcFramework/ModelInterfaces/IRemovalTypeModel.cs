/*
 * Wraps a removal type for display and adds its name, account, write-off type, reason and comment
 * rules, plus a check for product returns.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IRemovalTypeModel
    {
        IRemovalType RemovalType { get; }

		bool IsWriteOffEnabled { get; } 

		string Name { get; }

		IAccount Account { get; }

		WriteoffType WriteoffType { get; }

        bool ReasonRequired { get; } 

		string Comment { get; } 

		bool IsAvailableForManualInFront { get; }

	    bool IsValidForReturnProducts(bool? withWriteOff = null);
    }
}
