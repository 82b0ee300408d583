/*
 * Client proxy for four AnnouncementService operations: a filtered query over all announcements,
 * the front announcements for a given user, the office announcements, and a bulk save or update.
 * The constructor builds one caller per operation and registers its arguments; the office query
 * registers none and is called with an empty array. Every operation has three overloads sharing
 * its caller, which return a call object, report through callbacks, or return a task. Each
 * overload builds its argument array in registration order.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Collections.Generic;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;
    using Brarovo.Common.ServiceModel.Client;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.XmlSerialization;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Data.RelationServices;
    using Brarovo.Framework.Data.SpecialEntities;

    internal class AnnouncementService : IAnnouncementService
    {
        /// <summary>
        /// Built once in the constructor; the three overloads of each operation reuse the same
        /// instance.
        /// </summary>
        private readonly RemoteMethodCaller getAllAnnouncementsCaller;
        private readonly RemoteMethodCaller getAnnouncementsFrontCaller;
        private readonly RemoteMethodCaller getAnnouncementsOfficeCaller;
        private readonly RemoteMethodCaller saveOrUpdateAnnouncementsCaller;

        internal AnnouncementService()
        {
            this.getAllAnnouncementsCaller = new RemoteMethodCaller("AnnouncementService", "getAllAnnouncements");
            this.getAllAnnouncementsCaller.AddArg("user", typeof(User));
            // departments is a HashSet, so entries that the entity type's equality treats as equal
            // are held only once before the call is made.
            this.getAllAnnouncementsCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
            // The date bounds and the two visibility filters are nullable, so each may be sent
            // without a value; the two include flags are plain bools and always carry one.
            this.getAllAnnouncementsCaller.AddArg("dateFrom", typeof(Nullable<DateTime>));
            this.getAllAnnouncementsCaller.AddArg("dateTo", typeof(Nullable<DateTime>));
            this.getAllAnnouncementsCaller.AddArg("visibleInFront", typeof(Nullable<bool>));
            this.getAllAnnouncementsCaller.AddArg("visibleInOffice", typeof(Nullable<bool>));
            this.getAllAnnouncementsCaller.AddArg("includeDeleted", typeof(bool));
            this.getAllAnnouncementsCaller.AddArg("includeExpired", typeof(bool));
            this.getAnnouncementsFrontCaller = new RemoteMethodCaller("AnnouncementService", "getAnnouncementsFront");
            this.getAnnouncementsFrontCaller.AddArg("user", typeof(User));
            // No AddArg follows, so this operation takes no arguments, and its methods below pass
            // an empty array to match.
            this.getAnnouncementsOfficeCaller = new RemoteMethodCaller("AnnouncementService", "getAnnouncementsOffice");
            this.saveOrUpdateAnnouncementsCaller = new RemoteMethodCaller("AnnouncementService", "saveOrUpdateAnnouncements");
            // The whole collection goes as one argument, so a single remote call saves or updates
            // many announcements.
            this.saveOrUpdateAnnouncementsCaller.AddArg("announcements", typeof(ICollection<Announcement>));
        }

        public IServiceMethodCall<List<Announcement>> GetAllAnnouncements(User user, HashSet<DepartmentEntity> departments, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, Nullable<bool> visibleInFront, Nullable<bool> visibleInOffice, bool includeDeleted, bool includeExpired)
        {
            // Eight values in registered order: user, departments, from, to, front, office,
            // deleted, expired. Swapping two of the same type, such as the two nullable bools or
            // the two plain bools, would still compile, so this order needs care.
            return this.getAllAnnouncementsCaller.CreateCall<List<Announcement>>(new object[] { user, departments, dateFrom, dateTo, visibleInFront, visibleInOffice, includeDeleted, includeExpired });
        }

        public IServiceMethodCall<List<Announcement>> GetAnnouncementsFront(User user)
        {
            return this.getAnnouncementsFrontCaller.CreateCall<List<Announcement>>(new object[] { user });
        }

        public IServiceMethodCall<List<Announcement>> GetAnnouncementsOffice()
        {
            // new object[0] stands for no arguments, matching the empty registration.
            return this.getAnnouncementsOfficeCaller.CreateCall<List<Announcement>>(new object[0]);
        }

        public IServiceMethodCall<object> SaveOrUpdateAnnouncements(ICollection<Announcement> announcements)
        {
            return this.saveOrUpdateAnnouncementsCaller.CreateCall<object>(new object[] { announcements });
        }


        /// <summary>
        /// The same eight values as the call-object overload, followed by the result callback, the
        /// error callback and a trailing null passed to CallAsync.
        /// </summary>
        public void GetAllAnnouncements(User user, HashSet<DepartmentEntity> departments, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, Nullable<bool> visibleInFront, Nullable<bool> visibleInOffice, bool includeDeleted, bool includeExpired, AsyncErrorHandler errorHandler, Action<List<Announcement>> resultHandler)
        {
            this.getAllAnnouncementsCaller.CallAsync<List<Announcement>>(
                new object[] { user, departments, dateFrom, dateTo, visibleInFront, visibleInOffice, includeDeleted, includeExpired }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void GetAnnouncementsFront(User user, AsyncErrorHandler errorHandler, Action<List<Announcement>> resultHandler)
        {
            this.getAnnouncementsFrontCaller.CallAsync<List<Announcement>>(
                new object[] { user }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void GetAnnouncementsOffice(AsyncErrorHandler errorHandler, Action<List<Announcement>> resultHandler)
        {
            this.getAnnouncementsOfficeCaller.CallAsync<List<Announcement>>(
                new object[0], 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void SaveOrUpdateAnnouncements(ICollection<Announcement> announcements, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // There is no typed result, so the non-generic CallAsync and a parameterless Action
            // are used.
            this.saveOrUpdateAnnouncementsCaller.CallAsync(
                new object[] { announcements }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// The task form adds asyncState and an optional timeout, which is null when left out, and
        /// forwards both to Call.
        /// </summary>
        public Task<List<Announcement>> GetAllAnnouncements(User user, HashSet<DepartmentEntity> departments, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, Nullable<bool> visibleInFront, Nullable<bool> visibleInOffice, bool includeDeleted, bool includeExpired, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getAllAnnouncementsCaller.Call<List<Announcement>>(
                new object[] { user, departments, dateFrom, dateTo, visibleInFront, visibleInOffice, includeDeleted, includeExpired }, 
                asyncState, 
                requestTimeout);
        }

        public Task<List<Announcement>> GetAnnouncementsFront(User user, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getAnnouncementsFrontCaller.Call<List<Announcement>>(
                new object[] { user }, 
                asyncState, 
                requestTimeout);
        }

        /// <summary>
        /// Still passes an empty array, so the argument list stays aligned with the parameterless
        /// registration.
        /// </summary>
        public Task<List<Announcement>> GetAnnouncementsOffice(object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getAnnouncementsOfficeCaller.Call<List<Announcement>>(
                new object[0], 
                asyncState, 
                requestTimeout);
        }

        public Task<object> SaveOrUpdateAnnouncements(ICollection<Announcement> announcements, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.saveOrUpdateAnnouncementsCaller.Call<object>(
                new object[] { announcements }, 
                asyncState, 
                requestTimeout);
        }
    }
}
