/*
 * Holds a product's name, amount and state as read-only dependency properties. They are set once
 * in the constructor, and only the private setters hold the property keys, so outside code cannot
 * change them. Unlike OrderInfoItem, State here is read straight from the dependency property. It
 * defaults to Added and triggers no change callback or notification.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Model.Orders
{
    internal class OrderInfoSimpleItem : ModelBase<OrderInfoSimpleItem>, IOrderInfoSimpleItem
	{
		private static readonly DependencyPropertyKey StatePropertyKey = RegisterReadOnly(o => o.State, OrderProductState.Added);
		public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey NamePropertyKey = RegisterReadOnly(o => o.Name);
		public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey AmountPropertyKey = RegisterReadOnly(o => o.Amount);
		public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

		public OrderInfoSimpleItem(string name, decimal amount, OrderProductState state)
		{
			Name = name;
			Amount = amount;
			State = state;
		}

		public OrderProductState State
		{
			get { return (OrderProductState)GetValue(StateProperty); }
			private set { SetValue(StatePropertyKey, value); }
		}

		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			private set { SetValue(NamePropertyKey, value); }
		}

		public decimal Amount
		{
			get { return (decimal)GetValue(AmountProperty); }
			private set { SetValue(AmountPropertyKey, value); }
		}
	}
}
