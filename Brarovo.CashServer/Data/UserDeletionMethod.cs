using System;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.DependencyInjection;
using RUser = Brarovo.Data.User;
using RGroup = Brarovo.Data.Group;
using RPenaltyOrBonusTransaction = Brarovo.Data.PenaltyOrBonusTransaction;
using PenaltyOrBonusTransaction = Brarovo.CashServer.Data.Entities.PenaltyOrBonusTransaction;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Метод удаления, используемый при авторизации пользователем.
	/// </summary>
	internal sealed class UserDeletionMethod : OrderDeletionMethod
	{
		/// <summary>
		/// Resolved from the dependency container on every access rather than cached in a field.
		/// </summary>
		private static ILocalTransactionManager LocalTransactionManager => DiHelper.Container.Resolve<ILocalTransactionManager>();

		/// <summary>
		/// Произведший удаление пользователь.
		/// </summary>
		public IUser User => user;

		/// <inheritdoc />
		public override DeletionMethodType DeletionMethodType => DeletionMethodType.WriteoffToEmployee;

		/// <inheritdoc />
		public override bool ShouldWriteoff => true;

		/// <summary>
		/// Payout group attached to each penalty transaction that Delete creates for this user.
		/// </summary>
		private readonly IGroup group;

		private readonly IUser user;

		private UserDeletionMethod()
		{
		}

		/// <param name="removalType">Тип удаления блюд.</param>
		/// <param name="user">Пользователь, производящий удаление.</param>
		/// <param name="group">Группа выплат, в которую должны включаться служебные транзакции удаления.</param>
		/// <param name="comment">Причина удаления.</param>
		public UserDeletionMethod(IRemovalType removalType, IUser user, IGroup group, string comment) :
			base(user.Id + "_dm", string.Format(IxteMex.Localization.Resources.CashServerLocalResources.UserDeletionMethodNameTemplate, user.Name), removalType, comment)
		{
			// The base constructor call has already read user.Id and user.Name, so a null user
			// fails before reaching this assignment.
			this.user = user;
			this.group = group;
		}

		/// <inheritdoc />
		public override void Delete(decimal sum, IUser cashier, IAuthData auth, string cause)
		{
			// The base deletion runs first; the penalty below is then recorded for the same sum.
			base.Delete(sum, cashier, auth, cause);
			var session = ServiceFactory.Instance.CafeSessions[ServiceFactory.Instance.LocalDevices.DefaultCashRegister];
			// The sum is negated, so deleting items worth 150 records -150 against the user who
			// deleted them, using the penalty type from the cafe setup and the cause as the
			// comment.
			var transaction = new PenaltyOrBonusTransaction(DateTime.Now, User, group, -sum,
				ServiceFactory.Instance.Config.CafeSetup.Instance.DeletionOfPrintedItemsPenaltyType, cashier, auth, session) { Comment = cause };
			// The transaction is saved through the local transaction manager before it is
			// converted and queued.
			LocalTransactionManager.SaveTransaction(transaction);

			// The entity is converted to the data-layer transaction type before it is placed on
			// the update queue.
			ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(transaction.NullSafeConvertTo<RPenaltyOrBonusTransaction>());
		}
	}
}
