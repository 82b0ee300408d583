/*
 * Food value of a product for one size: caloricity, nutrition components, measuring unit kind,
 * current weight and an IsEmpty flag.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products
{
    public interface IProductFoodValueModel
    {
        IProductSize Size { get; }
        Decimal Caloricity { get; }
        Boolean IsEmpty { get; }
        IEnumerable<IFoodValueComponentModel> Components { get; }
        MeasuringUnitKind Kind { get; }
        Decimal CurrentWeight { get; }
    }
}
