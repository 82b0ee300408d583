/*
 * Records when system notices were last updated, as a persisted root entity holding one nullable
 * date.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Состояние системных оповещений.
	/// </summary>
	[RootEntity]
	[DataClass("NoticesState")]
	public class NoticesState : PersistedEntity
	{
		private System.DateTime? dateUpdate;

		protected NoticesState() {}

		public NoticesState(Guid id, System.DateTime? dateUpdate) : base(id)
		{
			this.dateUpdate = dateUpdate;
		}

		/// <summary>
		/// dateUpdate stays null until assigned through DateUpdate.
		/// </summary>
		public NoticesState(Guid id) : base(id)
		{
		}

		/// <summary>
		///  Дата последнего обновления.
		/// </summary>
		public System.DateTime? DateUpdate {
			get { return dateUpdate; }
			set { dateUpdate = value; }
		}
	}
}
