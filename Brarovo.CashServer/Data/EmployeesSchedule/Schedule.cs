/*
 * Keeps the employee schedule as a list of ScheduleItem entries. ConvertFrom replaces the whole
 * list with the server's schedule items. It resolves each employee and each role against the User
 * and Role entities from Services.ServerEntities, and drops any item it cannot resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Data.Loyalty;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Data.EmployeesSchedule
{
    /// <summary>
    /// Расписание сотрудников
    /// </summary>
    [FrontRootEntity]
    public sealed class Schedule : FrontEntity
    {
        /// <summary>
        /// Отрезки расписания, положенные в эту плоскость 
        /// </summary>
        private List<ScheduleItem> scheduleItems;

        /// <summary>
        /// Конструктор по умолчанию 
        /// </summary>
        public Schedule()
        {
            // Starts with an empty list, so ScheduleItems is non-null before any call to
            // ConvertFrom.
            scheduleItems = new List<ScheduleItem>();
        }

        /// <summary>
        /// Сработает только при заливке с клиента
        /// </summary>
        private Schedule(Guid id, List<ScheduleItem> scheduleItems) : base(id)
        {
            // Copies the given list, so this schedule and the caller's list do not share later
            // changes. A null list makes the List constructor throw.
            this.scheduleItems = new List<ScheduleItem>(scheduleItems);
        }

        /// <summary>
        /// Отрезки расписания
        /// </summary>
        public IReadOnlyCollection<ScheduleItem> ScheduleItems
        {
            // Returns the live list. A reference taken before ConvertFrom keeps pointing at the
            // old list, because ConvertFrom assigns a new one.
            get { return scheduleItems; }
        }

        /// <summary>
        /// Метод для конвертации расписания из Data в CashServer.Data 
        /// </summary>
        /// <param name="serverScheduleItems">Коллекция серверных элементов расписания</param>
        public void ConvertFrom(ICollection<Brarovo.Data.EmployeeScheduleItem> serverScheduleItems)
        {
            if (serverScheduleItems == null)
                throw new ArgumentNullException(nameof(serverScheduleItems));

            var serverEntitiesManager = Services.ServerEntities;
            // ToDictionary throws ArgumentException if two users share an Id; the same applies to
            // two roles.
            var allUsersById =
                serverEntitiesManager.GetAll<User>()
                    .ToDictionary(user => user.Id);
            var allRolesById =
                serverEntitiesManager.GetAll<Role>()
                    .ToDictionary(role => role.Id);

            // An item is kept only if its employee Id is among the users and its role is either
            // null or among the roles. For example, an item whose role Id is not found is dropped
            // entirely rather than kept without a role. Both dates pass through
            // GetValueOrFakeDefault.
            scheduleItems = serverScheduleItems.Where(item => allUsersById.ContainsKey(item.Employee.Id) && (item.Role == null || allRolesById.ContainsKey(item.Role.Id))).Select(item => new ScheduleItem(item.DateFrom.GetValueOrFakeDefault(),
                item.DateTo.GetValueOrFakeDefault(),
                allUsersById[item.Employee.Id],
                item.Role == null ? null : allRolesById[item.Role.Id])).ToList();
        }
    }
}
