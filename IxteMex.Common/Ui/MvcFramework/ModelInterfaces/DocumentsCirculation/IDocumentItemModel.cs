/*
 * Models one product line in a document tree. Product size and name can be edited, and container
 * entries are added and removed through this interface. Save returns a document item builder for
 * the line, and the expansion and multiple-selection flags control how it appears in the tree.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation
{
   

    public interface IDocumentItemModel : IDocumentTreeItemModel, IDisposable
    {
        IProduct Product { get; }

        IMeasuringUnit FixedMeasuringUnit { get; }

        Boolean BarcodePrinted { get; set; }

        ICollection<IDocumentItemContainerModel> Containers { get; }

        /// <summary>
        /// Takes the same container, inventory mode and container amount that
        /// IDocumentItemContainerModel exposes, and returns the resulting container entry.
        /// </summary>
        IDocumentItemContainerModel AddContainer(IContainer container, InventoryMode containerType, Decimal containerAmount);

        void RemoveContainer(IDocumentItemContainerModel containerModel);

        IDocumentItemBuilder Save();

        Decimal Amount { get; }

        string ProductName { get; set; }

        IProductSize ProductSize { get; set; }

        Boolean IsInMultipleSelection { get; set; }

        Boolean IsExpanded { get; set; }

        String ProductNameWithSize { get; }
    }
}
