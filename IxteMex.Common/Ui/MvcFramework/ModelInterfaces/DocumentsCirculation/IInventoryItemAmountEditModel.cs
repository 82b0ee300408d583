/*
 * Models entry of an inventory amount for a product through a number input. The current container
 * is chosen from Containers, starting from DefaultContainer. The inventory mode can be switched,
 * and a weight from scales can be set and reset, with HasWeightFromScales showing whether one is
 * present.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation
{
    public interface IInventoryItemAmountEditModel : IDisposable
    {
        INumberValueInputModel InputValue { get; }
        
        IProduct Product { get; }

        IContainer DefaultContainer { get; }
     
        IReadOnlyCollection<IContainer> Containers { get; }

        Boolean HasWeightFromScales { get; }

        void SetCurrentContainer(IContainer container);

        void SetWeightFromScales(Decimal weight);

        void ResetWeightFromScales();

        void SwitchInventoryMode(InventoryMode mode);

        InventoryMode Mode { get; }

        IContainer CurrentContainer { get; }

        Boolean IsScalesCompatibleMode { get; }

        Decimal MeasuringUnitsAmount { get; }
    }
}
