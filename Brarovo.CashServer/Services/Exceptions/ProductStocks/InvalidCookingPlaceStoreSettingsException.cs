using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Exceptions.ProductStocks
{
	/// <summary>
	/// Исключение, информирующее о некорректной привязке продукта к участку кухни по точке приготовления склада.
	/// </summary>
	public sealed class InvalidCookingPlaceStoreSettingsException : Exception
	{
		private readonly IProduct product;
		private readonly IRestaurantSection cookingPlace;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="InvalidCookingPlaceStoreSettingsException"/> с продуктом
		/// <paramref name="product"/> и точкой приготовления <paramref name="cookingPlace"/>.
		/// </summary>
		/// <param name="product">Продукт.</param>
		/// <param name="cookingPlace">Точка приготовления.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>
		/// <paramref name="product"/> is <see langword="null"/>.
		/// </para>
		/// -or-
		/// <para>
		/// <paramref name="cookingPlace"/> is <see langword="null"/>.
		/// </para>
		/// </exception>
		public InvalidCookingPlaceStoreSettingsException(IProduct product, IRestaurantSection cookingPlace)
		{
			// Both the product and the cooking place are required.
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			if (cookingPlace == null)
				throw new ArgumentNullException(nameof(cookingPlace));

			this.product = product;
			this.cookingPlace = cookingPlace;
		}

		/// <summary>
		/// Продукт.
		/// </summary>
		public IProduct Product => product;

		/// <summary>
		/// Точка приготовления.
		/// </summary>
		public IRestaurantSection CookingPlace => cookingPlace;
	}
}
