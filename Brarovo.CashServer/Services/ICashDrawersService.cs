using System;
using System.Collections.Generic;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// WCF contract for linking cash drawers to users per register; only the members marked
	/// OperationContract are exposed remotely, the rest are in-process only.
	/// </summary>
	[ServiceContract(Namespace = "http://braratro.ru/")]
	public interface ICashDrawersService : IInitable, IDisposable, IHostedRemoteService, IIpcService
	{
		/// <summary>
		/// Добавить связь между денежным ящиком и пользователем.
		/// </summary>
		/// <param name="cashRegisterId"> Идентификатор кассы, к которой привязан денежный ящик.</param>
		/// <param name="cashDrawerId"> Идентификатор денежного ящика</param>
		/// <param name="cashierId"> Идентификатор кассира.</param>
		/// <param name="managerId"> Идентификатор менеджера.</param>
		[OperationContract]
		bool Add(Guid cashRegisterId, Guid? cashDrawerId, Guid cashierId, Guid managerId);

		/// <summary>
		/// Удалить связь между денежным ящиком и пользователем.
		/// </summary>
		/// <param name="cashRegisterId"> Идентификатор кассы, к которой привязан денежный ящик.</param>
		/// <param name="cashDrawerId"> Идентификатор денежного ящика.</param>
		/// <param name="cashierId"> Идентификатор кассира.</param>
		/// <param name="managerId"> Идентификатор менеджера.</param>
		[OperationContract]
		bool Remove(Guid cashRegisterId, Guid? cashDrawerId, Guid cashierId, Guid managerId);

		/// <summary>
		/// Использовать привязку денежных ящиков к кассовым аппаратам вместо привязки денежных ящиков к пользователям.
		/// </summary>
		bool UseCashDrawersMapping { get; }

		/// <summary>
		/// Получает внешний выдвижной денежный ящик, привязанный к кассе.
		/// </summary>
		/// <param name="cashRegister">Касса, к которой привязан денежный ящик.</param>
		ICashDrawer GetFirstExternalCashDrawer(ICashRegister cashRegister);

		/// <summary>
		/// Возвращает список привязанных пользователей для каждого денежного ящика.
		/// </summary>
		IDictionary<ICashDrawerHolder, IList<IUser>> GetCashDrawersWithUsers();

		/// <summary>
		/// Возвращает первый привязанный к пользователю денежный ящик.
		/// </summary>
		/// <param name="cashRegister">Касса, с которой осуществляется работа пользователя.</param>
		/// <param name="user">Пользователь.</param>
		ICashDrawerHolder GetFirstCashDrawer(ICashRegister cashRegister, IUser user);

		/// <summary>
		/// Возвращает денежные ящики, привязанные к кассе, которые привязаны к пользователю.
		/// </summary>
		/// <param name="cashRegister">Касса, с которой осуществляется работа пользователя.</param>
		/// <param name="user">Пользователь.</param>
		List<ICashDrawerHolder> GetLinkedCashDrawers(ICashRegister cashRegister, IUser user);

		/// <summary>
		/// Возвращает денежные ящики, привязанные к пользователю.
		/// </summary>
		/// <param name="cashRegister">Касса, с которой осуществляется работа пользователя.</param>
		/// <param name="user">Пользователь.</param>
		List<ICashDrawerHolder> GetUserCashDrawers(ICashRegister cashRegister, IUser user);

		/// <summary>
		/// Возвращает привязанных к денежному ящику пользователей.
		/// </summary>
		/// <param name="cashDrawerHolder">Денежный ящик.</param>
		IList<IUser> GetLinkedUsers(ICashDrawerHolder cashDrawerHolder);

		/// <summary>
		/// Возвращает денежные ящики, которые можно использовать на смене.
		/// </summary>
		/// <param name="cashRegister">Касса, с которой осуществляется работа пользователя.</param>
		IEnumerable<ICashDrawerHolder> GetAllCashDrawerHolders(ICashRegister cashRegister);

		/// <summary>
		/// Проверить, что денежный ящик открыт.
		/// </summary>
		/// <param name="cashDrawer">Денежный ящик, состояние которого нужно проверить.</param>
		[OperationContract]
		AgentPostResult CheckIsDrawerOpened(ICashDrawer cashDrawer);

		/// <summary>
		/// Открыть денежный ящик.
		/// </summary>
		/// <param name="cashDrawer">Денежный ящик.</param>
		[OperationContract]
		AgentPostResult OpenDrawer(ICashDrawer cashDrawer);
	}
}
