/*
 * Edits one phone entry and converts it to and from Phone. Number and Comment default to empty and
 * are coerced by a helper that treats empty and null strings as equal; ToPhone trims both on the
 * way out.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using static Brarovo.Framework.Common.StringExtensions;

namespace IxteMex.Model
{
	internal sealed class PhoneModel : ModelBase<PhoneModel>, IPhoneModel
	{
		/// <summary>
		/// Default is the empty string; the change callback does nothing, and the coercion helper
		/// handles null against empty.
		/// </summary>
		public static readonly DependencyProperty NumberProperty = Register(o => o.Number, string.Empty,
			(_1, _2) => { },
			EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

		public static readonly DependencyProperty CommentProperty = Register(o => o.Comment, string.Empty,
			(_1, _2) => { },
			EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);

		public static readonly DependencyProperty IsMainProperty = Register(o => o.IsMain);

		public PhoneModel()
		{
		}

		/// <summary>
		/// Copies the three fields; the phone argument is dereferenced without a check.
		/// </summary>
		public PhoneModel(Phone phone)
		{
			Number = phone.Number;
			Comment = phone.Comment;
			IsMain = phone.IsMain;
		}

		public Phone ToPhone()
		{
			// Number is trimmed directly, while Comment goes through TrimSafe.
			return new Phone(Number.Trim(), IsMain, Comment.TrimSafe());
		}

		public string Number
		{
			get { return (string)GetValue(NumberProperty); }
			set { SetValue(NumberProperty, value); }
		}

		public string Comment
		{
			get { return (string)GetValue(CommentProperty); }
			set { SetValue(CommentProperty, value); }
		}

		public bool IsMain
		{
			get { return (bool)GetValue(IsMainProperty); }
			set { SetValue(IsMainProperty, value); }
		}
	}
}
