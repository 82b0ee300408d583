/*
 * Base tree node for both document items and their container entries, adding the CanAddOne and
 * CanRemoveOne flags.
 */
using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation
{
    public interface IDocumentTreeItemModel : ITreeItem<IDocumentTreeItemModel>
    {
        Boolean CanAddOne { get; }

        Boolean CanRemoveOne { get; }
    }
}
