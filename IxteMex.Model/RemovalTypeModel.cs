/*
 * Wraps an IRemovalType and forwards its members for the UI model interface. It adds one
 * caller-supplied flag that limits whether write-off is reported as enabled.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
	// ReSharper disable once UnusedMember.Global
	internal sealed class RemovalTypeModel : Common.Ui.MvcFramework.ModelInterfaces.IRemovalTypeModel
	{
		/// <summary>
		/// isWriteOffAvailable defaults to true, so IsWriteOffEnabled is true unless a caller
		/// passes false for a type with a WriteoffType other than None.
		/// </summary>
		public RemovalTypeModel(IRemovalType removalType, bool isWriteOffAvailable = true)
		{
			if (removalType == null)
				throw new ArgumentNullException(nameof(removalType));
			this.isWriteOffAvailable = isWriteOffAvailable;
			RemovalType = removalType;
		}

		public IRemovalType RemovalType { get; }

		/// <summary>
		/// A type whose WriteoffType is None always reports enabled. For other types, the
		/// result depends on isWriteOffAvailable.
		/// </summary>
		public bool IsWriteOffEnabled => RemovalType.WriteoffType == WriteoffType.None || isWriteOffAvailable;

		public string Comment => RemovalType.Comment;

		public bool IsAvailableForManualInFront => RemovalType.IsAvailableForManualInFront;

		public bool ReasonRequired => RemovalType.ReasonRequired;

		public string Name => RemovalType.Name;

		public IAccount Account => RemovalType.Account;

		public WriteoffType WriteoffType => RemovalType.WriteoffType;
		public Guid Id => RemovalType.Id;
		public bool Deleted => RemovalType.Deleted;

		private readonly bool isWriteOffAvailable;

		public void AfterDeserialization() => RemovalType.AfterDeserialization();

		/// <summary>
		/// withWriteOff is passed through unchanged; null is the default when the caller omits it.
		/// </summary>
		public bool IsValidForReturnProducts(bool? withWriteOff = null) => RemovalType.IsValidForReturnProducts(withWriteOff);
	}
}
