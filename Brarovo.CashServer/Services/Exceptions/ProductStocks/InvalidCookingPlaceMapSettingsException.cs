using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Exceptions.ProductStocks
{
	/// <summary>
	/// Исключение, информирующее о некорректной привязке продукта к точке приготовления по типу точки приготовления
	/// товара.
	/// </summary>
	public sealed class InvalidCookingPlaceMapSettingsException : Exception
	{
		private readonly IProduct product;
		private readonly IGroup group;
		private readonly ICookingPlaceType cookingPlaceType;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="InvalidCookingPlaceMapSettingsException"/> с
		/// <paramref name="product"/>, <paramref name="group"/> и <paramref name="cookingPlaceType"/>.
		/// </summary>
		/// <param name="product">Продукт.</param>
		/// <param name="group">Группа продукта.</param>
		/// <param name="cookingPlaceType">Тип точки приготовления.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>
		/// <paramref name="product"/> is <see langword="null"/>.
		/// </para>
		/// -or-
		/// <para>
		/// <paramref name="group"/> is <see langword="null"/>.
		/// </para>
		/// -or-
		/// <para>
		/// <paramref name="cookingPlaceType"/> is <see langword="null"/>.
		/// </para>
		/// </exception>
		public InvalidCookingPlaceMapSettingsException(IProduct product, IGroup group, ICookingPlaceType cookingPlaceType)
		{
			// All three values are required, so the exception always carries a complete context
			// for reporting.
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			if (group == null)
				throw new ArgumentNullException(nameof(group));

			if (cookingPlaceType == null)
				throw new ArgumentNullException(nameof(cookingPlaceType));

			this.group = group;
			this.cookingPlaceType = cookingPlaceType;
			this.product = product;
		}

		/// <summary>
		/// Продукт.
		/// </summary>
		public IProduct Product => product;

		/// <summary>
		/// Группа продукта.
		/// </summary>
		public IGroup Group => group;

		/// <summary>
		/// Тип точки приготовления.
		/// </summary>
		public ICookingPlaceType CookingPlaceType => cookingPlaceType;
	}
}
