using System;

using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders {
	/// <summary>
	/// Билдер данных о купоне Card51.
	/// </summary>
	public sealed class Card51CouponInfoBuilder : ICard51CouponInfoBuilder {
		#region Поля
		private string series;
		private string number;
		private bool applied;
		/// <summary>
		/// This holds the cached immutable result; it is null until first requested or after any
		/// change.
		/// </summary>
		private ICard51CouponInfo card51CouponInfo;
		#endregion
		#region Свойства

		/// <summary>
		/// Серия купона.
		/// </summary>
		public string Series {
			get { return series; }
			set {
				if (series == value) {
					return;
				}
				series = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Номер купона.
		/// </summary>
		public string Number {
			get { return number; }
			set {
				if (number == value) {
					return;
				}
				number = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Статус применения купона.
		/// </summary>
		public bool Applied {
			get { return applied; }
			set {
				if (applied == value) {
					return;
				}
				applied = value;
				Invalidate();
			}
		}

		#endregion
		#region Конструкторы

		/// <summary>
		/// Инициализует новый экземпляр <see cref="Card51CouponInfoBuilder"/>.
		/// </summary>
		public Card51CouponInfoBuilder() {
		}

		/// <summary>
		/// Инициализует новый экземпляр <see cref="Card51CouponInfoBuilder"/>.
		/// </summary>
		/// <param name="card51CouponInfo">Данные о купоне Card51.</param>
		public Card51CouponInfoBuilder(ICard51CouponInfo card51CouponInfo) {
			if (card51CouponInfo == null) {
				throw new ArgumentNullException("card51CouponInfo");
			}
			// A plain coupon info is reused as the cached result; a builder passed in is only
			// copied, since it can still change.
			if (!(card51CouponInfo is IEntityBuilder)) {
				this.card51CouponInfo = card51CouponInfo;
			}

			series = card51CouponInfo.Series;
			number = card51CouponInfo.Number;
			applied = card51CouponInfo.Applied;
		}

		#endregion

		/// <summary>
		/// This writes the fields directly and drops the cached result; the parent is not
		/// invalidated.
		/// </summary>
		public void Update(ICard51CouponInfo card51CouponInfo) {
			if (card51CouponInfo == null) {
				throw new ArgumentNullException("card51CouponInfo");
			}
			series = card51CouponInfo.Series;
			number = card51CouponInfo.Number;
			applied = card51CouponInfo.Applied;
			this.card51CouponInfo = null;
		}

		public IEntityBuilder Parent { get; set; }

		/// <summary>
		/// Инвалидировать данные.
		/// </summary>
		public void Invalidate() {
			card51CouponInfo = null;
			if (Parent != null) {
				Parent.Invalidate();
			}
		}

		/// <summary>
		/// Возвращает результат, сгенерированный билдером
		/// </summary>
		public ICard51CouponInfo ToCard51CouponInfo() {
			// The result is created once and then shared until the next change clears the cache.
			return card51CouponInfo ?? (card51CouponInfo = new Card51CouponInfo(Series, Number, Applied));
		}
	}
}
