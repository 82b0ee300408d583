/*
 * Copies a cash server order combo into a template model. The constructor reads all five values of
 * the source once into readonly fields, and the properties return those copies. Later changes to
 * the source combo therefore do not show through.
 */
using System;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	internal sealed class OrderCombo : IOrderCombo
	{
		#region Fields (5)

		private readonly Guid id;
		private readonly string name;
		private readonly int orderRank;
		private readonly decimal price;
		private readonly int amount;

		#endregion Fields

		#region Construction

		/// <summary>
		/// There is no null check here, so a null combo throws NullReferenceException on the first
		/// read.
		/// </summary>
		public OrderCombo(Brarovo.CashServer.Services.Data.Orders.IOrderCombo combo)
		{
			id = combo.Id;
			name = combo.Name;
			orderRank = combo.OrderRank;
			price = combo.Price;
			amount = combo.Amount;
		}

		#endregion Construction

		#region Public instance properties (5)

		/// <summary>
		/// Идентификатор
		/// </summary>
		public Guid Id
		{
			get { return id; }
		}

		/// <summary>
		/// Имя
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Порядковый номер
		/// </summary>
		public int OrderRank
		{
			get { return orderRank; }
		}

		/// <summary>
		/// Цена
		/// </summary>
		public decimal Price
		{
			get { return price; }
		}

		/// <summary>
		/// Количество
		/// </summary>
		public int Amount
		{
			get { return amount; }
		}

		#endregion Public instance properties
	}
}
