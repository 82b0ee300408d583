using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
  /// <summary>
  /// Интерфейс сервиса расписания сотрудников.
  /// </summary>
  public interface IEmployeesScheduleService : IInitable
  {
    /// <summary>
    /// Обновляет позиции расписания сотрудников.
    /// </summary>
    /// <param name="scheduleItems">Позиции расписания</param>
    void Update(ICollection<EmployeeScheduleItem> scheduleItems);

    /// <summary>
    /// Возвращает список ролей, которые могут делать те, у кого пользователь <paramref name="user"/>
    /// имеет возможность назначать сотрудников в его расписании.
    /// </summary>
    /// <param name="user">авторизованный пользователь</param>
    /// <param name="time">время, когда будут назначаться роли</param>
    /// <returns>список ролей</returns>
    HashSet<IRole> GetAvailableScheduleRolesFor(IUser user, DateTime time);

    /// <summary>
    /// Событие, когда расписание сотрудника изменилось.
    /// </summary>
    IObservable<System.Reactive.Unit> ScheduleChanged { get; }
  }
}
