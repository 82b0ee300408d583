/*
 * Wraps a document model for editing and pairs it with a product menu built for the document
 * editor and a set of plugin buttons for the documents screen. The constructor registers the
 * document and the menu with AddDisposable, so both are disposed together with this model. The
 * menu factory receives this instance, so Document and ShowAllProductsInMenu already hold their
 * values when it runs. Document and Menu are read-only dependency properties assigned only in the
 * constructor. ShowAllProductsInMenu is writable and starts from the document settings in the
 * configuration.
 */
using System;
using System.Reactive;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.DocumentsCirculation
{
internal sealed class DocumentEditModel : DisposableModelBase<DocumentEditModel>, IDocumentEditModel, IDisposable
{
	/// <summary>
	/// The key is private, so only this class can set Document; outside code sees only the public
	/// DocumentProperty.
	/// </summary>
	private static readonly DependencyPropertyKey DocumentPropertyKey = RegisterReadOnly<IDocumentModel>(o => o.Document);

	public static readonly DependencyProperty DocumentProperty = DocumentPropertyKey.DependencyProperty;

	private static readonly DependencyPropertyKey MenuPropertyKey = RegisterReadOnly<IMenuModel>(o => o.Menu);

	public static readonly DependencyProperty MenuProperty = MenuPropertyKey.DependencyProperty;

	public static readonly DependencyProperty ShowAllProductsInMenuProperty = Register<bool>(o => o.ShowAllProductsInMenu);

	public IPluginButtonsModel<IDocumentEntity, Unit> PluginButtons
	{
		get;
	}

	/// <summary>
	/// A null document throws at once, before anything is registered for disposal or any menu is
	/// built.
	/// </summary>
	public DocumentEditModel([NotNull] IDocumentModel document)
	{
		if (document == null)
		{
			throw new ArgumentNullException("document");
		}
		Document = AddDisposable(document);
		// Set before the menu is created, so the factory sees the configured value rather than the
		// property default.
		ShowAllProductsInMenu = Services.Config.DocumentSettings.ShowAllProductsInDocumentEditor;
		Menu = AddDisposable(ModelFactory.GetMenuForDocumentEditor(this));
		PluginButtons = ModelFactory.GetPluginButtons(Services.ApiExtensions.DocumentsScreenButtons);
	}

	public IDocumentModel Document
	{
		get
		{
			return (IDocumentModel)GetValue(DocumentProperty);
		}
		private set
		{
			SetValue(DocumentPropertyKey, value);
		}
	}

	public IMenuModel Menu
	{
		get
		{
			return (IMenuModel)GetValue(MenuProperty);
		}
		private set
		{
			SetValue(MenuPropertyKey, value);
		}
	}

	public bool ShowAllProductsInMenu
	{
		get
		{
			return (bool)GetValue(ShowAllProductsInMenuProperty);
		}
		set
		{
			SetValue(ShowAllProductsInMenuProperty, value);
		}
	}
}
}
