/*
 * Holds every price category model in an observable entity set for binding.
 */
using System;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PriceCategories
{
  public interface IAllPriceCategoriesModel : IDisposable
  {
    EntityObservableSet<IPriceCategoryModel> PriceCategories { get; }
  }
}
