namespace Brarovo.Data
{
	/// <summary>
	/// Сущность транзакции по карте Эпитома
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EpitomeTransaction")]
	public class EpitomeTransaction
	{
		#region Поля

		/// <summary>
		/// Every field is nullable or a reference, so an instance built by the parameterless
		/// constructor carries no card, terminal, sum or time until the RPC layer fills them in.
		/// </summary>
		private EpitomeCard epitomeCard;
		private string terminalID;
		private decimal? sum;
		private System.DateTime? epitomeOperationTime;

		#endregion

		#region Конструкторы

		/// <summary>Для внутреннего использования в RPC</summary>
		public EpitomeTransaction()
		{
		}

		/// <summary>Создание хранимой копии</summary>
		public EpitomeTransaction(
			EpitomeCard epitomeCard,
			string terminalID,
			decimal? sum,
			System.DateTime? epitomeOperationTime
		)
		{
			// The constructor stores its arguments without any check; a null card or terminal is
			// kept as it is.
			this.epitomeCard = epitomeCard;
			this.terminalID = terminalID;
			this.sum = sum;
			this.epitomeOperationTime = epitomeOperationTime;
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Карта по которой произвели данную транзакцию
		/// </summary>
		public EpitomeCard EpitomeCard
		{
			get { return epitomeCard; }
			set { epitomeCard = value; }
		}

		/// <summary>
		/// Идентификатор терминала, с которого была произведена операция. С этим числом сервер в реплику контрагента записывает время последней транзакции. Разрешенные символы: <tt> 0-9 A-Z _ . - </tt>.
		/// </summary>
		public string TerminalID
		{
			get { return terminalID; }
			set { terminalID = value; }
		}

		/// <summary>
		/// Сумма транзакции. Принятые дробные разделители: <tt>. ,</tt>.
		/// </summary>
		public decimal? Sum
		{
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Время транзакции
		/// </summary>
		public System.DateTime? EpitomeOperationTime
		{
			get { return epitomeOperationTime; }
			set { epitomeOperationTime = value; }
		}

		#endregion
	}
}
