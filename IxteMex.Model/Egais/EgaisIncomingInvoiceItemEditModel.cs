/*
 * Builds an editable view of one incoming EGAIS invoice line from its info model and the shared
 * mark-confirmation document. The constructor copies display values from the info model and finds
 * the confirmation item for this line by its number. It then expands every box's marks into one
 * flat, numbered list of mark edit models, all writing into that same confirmation item. A static
 * dependency tracker keeps ConfirmedMarksCount in step with the marks' Confirmed flags once
 * tracking starts. UpdateActualAmount writes the amount both to the bound property and to the
 * confirmation item, so the two agree.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Model.Products.Menus.ProductTreeFilters;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Egais {
/// <summary>
/// Модель редактирования позиции входящей накладной ЕГАИС.
/// </summary>
internal sealed class EgaisIncomingInvoiceItemEditModel : DisposableModelBase<EgaisIncomingInvoiceItemEditModel>, IEgaisIncomingInvoiceItemEditModel {
	private static readonly DependencyPropertyKey ActualAmountPropertyKey =
		RegisterReadOnly((EgaisIncomingInvoiceItemEditModel o) => o.ActualAmount);

	public static readonly DependencyProperty ActualAmountProperty = ActualAmountPropertyKey.DependencyProperty;

	private static readonly DependencyPropertyKey ConfirmedMarksCountPropertyKey =
		RegisterReadOnly((EgaisIncomingInvoiceItemEditModel o) => o.ConfirmedMarksCount);

	public static readonly DependencyProperty ConfirmedMarksCountProperty = ConfirmedMarksCountPropertyKey.DependencyProperty;

	public static readonly DependencyProperty MarkConfirmTextProperty =
		Register((EgaisIncomingInvoiceItemEditModel o) => o.MarkConfirmText);

	public static readonly DependencyProperty MarkConfirmMessageTypeProperty =
		Register((EgaisIncomingInvoiceItemEditModel o) => o.MarkConfirmMessageType);

	private static readonly DependencyPropertyKey IsDirtyPropertyKey =
		RegisterReadOnly((EgaisIncomingInvoiceItemEditModel o) => o.IsDirty);

	public static readonly DependencyProperty IsDirtyProperty = IsDirtyPropertyKey.DependencyProperty;

	public static readonly DependencyProperty ProgressBarVisibleProperty = Register((EgaisIncomingInvoiceItemEditModel o) => o.ProgressBarVisible, false);

	/// <summary>
	/// ConfirmedMarksCount is derived, never set directly: the tracker recomputes it from the Marks
	/// collection and each mark's Confirmed property along the given object path. For example, five
	/// marks with two confirmed give 2.
	/// </summary>
	private static readonly DependenciesTracker<EgaisIncomingInvoiceItemEditModel> Tracker =
		new DependenciesTracker<EgaisIncomingInvoiceItemEditModel>()
			.AddDependency(ConfirmedMarksCountPropertyKey, m => m.Marks.Count(item => item.Confirmed),
				ObjectPath.Create<EgaisIncomingInvoiceItemEditModel>(m => m.Marks)
					.Combine(EgaisIncomingInvoiceItemMarkEditModel.ConfirmedProperty));

	/// <summary>Конструктор модели</summary>
	public EgaisIncomingInvoiceItemEditModel(IEgaisIncomingInvoiceItemInfoModel item, EgaisMarkConfirm markConfirm) {
		if (item == null)
			throw new ArgumentNullException("item");
		if (markConfirm == null)
			throw new ArgumentNullException("markConfirm");
		MarkConfirm = markConfirm;
		EgaisProductFullName = item.EgaisProductFullName;
		Capacity = item.Capacity;
		Amount = item.Amount;
		ActualAmount = item.ActualAmount;
		// Single throws if the confirmation document has no item, or more than one item, whose Num
		// matches this line, so the confirmation must already hold exactly one entry per invoice
		// line.
		MarkConfirmItem = markConfirm.Items.Cast<EgaisMarkConfirmItem>().Single(i => i.Num == item.Num);
		// Counter captured by the projection below; the pre-increment makes numbering start at 1
		// and run on across boxes in enumeration order, so boxes holding 2 and 3 marks yield
		// numbers 1 to 5.
		var markNumber = 0;
		// Every mark model receives MarkConfirmItem, so confirming or clearing any mark edits the
		// mark list of the one confirmation item for this line.
		Marks = new ObservableCollectionEx<IEgaisIncomingInvoiceItemMarkEditModel>(item.SourceItem.MarksByBox.SelectMany(markBox => markBox.Marks,
			(markBox, mark) => new EgaisIncomingInvoiceItemMarkEditModel(markBox, mark, ++markNumber, MarkConfirmItem)));
		// Tracking starts only after Marks is assigned, because both the tracked expression and
		// its object path read that collection.
		StartTracking(Tracker);
	}

	/// <summary>Полное название продукта в ЕГАИС</summary>
	public string EgaisProductFullName { get; }

	/// <summary>Емкость продукта в ЕГАИС</summary>
	public decimal? Capacity { get; }

	/// <summary>Плановый объем в декалитрах</summary>
	public decimal Amount { get; }

	/// <summary>Подтвержденная акцизная марка</summary>
	public EgaisMarkConfirm MarkConfirm { get; }

	/// <summary>Подтверждение позиции акцизных марок</summary>
	public EgaisMarkConfirmItem MarkConfirmItem { get; }

	/// <summary>Список марок для данной позиции</summary>
	public ObservableCollectionEx<IEgaisIncomingInvoiceItemMarkEditModel> Marks { get; }

	/// <summary>Фильтр дерева продуктов</summary>
	public IProductTreeFilter Filter => EgaisMarkUnsealProductTreeFilter.Instance;

	/// <summary>Пометить, что документ измененён</summary>
	public void SetDirty(bool dirty = true) {
		IsDirty = dirty;
	}

	/// <summary>Обновить фактическое количество в позиции акцизных марок</summary>
	public void UpdateActualAmount(decimal actualAmount) {
		// One chained assignment gives the confirmation item and the read-only ActualAmount
		// property the same value, keeping the confirmation document and the displayed amount
		// consistent.
		MarkConfirmItem.ActualAmount = ActualAmount = actualAmount;
	}

	/// <summary>Фактический объем в декалитрах</summary>
	public decimal ActualAmount {
		get {
			return (decimal)GetValue(ActualAmountProperty);
		}
		private set {
			SetValue(ActualAmountPropertyKey, value);
		}
	}

	/// <summary>Количество подтвержденных марок</summary>
	public int ConfirmedMarksCount => (int)GetValue(ConfirmedMarksCountProperty);

	public string MarkConfirmText {
		get {
			return (string)GetValue(MarkConfirmTextProperty);
		}
		set {
			SetValue(MarkConfirmTextProperty, value);
		}
	}

	/// <summary>Тип сообщения для подтверждения акцизных марок</summary>
	public MessageType MarkConfirmMessageType {
		get {
			return (MessageType)GetValue(MarkConfirmMessageTypeProperty);
		}
		set {
			SetValue(MarkConfirmMessageTypeProperty, value);
		}
	}

	/// <summary>Изменен документ?</summary>
	public bool IsDirty {
		get {
			return (bool)GetValue(IsDirtyProperty);
		}
		private set {
			SetValue(IsDirtyPropertyKey, value);
		}
	}

	/// <summary>Включен индикатор загрузки?</summary>
	public bool ProgressBarVisible {
		get {
			return (bool)GetValue(ProgressBarVisibleProperty);
		}
		set {
			SetValue(ProgressBarVisibleProperty, value);
		}
	}
}
}
