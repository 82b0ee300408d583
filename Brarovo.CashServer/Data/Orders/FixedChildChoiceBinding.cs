using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders {
	/// <summary>
	/// Дочерняя привязка блюда с зафиксированными значениями.
	/// </summary>
	/// <remarks>
	/// Неизменяемый объект.
	/// </remarks>
	[CashServerDataClass]
	public sealed class FixedChildChoiceBinding : IFixedChildChoiceBinding {
		/// <summary>
		/// Создает пустой экземпляр класса.
		/// </summary>
		public FixedChildChoiceBinding() { }

		/// <summary>
		/// Создает экземпляр класса из указанной привязки блюда.
		/// </summary>
		/// <param name="choiceBinding">Привязка блюда.</param>
		/// <param name="rank">Порядок, назначенный привязке блюда в заказе.</param>
		/// <param name="cookingPlace">Цех для приготовления позиции/технологической приписки</param>
		/// <param name="additionalCookingPlaces">Дополнительные цеха для приготовления позиции/технологической приписки</param>
		/// <param name="cookingPlaceType">Тип готовки позиции/технологической приписки</param>
		/// <param name="cookWithMainDish">
		/// Указывает, нужно ли готовить модификатор вместе с главным блюдом, если пользователь явно не указал обратное
		/// </param>
		/// <exception cref="System.ArgumentNullException">choiceBinding - null.</exception>
		public FixedChildChoiceBinding(IChildChoiceBinding choiceBinding, int rank,
			IRestaurantSection cookingPlace, IReadOnlyList<IRestaurantSection> additionalCookingPlaces,
			ICookingPlaceType cookingPlaceType, bool cookWithMainDish) {

			// additionalCookingPlaces is not checked and may be stored as null.
			if (choiceBinding == null) throw new ArgumentNullException(nameof(choiceBinding));
			if (cookingPlace == null) throw new ArgumentNullException(nameof(cookingPlace));
			if (cookingPlaceType == null) throw new ArgumentNullException(nameof(cookingPlaceType));

			// Amounts are copied as values at construction time, so later changes to the source
			// binding do not affect this object.
			this.product = choiceBinding.Product;
			this.minimumAmount = choiceBinding.MinimumAmount;
			this.maximumAmount = choiceBinding.MaximumAmount;
			this.freeOfChargeAmount = choiceBinding.FreeOfChargeAmount;
			this.defaultAmount = choiceBinding.DefaultAmount;
			this.hideIfDefaultAmount = choiceBinding.HideIfDefaultAmount;
			this.rank = rank;
			// The value is read through the product just stored, not from the binding. A binding
			// with a null Product throws NullReferenceException at this line.
			this.amountIndependentOfParentAmount = product.AmountIndependentOfParentAmount;
			this.cookingPlace = cookingPlace;
			this.additionalCookingPlaces = additionalCookingPlaces;
			this.cookingPlaceType = cookingPlaceType;
			this.cookWithMainDish = cookWithMainDish;
		}

		/// <summary>
		/// Создает копию исходной привязки блюда.
		/// </summary>
		/// <param name="source">Исходная привязка блюда.</param>
		/// <param name="cookingPlace">Цех для приготовления позиции/технологической приписки</param>
		/// <param name="additionalCookingPlaces">Дополнительные цеха для приготовления позиции/технологической приписки</param>
		/// <param name="cookingPlaceType">Тип готовки позиции/технологической приписки</param>
		/// <param name="cookWithMainDish">
		/// Нужно ли готовить модификатор вместе с главным блюдом, если пользователь явно не указал обратное
		/// </param>
		/// <exception cref="System.ArgumentNullException">source - null.</exception>
		public FixedChildChoiceBinding(IFixedChildChoiceBinding source, IRestaurantSection cookingPlace = null, IReadOnlyList<IRestaurantSection> additionalCookingPlaces = null,
			ICookingPlaceType cookingPlaceType = null, bool? cookWithMainDish = null) {
			// Copy constructor. Any argument left null keeps the source's value. cookWithMainDish
			// is nullable so that an explicit false can still override a source value of true.
			if (source == null) throw new ArgumentNullException(nameof(source));

			this.product = source.Product;
			this.minimumAmount = source.MinimumAmount;
			this.maximumAmount = source.MaximumAmount;
			this.freeOfChargeAmount = source.FreeOfChargeAmount;
			this.defaultAmount = source.DefaultAmount;
			this.hideIfDefaultAmount = source.HideIfDefaultAmount;
			// Rank is always copied from the source; this constructor cannot change it.
			this.rank = source.Rank;
			this.amountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
			// A source created through this constructor may itself hold null here, in which case
			// the copy stays null.
			this.cookingPlace = cookingPlace ?? source.CookingPlace;
			this.additionalCookingPlaces = additionalCookingPlaces ?? source.AdditionalCookingPlaces;
			this.cookingPlaceType = cookingPlaceType ?? source.CookingPlaceType;
			this.cookWithMainDish = cookWithMainDish ?? source.CookWithMainDish;
		}

		/// <summary>
		/// Блюдо для выбора (обязательно).
		/// </summary>
		[DefaultType(typeof(Product))]
		private readonly IProduct product;

		/// <summary>
		/// Минимальное количество, которое необходимо выбрать.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly int minimumAmount;

		/// <summary>
		/// Максимальное количество, которое может быть выбрано.
		/// </summary>
		private readonly int maximumAmount;

		/// <summary>
		/// Бесплатное количество.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly int freeOfChargeAmount;

		/// <summary>
		/// Количество выбранное по умолчанию.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly int defaultAmount;

		/// <summary>
		/// Включено ли скрытие дочернего блюда.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly bool hideIfDefaultAmount;

		/// <summary>
		/// Порядок блюда.
		/// </summary>
		private readonly int rank;

		/// <summary>
		/// Независимость дочерней позиции от количества основной
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly bool amountIndependentOfParentAmount;

		/// <summary>
		/// Цех для приготовления позиции/технологической приписки.
		/// </summary>
		[DefaultType(typeof(RestaurantSection))]
		private readonly IRestaurantSection cookingPlace;

		/// <summary>
		/// Дополнительные цеха для приготовления позиции/технологической приписки.
		/// </summary>
		[DefaultCollectionItemType(typeof(RestaurantSection))]
		private readonly IReadOnlyList<IRestaurantSection> additionalCookingPlaces;

		/// <summary>
		/// Тип готовки позиции/технологической приписки.
		/// </summary>
		[DefaultType(typeof(CookingPlaceType))]
		private readonly ICookingPlaceType cookingPlaceType;

		/// <summary>
		/// Нужно ли готовить модификатор вместе с главным блюдом, если пользователь явно не указал обратное.
		/// </summary>
		private readonly bool cookWithMainDish;

		#region Implementation of IChoiceBinding

		/// <summary>
		/// Блюдо для выбора (обязательно).
		/// </summary>
		public IProduct Product => product;

		/// <summary>
		/// Минимальное количество, которое необходимо выбрать.
		/// </summary>
		public int MinimumAmount => minimumAmount;

		/// <summary>
		/// Максимальное количество, которое может быть выбрано.
		/// </summary>
		public int MaximumAmount => maximumAmount;

		/// <summary>
		/// Бесплатное количество.
		/// </summary>
		public int FreeOfChargeAmount => freeOfChargeAmount;

		/// <summary>
		/// Количество выбранное по умолчанию.
		/// </summary>
		public int DefaultAmount => defaultAmount;

		/// <summary>
		/// Включено ли скрытие дочернего блюда.
		/// </summary>
		public bool HideIfDefaultAmount => hideIfDefaultAmount;

		/// <summary>
		/// Порядок блюда.
		/// </summary>
		public int Rank => rank;

		/// <summary>
		/// Независимость дочерней позиции от количества основной.
		/// </summary>
		public bool AmountIndependentOfParentAmount => amountIndependentOfParentAmount;

		#endregion

		/// <summary>
		/// Цех для приготовления позиции/технологической приписки.
		/// </summary>
		public IRestaurantSection CookingPlace => cookingPlace;

		/// <summary>
		/// Дополнительные цеха для приготовления позиции/технологической приписки.
		/// </summary>
		public IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces => additionalCookingPlaces;

		/// <summary>
		/// Тип готовки позиции/технологической приписки.
		/// </summary>
		public ICookingPlaceType CookingPlaceType => cookingPlaceType;

		/// <summary>
		/// Нужно ли готовить модификатор вместе с главным блюдом, если пользователь явно не указал обратное.
		/// </summary>
		public bool CookWithMainDish => cookWithMainDish;

		#region Equality members

		/// <summary>
		/// Compares the product, the amounts, the rank, the flags, the cooking place and the
		/// cooking place type. Two bindings that differ only in their additional cooking places
		/// count as equal.
		/// </summary>
		private bool Equals(FixedChildChoiceBinding other) {
			if (other == null) {
				return false;
			}

			if (ReferenceEquals(this, other)) {
				return true;
			}

			// cookingPlaceType and cookingPlace are called on this instance, so both must be
			// non-null on the left-hand object.
			return Equals(product, other.product)
				&& minimumAmount == other.minimumAmount
				&& maximumAmount == other.maximumAmount
				&& freeOfChargeAmount == other.freeOfChargeAmount
				&& defaultAmount == other.defaultAmount
				&& hideIfDefaultAmount == other.hideIfDefaultAmount
				&& rank == other.rank
				&& amountIndependentOfParentAmount == other.amountIndependentOfParentAmount
				&& cookingPlaceType.Equals(other.cookingPlaceType)
				&& cookingPlace.Equals(other.cookingPlace)
				&& cookWithMainDish == other.cookWithMainDish;
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}

			if (ReferenceEquals(this, obj)) {
				return true;
			}

			// Only an exact FixedChildChoiceBinding can be equal. Another implementation of the
			// same interface never is.
			return obj is FixedChildChoiceBinding && Equals((FixedChildChoiceBinding)obj);
		}

		/// <summary>
		/// The hash uses only fields that also take part in Equals, so equal objects always get
		/// equal hashes. The cooking place fields are left out; this lowers spread but never breaks
		/// the contract.
		/// </summary>
		public override int GetHashCode() {
			// unchecked lets the multiply-and-xor wrap around on overflow instead of throwing.
			unchecked {
				var hashCode = (product != null ? product.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ minimumAmount;
				hashCode = (hashCode * 397) ^ maximumAmount;
				hashCode = (hashCode * 397) ^ freeOfChargeAmount;
				hashCode = (hashCode * 397) ^ defaultAmount;
				hashCode = (hashCode * 397) ^ hideIfDefaultAmount.GetHashCode();
				hashCode = (hashCode * 397) ^ rank.GetHashCode();
				hashCode = (hashCode * 397) ^ amountIndependentOfParentAmount.GetHashCode();
				return hashCode;
			}
		}

		#endregion
	}
}
