/*
 * Holds an optional date and user for an operation, fixed at construction, and converts them into
 * the server-side OperationInfo.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	public sealed class OperationInfo : IOperationInfo, IRmsCompatible<Brarovo.Data.OperationInfo>
	{
		private readonly DateTime? date;

		[DefaultType(typeof(User))]
		private readonly IUser user;

		/// <summary>
		/// Leaves both date and user null.
		/// </summary>
		public OperationInfo()
		{
		}

		public OperationInfo(DateTime? date, IUser user)
		{
			this.date = date;
			this.user = user;
		}

		public DateTime? Date
		{
			get { return date; }
		}

		public IUser User
		{
			get { return user; }
		}

		Brarovo.Data.OperationInfo IRmsCompatible<Brarovo.Data.OperationInfo>.ConvertTo()
		{
			// Casts User to the concrete User class, so an IUser of any other type throws
			// InvalidCastException here.
			return new Brarovo.Data.OperationInfo { Date = this.Date, User = ((User)this.User).NullSafeConvertTo<Brarovo.Data.User>() };
		}
	}
}
