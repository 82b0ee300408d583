/*
 * Represents one excise mark of an invoice line and mirrors its confirmation state into the shared
 * confirmation item's mark list. A mark counts as confirmed at construction when that list already
 * holds an entry with the same mark string. Confirm increments ConfirmCount and adds an entry on
 * first use, while ClearConfirmation resets the count and removes the entry. Each ConfirmCount
 * change runs a callback that sets Confirmed to whether the count is above zero.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using Brarovo.Framework;

namespace IxteMex.Model.Egais {
/// <summary>
/// Модель редактирования акцизной марки позиции входящей накладной ЕГАИС.
/// </summary>
internal sealed class EgaisIncomingInvoiceItemMarkEditModel : ModelBase<EgaisIncomingInvoiceItemMarkEditModel>, IEgaisIncomingInvoiceItemMarkEditModel {
	private static readonly DependencyPropertyKey ConfirmCountPropertyKey =
		RegisterReadOnly((EgaisIncomingInvoiceItemMarkEditModel o) => o.ConfirmCount, ConfirmCountChanged_UpdateCache);

	public static readonly DependencyProperty ConfirmCountProperty = ConfirmCountPropertyKey.DependencyProperty;

	private static readonly DependencyPropertyKey ConfirmedPropertyKey =
		RegisterReadOnly((EgaisIncomingInvoiceItemMarkEditModel o) => o.Confirmed);

	public static readonly DependencyProperty ConfirmedProperty = ConfirmedPropertyKey.DependencyProperty;

	private readonly int num;

	private readonly string box;

	private readonly string mark;

	private readonly EgaisMarkConfirmItem markConfirmItem;

	private EgaisMark egaisMark;

	/// <summary>Конструктор модели</summary>
	public EgaisIncomingInvoiceItemMarkEditModel(EgaisMarkBox markBox, EgaisMark mark, int num, EgaisMarkConfirmItem markConfirmItem) {
		if (markBox == null)
			throw new ArgumentNullException("markBox");
		if (mark == null)
			throw new ArgumentNullException("mark");
		if (markConfirmItem == null)
			throw new ArgumentNullException("markConfirmItem");
		this.num = num;
		this.markConfirmItem = markConfirmItem;
		box = markBox.BoxNumber;
		this.mark = mark.Mark;
		// The comparison is culture-invariant and case-sensitive; SingleOrDefault throws if the
		// item lists the same mark string twice.
		egaisMark = markConfirmItem.Marks.SingleOrDefault(em => string.Equals(em.Mark, this.mark, StringComparison.InvariantCulture));
		// ConfirmCount still starts at 0 here, so a first Confirm raises it to 1 and the callback
		// keeps Confirmed true.
		Confirmed = egaisMark != null;
	}

	/// <summary>Порядковый номер</summary>
	public int Num => num;

	/// <summary>Номер ящика</summary>
	public string Box => box;

	/// <summary>Марка</summary>
	public string Mark => mark;
	private void ConfirmCountChanged() {
		Confirmed = ConfirmCount > 0;
	}

	/// <summary>Очистка подтверждения</summary>
	public bool ClearConfirmation() {
		// Returns whether the mark was confirmed before the call, letting callers tell if anything
		// was cleared.
		var result = Confirmed;
		ConfirmCount = 0;
		// Set explicitly because, when ConfirmCount was already 0, the change callback may not
		// run, yet Confirmed can be true from construction.
		Confirmed = false;
		if (egaisMark != null) {
			markConfirmItem.Marks.Remove(egaisMark);
			egaisMark = null;
		}
		return result;
	}

	/// <summary>Подтвердить</summary>
	public void Confirm() {
		ConfirmCount++;
		// Only the first confirmation adds an entry; later calls just raise the count, so this
		// model adds at most one entry to the item.
		if (egaisMark == null) {
			egaisMark = new EgaisMark(Mark);
			markConfirmItem.Marks.Add(egaisMark);
		}
	}
	private static void ConfirmCountChanged_UpdateCache(EgaisIncomingInvoiceItemMarkEditModel self, DpChangedEventArgs<int> e) {
		self.ConfirmCountChanged();
	}

	/// <summary>Количество подтверждений</summary>
	public int ConfirmCount {
		get {
			return (int)GetValue(ConfirmCountProperty);
		}
		private set {
			SetValue(ConfirmCountPropertyKey, value);
		}
	}

	/// <summary>Подтождена ли марка?</summary>
	public bool Confirmed {
		get {
			return (bool)GetValue(ConfirmedProperty);
		}
		private set {
			SetValue(ConfirmedPropertyKey, value);
		}
	}
}
}
