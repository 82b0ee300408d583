/*
 * Wraps the four remote methods of the "announcements" service as typed client calls. The
 * constructor builds one RemoteMethodCaller per method and registers its argument names and types.
 * Every public method then packs its parameters into an object array in that same registered order
 * and hands it to the matching caller. Each operation comes in three forms: a call object from
 * CreateCall, a callback form through CallAsync, and a Task form through Call with an optional
 * timeout, and all three share the one caller.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brarovo;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using NodaTime;
using System.Reactive;

namespace Brarovo.Data
{
	internal class AnnouncementService: IAnnouncementService
	{
		/// <summary>
		/// One caller per remote method, readonly and assigned only in the constructor, so every
		/// call made after construction reuses the same instance.
		/// </summary>
		[NotNull] private readonly RemoteMethodCaller getAllAnnouncementsCaller;
		[NotNull] private readonly RemoteMethodCaller getAnnouncementsFrontCaller;
		[NotNull] private readonly RemoteMethodCaller getAnnouncementsOfficeCaller;
		[NotNull] private readonly RemoteMethodCaller saveOrUpdateAnnouncementsCaller;

		internal AnnouncementService()
		{
			// These eight AddArg registrations fix the argument list for getAllAnnouncements. The
			// object arrays in the three GetAllAnnouncements overloads carry no names and list
			// their values in exactly this order, so adding or moving an argument means changing
			// all four places together.
			getAllAnnouncementsCaller = new RemoteMethodCaller("announcements", "getAllAnnouncements");
			getAllAnnouncementsCaller.AddArg("user", typeof(User));
			getAllAnnouncementsCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
			// The date bounds and the two visibility flags are nullable, so each can be sent as
			// null, while includeDeleted and includeExpired are plain bool and always go out as
			// true or false.
			getAllAnnouncementsCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllAnnouncementsCaller.AddArg("dateTo", typeof(DateTime?));
			getAllAnnouncementsCaller.AddArg("visibleInFront", typeof(bool?));
			getAllAnnouncementsCaller.AddArg("visibleInOffice", typeof(bool?));
			getAllAnnouncementsCaller.AddArg("includeDeleted", typeof(bool));
			getAllAnnouncementsCaller.AddArg("includeExpired", typeof(bool));

			getAnnouncementsFrontCaller = new RemoteMethodCaller("announcements", "getAnnouncementsFront");
			getAnnouncementsFrontCaller.AddArg("user", typeof(User));

			// No AddArg calls follow because getAnnouncementsOffice takes no arguments, which is
			// why its three overloads pass an empty object array.
			getAnnouncementsOfficeCaller = new RemoteMethodCaller("announcements", "getAnnouncementsOffice");

			saveOrUpdateAnnouncementsCaller = new RemoteMethodCaller("announcements", "saveOrUpdateAnnouncements");
			saveOrUpdateAnnouncementsCaller.AddArg("announcements", typeof(System.Collections.Generic.ICollection<Announcement>));
		}

		public IServiceMethodCall<List<Announcement>> GetAllAnnouncements(User user, HashSet<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo, bool? visibleInFront, bool? visibleInOffice, bool includeDeleted, bool includeExpired)
		{
			return getAllAnnouncementsCaller.CreateCall<List<Announcement>>(new object[] { user, departments, dateFrom, dateTo, visibleInFront, visibleInOffice, includeDeleted, includeExpired });
		}

		public IServiceMethodCall<List<Announcement>> GetAnnouncementsFront(User user)
		{
			return getAnnouncementsFrontCaller.CreateCall<List<Announcement>>(new object[] { user });
		}

		public IServiceMethodCall<List<Announcement>> GetAnnouncementsOffice()
		{
			return getAnnouncementsOfficeCaller.CreateCall<List<Announcement>>(new object[0]);
		}

		/// <summary>
		/// The save returns no typed value, so the result type is object and the callback overload
		/// below takes a plain Action instead of an Action&lt;T&gt;.
		/// </summary>
		public IServiceMethodCall<object> SaveOrUpdateAnnouncements(System.Collections.Generic.ICollection<Announcement> announcements)
		{
			return saveOrUpdateAnnouncementsCaller.CreateCall<object>(new object[] { announcements });
		}

		/// <summary>
		/// CallAsync receives resultHandler before errorHandler, the reverse of this method's own
		/// parameter order, so keep that swap when adding similar methods.
		/// </summary>
		public void GetAllAnnouncements(User user, HashSet<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo, bool? visibleInFront, bool? visibleInOffice, bool includeDeleted, bool includeExpired, AsyncErrorHandler errorHandler, Action<List<Announcement>> resultHandler)
		{
			getAllAnnouncementsCaller.CallAsync(new object[] { user, departments, dateFrom, dateTo, visibleInFront, visibleInOffice, includeDeleted, includeExpired }, resultHandler, errorHandler);
		}

		public void GetAnnouncementsFront(User user, AsyncErrorHandler errorHandler, Action<List<Announcement>> resultHandler)
		{
			getAnnouncementsFrontCaller.CallAsync(new object[] { user }, resultHandler, errorHandler);
		}

		public void GetAnnouncementsOffice(AsyncErrorHandler errorHandler, Action<List<Announcement>> resultHandler)
		{
			getAnnouncementsOfficeCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		public void SaveOrUpdateAnnouncements(System.Collections.Generic.ICollection<Announcement> announcements, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			saveOrUpdateAnnouncementsCaller.CallAsync(new object[] { announcements }, resultHandler, errorHandler);
		}

		/// <summary>
		/// requestTimeout defaults to null and is forwarded to Call unchanged along with
		/// asyncState; the returned Task carries the List&lt;Announcement&gt; result.
		/// </summary>
		public Task<List<Announcement>> GetAllAnnouncements(User user, HashSet<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo, bool? visibleInFront, bool? visibleInOffice, bool includeDeleted, bool includeExpired, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getAllAnnouncementsCaller.Call<List<Announcement>>(new object[] { user, departments, dateFrom, dateTo, visibleInFront, visibleInOffice, includeDeleted, includeExpired }, asyncState, requestTimeout);
		}

		public Task<List<Announcement>> GetAnnouncementsFront(User user, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getAnnouncementsFrontCaller.Call<List<Announcement>>(new object[] { user }, asyncState, requestTimeout);
		}

		public Task<List<Announcement>> GetAnnouncementsOffice(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getAnnouncementsOfficeCaller.Call<List<Announcement>>(new object[0], asyncState, requestTimeout);
		}

		public Task<object> SaveOrUpdateAnnouncements(System.Collections.Generic.ICollection<Announcement> announcements, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return saveOrUpdateAnnouncementsCaller.Call<object>(new object[] { announcements }, asyncState, requestTimeout);
		}
	}
}
