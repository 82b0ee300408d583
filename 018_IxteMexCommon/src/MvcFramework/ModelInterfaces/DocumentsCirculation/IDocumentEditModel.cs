/*
 * Declares the disposable contract of a document editing screen. It combines the edited document
 * model, a product menu with a settable show-all-products switch, and plugin buttons parameterized
 * by IDocumentEntity and Unit.
 */
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Plugins;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
	public interface IDocumentEditModel : IDisposable
	{
		/// <summary>
		/// Модель кнопок расширения
		/// </summary>
		IPluginButtonsModel<IDocumentEntity, Unit> PluginButtons { get; }

		/// <summary>
		/// Модель документа
		/// </summary>
		IDocumentModel Document { get; }

		IMenuModel Menu { get; }

		bool ShowAllProductsInMenu { get; set; }
	}
}
