/*
 * Holds one KitchenProductCookingStatusSettings object for each of eight statuses: queued, ready
 * for cooking, four numbered cooking stages, completed and served. Each field is marked
 * NotNullField and each property setter enforces that by throwing ArgumentNullException on null,
 * leaving the old value in place. The eight-argument constructor assigns its arguments without
 * such checks, and the parameterless constructor leaves every field null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс сценария приготовления продукта
    /// </summary>
    [DataClass("KitchenProductCookingScenario")]
	public class KitchenProductCookingScenario 	{
		/// <summary>
		/// The eight fields are independent; none is derived from another, so each must be supplied
		/// separately.
		/// </summary>
		[NotNullField]
		private KitchenProductCookingStatusSettings queuedSettings;
		[NotNullField]
		private KitchenProductCookingStatusSettings readyForCookingSettings;
		[NotNullField]
		private KitchenProductCookingStatusSettings cooking1Settings;
		[NotNullField]
		private KitchenProductCookingStatusSettings cooking2Settings;
		[NotNullField]
		private KitchenProductCookingStatusSettings cooking3Settings;
		[NotNullField]
		private KitchenProductCookingStatusSettings cooking4Settings;
		[NotNullField]
		private KitchenProductCookingStatusSettings completedSettings;
		[NotNullField]
		private KitchenProductCookingStatusSettings servedSettings;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
	    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public KitchenProductCookingScenario() {
		}

        /// <summary>
        /// Создает сценарий со статусами
        /// </summary>
        /// <param name="queuedSettings">В очереди</param>
        /// <param name="readyForCookingSettings">Готово к приготовлению</param>
        /// <param name="cooking1Settings">Приготавливается (1)</param>
        /// <param name="cooking2Settings">Приготавливается (2)</param>
        /// <param name="cooking3Settings">Приготавливается (3)</param>
        /// <param name="cooking4Settings">Приготавливается (4)</param>
        /// <param name="completedSettings">Готово</param>
        /// <param name="servedSettings">Выдано</param>
		public KitchenProductCookingScenario(KitchenProductCookingStatusSettings queuedSettings,
				KitchenProductCookingStatusSettings readyForCookingSettings, KitchenProductCookingStatusSettings cooking1Settings,
				KitchenProductCookingStatusSettings cooking2Settings, KitchenProductCookingStatusSettings cooking3Settings,
				KitchenProductCookingStatusSettings cooking4Settings, KitchenProductCookingStatusSettings completedSettings, 
				KitchenProductCookingStatusSettings servedSettings) {
			// Each parameter goes to the field of the same name; the order runs queued, ready,
			// cooking 1 to 4, completed, served, so adjacent arguments of the same type can be
			// swapped without a compile error.
			this.queuedSettings = queuedSettings;
			this.readyForCookingSettings = readyForCookingSettings;
			this.cooking1Settings = cooking1Settings;
			this.cooking2Settings = cooking2Settings;
			this.cooking3Settings = cooking3Settings;
			this.cooking4Settings = cooking4Settings;
			this.completedSettings = completedSettings;
			this.servedSettings = servedSettings;
		}

		/// <summary>
		/// В очереди
		/// </summary>
		public KitchenProductCookingStatusSettings QueuedSettings
		{
			get
			{
				return queuedSettings;
			}
			set
			{
				// The check runs before assignment, so a failed set leaves QueuedSettings as it
				// was.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				queuedSettings = value;
			}
		}

		/// <summary>
		/// Готово к приготовлению
		/// </summary>
		public KitchenProductCookingStatusSettings ReadyForCookingSettings
		{
			get
			{
				return readyForCookingSettings;
			}
			set
			{
				// Null for ReadyForCookingSettings is rejected with the parameter name value in
				// the exception.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				readyForCookingSettings = value;
			}
		}

		/// <summary>
		/// Приготавливается(1)
		/// </summary>
		public KitchenProductCookingStatusSettings Cooking1Settings
		{
			get
			{
				return cooking1Settings;
			}
			set
			{
				// Cooking1Settings through Cooking4Settings each repeat this guard separately, so
				// one stage can be replaced without touching the others.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				cooking1Settings = value;
			}
		}

		/// <summary>
		/// Приготавливается(2)
		/// </summary>
		public KitchenProductCookingStatusSettings Cooking2Settings
		{
			get
			{
				return cooking2Settings;
			}
			set
			{
				// Same guard for the second cooking stage; the getter simply returns whatever the
				// constructor or last successful set stored, which may be null.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				cooking2Settings = value;
			}
		}

		/// <summary>
		/// Приготавливается(3)
		/// </summary>
		public KitchenProductCookingStatusSettings Cooking3Settings
		{
			get
			{
				return cooking3Settings;
			}
			set
			{
				// Third cooking stage: a non-null value replaces the previous one by reference,
				// with no copy made here.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				cooking3Settings = value;
			}
		}

		/// <summary>
		/// Приготавливается(4)
		/// </summary>
		public KitchenProductCookingStatusSettings Cooking4Settings
		{
			get
			{
				return cooking4Settings;
			}
			set
			{
				// Fourth cooking stage guard; an exception here propagates to the caller
				// unchanged.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				cooking4Settings = value;
			}
		}

		/// <summary>
		/// Готово
		/// </summary>
		public KitchenProductCookingStatusSettings CompletedSettings
		{
			get
			{
				return completedSettings;
			}
			set
			{
				// Completed status: assigning the same instance again is allowed and has no other
				// effect.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				completedSettings = value;
			}
		}

		/// <summary>
		/// Выдано
		/// </summary>
		public KitchenProductCookingStatusSettings ServedSettings
		{
			get
			{
				return servedSettings;
			}
			set
			{
				// Served status, the last of the eight fields; its guard matches the others.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				servedSettings = value;
			}
		}
	}
}
