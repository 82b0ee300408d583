/*
 * Wraps one line of an EGAIS incoming invoice for display and logging, resolving extra data
 * through service lookups at construction. The product's full name comes from the EGAIS products
 * service when it returns information for the line's alcohol code, otherwise from the line's own
 * product info. The beer flag comes from the alcohol class whose code equals the product's
 * ProductVCode. ActualAmount is filled from the matching confirmation item, and UpdateActualAmount
 * can be called again to refresh it after that confirmation changes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;

namespace IxteMex.Model.Egais {
/// <summary>
/// Информационная модель позиции входящей накладной ЕГАИС.
/// </summary>
[DebuggerDisplay("{ToActionLogString()}")]
internal sealed class EgaisIncomingInvoiceItemInfoModel : ModelBase<EgaisIncomingInvoiceItemInfoModel>, IActionLogDisplayable, IEgaisIncomingInvoiceItemInfoModel {
	private static readonly DependencyPropertyKey ActualAmountPropertyKey =
		RegisterReadOnly((EgaisIncomingInvoiceItemInfoModel o) => o.ActualAmount);

	public static readonly DependencyProperty ActualAmountProperty = ActualAmountPropertyKey.DependencyProperty;

	/// <summary>Конструктор модели</summary>
	public EgaisIncomingInvoiceItemInfoModel(EgaisIncomingInvoiceItem item, EgaisMarkConfirm markConfirm) {
		if (item == null)
			throw new ArgumentNullException("item");
		if (markConfirm == null)
			throw new ArgumentNullException("markConfirm");
		SourceItem = item;
		var egaisProductsInfo = ServiceFactory.Instance.EgaisProductsService.GetEgaisProductsInfo(item.ProductInfo.AlcCode);
		EgaisProductFullName = (egaisProductsInfo != null) ? egaisProductsInfo.FullName : item.ProductInfo.FullName;
		// ProductInfo reads SourceItem, so this depends on SourceItem being assigned above;
		// FirstOrDefault yields null when no class matches.
		var alcoholClass = ServiceFactory.Instance.ServerEntities.GetAll<IAlcoholClass>(alcClass => alcClass.Code == ProductInfo.ProductVCode).FirstOrDefault();
		// True only when a class is found, it has a group, and that group's alcohol type equals
		// BEER; otherwise false.
		IsBeer = alcoholClass?.AlcoholClassGroup != null && alcoholClass.AlcoholClassGroup.AlcoholType.Equals(AlcoholType.BEER);
		UpdateActualAmount(markConfirm);
	}
	/// <summary>Исходный элемет ответа на запрос ActNoalcoConsignorRequest или ActAlcoConsignorRequest</summary>
	public EgaisIncomingInvoiceItem SourceItem { get; }

	/// <summary>Порядковый идентификатор сроки</summary>
	public int Num => SourceItem.Num;

	
	/// <summary>Справка Б</summary>
	[CanBeNull]
	public string BRegId => SourceItem.BRegId;

	/// <summary>Полное название продукта в ЕГАИС</summary>
	public string EgaisProductFullName { get; }

	/// <summary>Емкость продукта в ЕГАИС</summary>
	public decimal? Capacity => SourceItem.ProductInfo.Capacity;

	/// <summary>Плановый объем в декалитрах</summary>
	public decimal Amount => SourceItem.Amount ?? 0;
	/// <summary>Подтвержденное количество в декалитрах</summary>
	public decimal ActualAmount {
		get {
			return (decimal)GetValue(ActualAmountProperty);
		}
		private set {
			SetValue(ActualAmountPropertyKey, value);
		}
	}

	/// <summary>Информация о продукте</summary>
	public EgaisProductInfo ProductInfo => SourceItem.ProductInfo;

	public bool IsBeer { get; }

	/// <summary>Обновление INPC-свойсва ActualAmount</summary>
	public void UpdateActualAmount(EgaisMarkConfirm markConfirm) {
		if (markConfirm == null)
			throw new ArgumentNullException("markConfirm");
		// Single throws unless exactly one confirmation item carries this line's Num; a missing
		// ActualAmount on that item is shown as 0.
		var markConfirmItem = markConfirm.Items.Cast<EgaisMarkConfirmItem>().Single(i => i.Num == Num);
		this.ActualAmount = markConfirmItem.ActualAmount ?? 0;
	}

	#region Реализация IActionLogDisplayable

	public string ToActionLogString() {
		// Produces text like "Name, amount=3/5, num=2", confirmed volume over planned volume; the
		// DebuggerDisplay attribute uses the same text.
		return $"{EgaisProductFullName}, amount={this.ActualAmount}/{Amount}, num={Num}";
	}

	#endregion
}
}
