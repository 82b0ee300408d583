/*
 * Immutable outcome of a chooser search dialog: a result kind plus the chosen item, which is set
 * only for the found case. Cancel and NotChosen return cached instances that are shared per item
 * type and have a null item, while Found builds a new Ok result.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Dialogs;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public readonly struct ChooserSearchResult<TObj> where TObj : class
	{
		private ChooserSearchResult(ChooserSearchDialogResult dialogResult, TObj item = null)
		{
			this.DialogResult = dialogResult;
			this.Item = item;
		}

		public static ChooserSearchResult<TObj> Cancel
		{
			get
			{
				return ChooserSearchResult<TObj>.CancelInstance;
			}
		}

		public static ChooserSearchResult<TObj> NotChosen
		{
			get
			{
				return ChooserSearchResult<TObj>.NotChosenInstance;
			}
		}

		public ChooserSearchDialogResult DialogResult { get; }

		public TObj Item { get; }

		/// <summary>
		/// Rejects a null item, so an Ok result built here always carries a non-null item.
		/// </summary>
		public static ChooserSearchResult<TObj> Found(TObj item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			return new ChooserSearchResult<TObj>(ChooserSearchDialogResult.Ok, item);
		}

		private static readonly ChooserSearchResult<TObj> CancelInstance = new ChooserSearchResult<TObj>(ChooserSearchDialogResult.Cancel, default(TObj));

		private static readonly ChooserSearchResult<TObj> NotChosenInstance = new ChooserSearchResult<TObj>(ChooserSearchDialogResult.NotChosen, default(TObj));
	}
}
