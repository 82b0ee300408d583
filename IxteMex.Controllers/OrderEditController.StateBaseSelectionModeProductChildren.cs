/*
 * Finds the visible descendants of a product order item in the order's flattened display list and
 * moves the order's selection to the last of them, falling back to the product itself. Also
 * declares an immutable pair of flags describing the outcome of removing a product.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Transactions;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.ObjectServers;
using IxteMex.Api;
using IxteMex.Common.IoC;
using IxteMex.Common.Legacy;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.QRReader;
using IxteMex.Common.Ui.SlaveInfrastructure;
using IxteMex.Common;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Context;
using Brarovo.Framework.Data;
using Brarovo.Framework.Windows.Extensions;
using Brarovo.Input.Processors;
using Brarovo.Localization.Texts;
using Brarovo.Telemetry;
using log4net;
using IxteMex.Api.Extensions;
using IxteMex.Common.Api;
using IxteMex.Common.Ui.MvcFramework.Internal;
using IxteMex.Common.Ui.QRReader.Extensions;
using IxteMex.Api.UI;
using IxteMex.Common.Ui.MvcFramework.Internal.Templates;

namespace IxteMex.Controllers
{
	internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController, IDisposable
	{
		#region Nested Classes

		private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
		{
			protected sealed partial class GroupModifierChangeSelectedItemCalculator : IDisposable
			{
				/// <summary>
				/// Returns the product's children that appear at or after the product in
				/// CurrentVisibleOrderItemsLinear, kept in that list's order. Intersect also drops
				/// duplicates, and children absent from the visible list are left out.
				/// </summary>
				[Pure, NotNull]
				private static IEnumerable<IOrderItemModel> GetProductChildren([NotNull] IOrderItemProductModel product)
				{
					// IndexOf gives -1 when the product is not in the visible list, which is
					// rejected below as a bad argument.
					var productIndex = product.Order.CurrentVisibleOrderItemsLinear.IndexOf(product);
					if (productIndex < 0)
						throw new ArgumentException("Product not in order linear collection ", "product");
					return product.Order.CurrentVisibleOrderItemsLinear.Skip(productIndex).Intersect(product.LinearChildrenWithDish);
				}

				internal static void SelectLastChildOrParent([NotNull] IOrderItemProductModel product)
				{
					if (product == null) throw new ArgumentNullException(nameof(product));
					// Prepending the product means the sequence is never empty, so Last() cannot
					// throw. With no visible children the product itself becomes selected; with
					// visible children A then B, B is selected.
					product.Order.SelectedItem = GetProductChildren(product).StartWith(product).Last();
				}
			}

			/// <summary>
			/// Both flags are readonly and can be set only through the constructor; a default
			/// instance has both false.
			/// </summary>
			protected struct ProductDeletionResult
			{
				public readonly bool ItemWasDeleted;
				public readonly bool SuggestToDeleteOrder;
				public ProductDeletionResult(bool itemWasDeleted, bool suggestToDeleteOrder)
				{
					ItemWasDeleted = itemWasDeleted; 
					SuggestToDeleteOrder = suggestToDeleteOrder;
				}
			}
		}
		#endregion Nested Classes
	}
}
