/*
 * Prepay model variant for donations. It adds an observable collection of donation types, supplied
 * through UpdateDonationTypes, and a settable current donation type, on top of the shared prepay
 * members.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay
{
    public interface IDonationModel : IPrepayModelBase
    {
        /// <summary>
        /// Типы пожертвований
        /// </summary>
        ReadOnlyObservableCollection<IDonationType> DonationTypes { get; }

        void UpdateDonationTypes(IEnumerable<IDonationType> donationTypes);

        /// <summary>
        /// Текущий тип пожертвования
        /// </summary>
        IDonationType CurrentDonationType { get; set; }
    }
}
