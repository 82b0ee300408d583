using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Итоги синхронизации для суммы.
	/// </summary>
	[DataClass( "WeldelixVerifySum" )]
	public class WeldelixVerifySum {
		/// <summary>
		/// Списания
		/// </summary>
		private Decimal? payOutSum;

		/// <summary>
		/// Пополнения
		/// </summary>
		private Decimal? payInSum;

		/// <summary>
		/// Начисления бонусов
		/// </summary>
		private Decimal? activationSum;

		/// <summary>
		/// Возвраты платежей
		/// </summary>
		private Decimal? voidSum;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty sum.
		/// </summary>
		protected WeldelixVerifySum() {
		}

		/// <summary>
		/// Stores four independent totals; no total or balance is derived from them here.
		/// </summary>
		public WeldelixVerifySum( Decimal? payOutSum, Decimal? payInSum, Decimal? activationSum, Decimal? voidSum ) {
			this.payOutSum = payOutSum;
			this.payInSum = payInSum;
			this.activationSum = activationSum;
			this.voidSum = voidSum;
		}

		/// <summary>
		/// Списания
		/// </summary>
		public Decimal? PayOutSum {
			get { return payOutSum; }
			set { payOutSum = value; }
		}

		/// <summary>
		/// Пополнения
		/// </summary>
		public Decimal? PayInSum {
			get { return payInSum; }
			set { payInSum = value; }
		}

		/// <summary>
		/// Начисления бонусов
		/// </summary>
		public Decimal? ActivationSum {
			get { return activationSum; }
			set { activationSum = value; }
		}

		/// <summary>
		/// Возвраты платежей
		/// </summary>
		public Decimal? VoidSum {
			get { return voidSum; }
			set { voidSum = value; }
		}
	}
}
