using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
	/// <summary>
	/// Guest row that holds only the name, copied at construction.
	/// </summary>
	public sealed class OrderGuestInfo : IOrderItemInfoBase
	{
		public string Name { get; }

		public OrderGuestInfo(IBaseOrderGuest guest)
		{
			if (guest == null)
			{
				throw new ArgumentNullException("guest");
			}
			this.Name = guest.Name;
		}
	}
}
