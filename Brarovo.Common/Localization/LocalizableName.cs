/*
 * Abstract base for items displayed and ordered by localized name. The constraint T :
 * LocalizableName<T> lets each subclass compare against its own type. Ordering uses String.Compare
 * under the current culture on GetLocalName, so sort order follows the thread's culture.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Common.Localization
{
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
	public abstract class LocalizableName<T> : ILocalizableName, IComparable, IComparable<T> where T : LocalizableName<T>
	{
		/// <summary>
		/// An argument that is not a T becomes null and compares as 1, the same as a null argument.
		/// </summary>
		public int CompareTo(object obj)
		{
			return CompareTo(obj as T);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
		public int CompareTo(T other)
		{
			if (other == null)
				return 1;

			return String.Compare(this.GetLocalName(), other.GetLocalName(), StringComparison.CurrentCulture);
		}

		/// <summary>
		/// The name in the current culture (as 008's version of this class has it).
		/// </summary>
		public string LocalName => this.GetLocalName();

		public override string ToString()
		{
			return this.GetLocalName();
		}

		public abstract string NameResId { get; }
	}
}
