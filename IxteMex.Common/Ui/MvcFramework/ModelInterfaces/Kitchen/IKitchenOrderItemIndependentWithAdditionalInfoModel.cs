/*
 * Describes a kitchen block entry for a single independent item with extra display text. The text
 * is kept as read-only collections of WPF Run elements for the whole item and for its primary and
 * secondary components. UpdateAdditionalInfo rebuilds that text and the compound model gives the
 * component details. It also has a waiter-name display flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemIndependentWithAdditionalInfoModel : IKitchenBlockOrderItemModel, IKitchenBlockItemModel, IDisposable
    {
        /// <summary>
        /// Returns nothing, so callers read the AdditionalInfo collections again after calling it.
        /// </summary>
        void UpdateAdditionalInfo();

        IKitchenOrderItemCompoundModel CompoundModel { get; }

        /// <summary>
        /// Run elements keep formatting for each fragment, so the view can show the text without
        /// building it again.
        /// </summary>
        IReadOnlyCollection<Run> AdditionalInfoForPrimary { get; }
        IReadOnlyCollection<Run> AdditionalInfoForSecondary { get; }
        

        bool ShowWaiterNameInOrder { get; }

        IReadOnlyCollection<Run> AdditionalInfo { get; }
    }
}
