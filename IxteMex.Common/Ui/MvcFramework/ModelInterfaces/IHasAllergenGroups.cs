/*
 * Declares retrieval of allergen groups beside a settable flag for whether there are any.
 */
using Brarovo.CashServer.Services.Data;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IHasAllergenGroups {
        IReadOnlyCollection<IAllergenGroup> GetAllergenGroups();
        bool HasAllergenGroups { get; set; }
    }
}
