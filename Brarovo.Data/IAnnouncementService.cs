/*
 * Declares the service contract for reading and saving announcements. Separate reads exist for
 * office and front use, plus a filtered read of all announcements and a batch save. Each operation
 * comes in IServiceMethodCall, callback and Task forms.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IAnnouncementService
    {
        /// <summary>
        /// The office list takes no parameters, while the front list below needs a User.
        /// </summary>
        IServiceMethodCall<List<Announcement>> GetAnnouncementsOffice();
        void GetAnnouncementsOffice(AsyncErrorHandler errorHandler, Action<List<Announcement>> resultHandler);
        Task<List<Announcement>> GetAnnouncementsOffice(object asyncState, TimeSpan? requestTimeout = null);

        IServiceMethodCall<List<Announcement>> GetAnnouncementsFront(User user);
        void GetAnnouncementsFront(User user, AsyncErrorHandler errorHandler, Action<List<Announcement>> resultHandler);
        Task<List<Announcement>> GetAnnouncementsFront(User user, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// visibleInFront and visibleInOffice are nullable bools, while includeDeleted and
        /// includeExpired are plain bools that must always be given. The departments are passed as
        /// a HashSet, so duplicates collapse.
        /// </summary>
        IServiceMethodCall<List<Announcement>> GetAllAnnouncements(User user,
            HashSet<DepartmentEntity> departments,
            DateTime? dateFrom,
            DateTime? dateTo,
            bool? visibleInFront,
            bool? visibleInOffice,
            bool includeDeleted,
            bool includeExpired);
        void GetAllAnnouncements(User user,
            HashSet<DepartmentEntity> departments,
            DateTime? dateFrom,
            DateTime? dateTo,
            bool? visibleInFront,
            bool? visibleInOffice,
            bool includeDeleted,
            bool includeExpired,
            AsyncErrorHandler errorHandler,
            Action<List<Announcement>> resultHandler);
        Task<List<Announcement>> GetAllAnnouncements(User user,
            HashSet<DepartmentEntity> departments,
            DateTime? dateFrom,
            DateTime? dateTo,
            bool? visibleInFront,
            bool? visibleInOffice,
            bool includeDeleted,
            bool includeExpired,
            object asyncState,
            TimeSpan? requestTimeout = null);

        /// <summary>
        /// Saves or updates a whole collection in one call and returns no value.
        /// </summary>
        IServiceMethodCall<object> SaveOrUpdateAnnouncements(ICollection<Announcement> announcements);
        void SaveOrUpdateAnnouncements(ICollection<Announcement> announcements, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> SaveOrUpdateAnnouncements(ICollection<Announcement> announcements, object asyncState, TimeSpan? requestTimeout = null);
    }
}
