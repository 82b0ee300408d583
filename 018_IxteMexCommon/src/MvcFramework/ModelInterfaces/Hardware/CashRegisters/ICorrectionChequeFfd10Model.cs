using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	/// <summary>
	/// Model for a correction receipt entered as totals, without item lines. The payment sums
	/// follow CalculationSum, and the VAT sums split the same total by rate.
	/// </summary>
	public interface ICorrectionChequeFfd10Model : IDisposable
	{
		/// <summary>
		/// The register that will print the correction receipt. It is read-only, so it is fixed for
		/// the lifetime of the model.
		/// </summary>
		ICashRegister CashRegister { get; }

		/// <summary>
		/// The taxation system that is written into the correction receipt.
		/// </summary>
		CorrectionChequeTaxSystemType TaxSystemType { get; set; }

		/// <summary>
		/// Whether the correction is made on the owner's own initiative or on an instruction; see
		/// the CorrectionReason type.
		/// </summary>
		CorrectionReason Type { get; set; }

		/// <summary>
		/// The kind of document being corrected, for example an income or an expense.
		/// </summary>
		CorrectionDocumentType Operation { get; set; }

		/// <summary>
		/// The date of the document that is the basis for the correction.
		/// </summary>
		DateTime DocumentDate { get; set; }

		/// <summary>
		/// The single VAT rate used when the sum is not split by rate by hand.
		/// </summary>
		CorrectionChequeTaxRate TaxRate { get; set; }

		/// <summary>
		/// The payment type used when the payment sums are not entered separately.
		/// </summary>
		CorrectionChequePaymentType PaymentType { get; set; }

		/// <summary>
		/// Основание коррекции
		/// </summary>
		string CorrectionReason { get; set; }

		/// <summary>
		/// Номер документа основания коррекции.
		/// </summary>
		string DocumentNumber { get; set; }

		/// <summary>
		/// Полная сумма чека. Используется для самостоятельного расчета. Суммы оплат рассчитываются в соответствии с этой суммой.
		/// </summary>
		decimal CalculationSum { get; set; }

		/// <summary>
		/// Сумма расчета наличными
		/// </summary>
		decimal CashSum { get; set; }

		/// <summary>
		/// Сумма расчета электронными
		/// </summary>
		decimal ElectronicSum { get; set; }

		/// <summary>
		/// Сумма расчета предоплатой
		/// </summary>
		decimal PrepaySum { get; set; }

		/// <summary>
		/// Сумма расчета постоплатой (в кредит)
		/// </summary>
		decimal PostpaySum { get; set; }

		/// <summary>
		/// Сумма расчета встречным предоставлением
		/// </summary>
		decimal ConsiderationSum { get; set; }

		/// <summary>
		/// Сумма по чеку с НДС по ставке 10%
		/// </summary>
		decimal Vat10Sum { get; set; }

		/// <summary>
		/// Сумма по чеку с НДС по ставке 18%
		/// </summary>
		decimal Vat18Sum { get; set; }

		/// <summary>
		/// Сумма по чеку с НДС по ставке 20%
		/// </summary>
		decimal Vat20Sum { get; set; }

		/// <summary>
		/// Сумма по чеку с НДС по расч. ставке 10/110
		/// </summary>
		decimal Vat10To110Sum { get; set; }

		/// <summary>
		/// Сумма по чеку с НДС по расч. ставке 18/118
		/// </summary>
		decimal Vat18To118Sum { get; set; }

		/// <summary>
		/// Сумма по чеку с НДС по расч. ставке 20/120
		/// </summary>
		decimal Vat20To120Sum { get; set; }

		/// <summary>
		/// Сумма по чеку без НДС
		/// </summary>
		decimal NoVatSum { get; set; }

		/// <summary>
		/// Сумма по чеку с НДС по ставке 0%
		/// </summary>
		decimal Vat0Sum { get; set; }

		/// <summary>
		/// Расширенный режим
		/// </summary>
		bool AdvancedMode { get; set; }

		/// <summary>
		/// Доступна ли ставка НДС 20%
		/// </summary>
		bool IsAvailableVat20 { get; }

		/// <summary>
		/// Требуется ли указать основание коррекции
		/// </summary>
		bool IsValidCorrectionReason { get; }

		/// <summary>
		/// Требуется ли указать номер документа
		/// </summary>
		bool IsValidDocumentNumber { get; }

		/// <summary>
		/// Данные заполнены верно и можно формировать чек коррекции
		/// </summary>
		bool IsValid { get; }
	}
}
