/*
 * Exposes the state of a quantity dialog: the chosen Quantity with its MinimalQuantity and
 * MaximalQuantity bounds, flags for validity and adding one, caption and button texts, and the
 * item list.
 */
using System;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger
{
    /// <summary>
    /// Модель диалога для выбора количества товара.
    /// </summary>
    public interface IQuantityChangerModel : IDisposable
    {
        int Quantity { get; }

        bool CanAddOne { get; }

        bool IsValid { get; }

        string Title { get; }


        string Text { get; }


        int MinimalQuantity { get; }


        int MaximalQuantity { get; }


        string OkButtonText { get; }


        string CancelButtonText { get; }


        IReadOnlyObservableCollection<IQuantityChangerItemModel> Items { get; }


        /// <summary>
        /// Holds the same item type as Items, wrapped in a ScrollProxyList for the custom controls.
        /// </summary>
        Common.CustomControls.ScrollProxyList<IQuantityChangerItemModel> ItemsProxy { get; }

    }
}
