using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.Data {
	/// <summary>
	/// Метод удаления заказа
	/// </summary>
	public interface IOrderDeletionMethod {
		/// <summary>
		/// Уникальный идентификатор
		/// </summary>
		[NotNull] string Id { get; }

		/// <summary>
		/// Название
		/// </summary>
		[NotNull] string Name { get; }

		/// <summary>
		/// Списывать ли заказ
		/// </summary>
		bool ShouldWriteoff { get; }

		/// <summary>
		/// Кто удалил заказ
		/// </summary>
		[NotNull] IAuthData Auth { get; }

		/// <summary>
		/// Причина удаления (только для удаления или для списания)
		/// </summary>
		[CanBeNull] IRemovalType RemovalType { get; }

		/// <summary>
		///  Тип метода удаления
		/// </summary>
		[CanBeNull] DeletionMethodType DeletionMethodType { get; }

		/// <summary>
		/// Комментарий
		/// </summary>
		[CanBeNull] string Comment { get; }

		/// <summary>
		/// Удаление заказа
		/// </summary>
		void Delete(decimal sum, [NotNull] IUser cashier, [NotNull] IAuthData auth, string cause);
	}
}
