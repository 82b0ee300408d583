using System;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Модель для вариативного поиска заданным критерием
	/// </summary>
	public sealed class ChooserStringSearchModel<TObj> : StringSearchModel<TObj>
	{
		/// <summary>
		/// Produces the display text from the matched object.
		/// </summary>
		private readonly Func<TObj, string> selector;

		/// <summary>
		/// Конструктор
		/// </summary>
		public ChooserStringSearchModel(SearchMatches<TObj> matches, Func<TObj, string> selector) : base(matches)
		{
			this.selector = selector;
		}

		/// <summary>
		/// Наименование для отображения в UI
		/// </summary>
		public override string SearchDisplayName 
		{
			get
			{
				// Evaluated on every read, not cached.
				return this.selector(this.Matches.Object);
			}
		}

		/// <summary>
		/// Подсвечено ли позиция в UI
		/// </summary>
		public override bool IsHighlighted
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Товар
		/// </summary>
		public TObj Product
		{
			get
			{
				return this.Matches.Object;
			}
		}

		public override string AdditionalInfo { get { return null; } }

		public override string AdditionalBottomInfo { get { return null; } }
	}
}
