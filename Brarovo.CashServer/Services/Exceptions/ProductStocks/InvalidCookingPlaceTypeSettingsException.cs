using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Exceptions.ProductStocks
{
	/// <summary>
	/// Исключение, информирующее о некорректной привязке продукта к типу точки приготовления.
	/// </summary>
	public sealed class InvalidCookingPlaceTypeSettingsException : Exception
	{
		private readonly IProduct product;

		public InvalidCookingPlaceTypeSettingsException(IProduct product)
		{
			// The product is required.
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			this.product = product;
		}

		public IProduct Product => product;
	}
}
