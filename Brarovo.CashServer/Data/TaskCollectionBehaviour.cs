namespace Brarovo.CashServer.Data {
	/// <summary>
	/// Stack is zero, so an unset value means the newest tasks run first.
	/// </summary>
	public enum TaskCollectionBehaviour {
		/// <summary>
		/// Выполняются последние добавленные задачи. 
		/// Задачи выполняются в обратном порядке от момента добавления.
		/// </summary>
		Stack,

		/// <summary>
		/// Выполняются задачи в порядке их добавления
		/// </summary>
		Queue
	}
}
