/*
 * Disposable holder of every price category model, kept in an EntityObservableSet of
 * IPriceCategoryModel.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories
{
    public interface IAllPriceCategoriesModel : IDisposable
    {
        EntityObservableSet<IPriceCategoryModel> PriceCategories { get; }
    }
}
