using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для чекового принтера
	/// </summary>
	[DataClass("ChequePrinterDriver")]
	public abstract class ChequePrinterDriver : PrinterDriver
	{
		/// <summary>
		/// The optional capabilities are off here; a driver that has one overrides it.
		/// </summary>
		public virtual bool IsCancellationSupported => false;

		public virtual bool IsBillTaskSupported => false;

		public virtual bool NeedToCheckBillNumber => false;

		public virtual bool IsRegisterStatusSupported => false;

		public virtual bool PrintNonFiscalPrepayCheque => false;

		/// <summary>
		/// Печатать ли отдельно чек предоплаты, детализируя заказ по тарелкам
		/// </summary>
		public virtual bool PrintDetailedChequeWithPrepay => false;

		/// <summary>
		/// Драйвер поддерживает нестандартную функциональность фискального дубликата чека
		/// </summary>
		public virtual bool IsCustomDuplicateCheckSupported => false;

		public virtual bool IsBuyChequeSupported => false;
	}
}
