using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation
{
    /// <summary>
    /// Определяет, предназначен ли вид для отображения единственного документа или для сводного отображения нескольких документов.
    /// </summary>
    public enum DocumentEditSelectionMode
    {
        /// <summary>
        /// Вид предназначен для редактирования одного выделенного документа.
        /// </summary>
        SingleSelection,

        /// <summary>
        /// Вид предназначен для сводного просмотра нескольких выделенных документов.
        /// </summary>
        MultipleSelection
    }

    /// <summary>
    /// Editing context for a document: the document, the product menu to add items from and the
    /// plugin buttons.
    /// </summary>
    public interface IDocumentEditModel : IDisposable
    {
        IPluginButtonsModel<IDocumentEntity, Unit> PluginButtons { get; }

        IDocumentModel Document { get; }

        IMenuModel Menu { get; }

        /// <summary>
        /// When true the menu lists every product instead of a filtered subset.
        /// </summary>
        Boolean ShowAllProductsInMenu { get; set; }
    }
}
