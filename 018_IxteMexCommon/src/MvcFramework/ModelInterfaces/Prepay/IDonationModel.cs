/*
 * Donation variant of the prepay model: adds a selected donation type picked from a list that
 * callers refill through UpdateDonationTypes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Prepay
{
  public interface IDonationModel : IPrepayModelBase, IDisposable
  {
    IDonationType CurrentDonationType { get; set; }
    ReadOnlyObservableCollection<IDonationType> DonationTypes { get; }

    void UpdateDonationTypes(IEnumerable<IDonationType> donationTypes);
  }
}
