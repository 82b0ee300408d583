/*
 * Holds restaurant-wide kitchen settings: how course dishes are cooked and served,
 * print-to-cooking delays for courses 2 to 4, overdue and delay intervals, several display and
 * notification flags, and a list of peak time intervals with an interval before the peak mode
 * changes. Unlike the entity classes it has no identity and a parameterless constructor, so all of
 * its state is these properties. GetObjectData writes every property under a key equal to its
 * name, and the private constructor reads the same keys back. A property added to one side must be
 * added to the other with the same key and type.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Data.Kitchen
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class RestaurantKitchenSettings : IRestaurantKitchenSettings, ISerializable
	{
		/// <summary>
		/// All flags start false, the enum modes start at their zero value, every TimeSpan starts
		/// at zero, and TimePeakIntervals starts null until assigned.
		/// </summary>
		public RestaurantKitchenSettings()
		{}

		public bool ServeDishesAsFastAsPossible { get; set; }

		public CourseDishesCookingMode CourseDishesCookingMode { get; set; }

		public bool AutoServeCompletedDishes { get; set; }

		/// <summary>
		/// The per-course delays are separate TimeSpan properties for courses 2, 3 and 4, with no
		/// entry for course 1 and no list. A further course would need a new property plus its key
		/// in both serialization methods.
		/// </summary>
		public TimeSpan Course2PrintToCookingDelay { get; set; }

		public TimeSpan Course3PrintToCookingDelay { get; set; }

		public TimeSpan Course4PrintToCookingDelay { get; set; }

		public TimeSpan HighCourseDelayInterval { get; set; }

		public TimeSpan DishesOverdueInterval { get; set; }

		public bool NotifyWaitersOnCookingComplete { get; set; }

		public bool PackedStatusOnCookingEnabled { get; set; }

		public DishesSelectionMode DishesSelectionMode { get; set; }

		public bool GroupKitchenProdutsByCookingPlace { get; set; }

		public bool ShowFullKitchenProductComment { get; set; }

		public bool AllowChangeStatusSpecificDishByClickingName { get; set; }

		public bool OrderKitchenModifiersByFastCode { get; set; }

	    /// <summary>
	    /// Outside the assembly this list can only be read. The deserialization constructor
	    /// replaces it with the restored list.
	    /// </summary>
	    public IReadOnlyList<ITimePeakInterval> TimePeakIntervals { get; internal set; }

	    public TimeSpan BeforeTimePeakModeChangeInterval { get; set; }

        #region ISerializable

        private RestaurantKitchenSettings(SerializationInfo info, StreamingContext context) 
		{
			ServeDishesAsFastAsPossible = (bool) info.GetValue("ServeDishesAsFastAsPossible", typeof(bool));
			// Enum modes are stored boxed as their enum type and unboxed here. The numeric value
			// is what persists, so changing an enum's underlying values maps stored settings to
			// different modes.
			CourseDishesCookingMode = (CourseDishesCookingMode) info.GetValue("CourseDishesCookingMode", typeof(CourseDishesCookingMode));
			AutoServeCompletedDishes = (bool) info.GetValue("AutoServeCompletedDishes", typeof(bool));
			Course2PrintToCookingDelay = (TimeSpan) info.GetValue("Course2PrintToCookingDelay", typeof(TimeSpan));
			Course3PrintToCookingDelay = (TimeSpan) info.GetValue("Course3PrintToCookingDelay", typeof(TimeSpan));
			Course4PrintToCookingDelay = (TimeSpan) info.GetValue("Course4PrintToCookingDelay", typeof(TimeSpan));
			HighCourseDelayInterval = (TimeSpan) info.GetValue("HighCourseDelayInterval", typeof(TimeSpan));
			DishesOverdueInterval = (TimeSpan) info.GetValue("DishesOverdueInterval", typeof(TimeSpan));
			NotifyWaitersOnCookingComplete = (bool) info.GetValue("NotifyWaitersOnCookingComplete", typeof(bool));
			PackedStatusOnCookingEnabled = (bool) info.GetValue("PackedStatusOnCookingEnabled", typeof(bool));
			DishesSelectionMode = (DishesSelectionMode) info.GetValue("DishesSelectionMode", typeof(DishesSelectionMode));
			GroupKitchenProdutsByCookingPlace = (bool) info.GetValue("GroupKitchenProdutsByCookingPlace", typeof(bool));
			ShowFullKitchenProductComment = (bool) info.GetValue("ShowFullKitchenProductComment", typeof(bool));
			AllowChangeStatusSpecificDishByClickingName = (bool) info.GetValue("AllowChangeStatusSpecificDishByClickingName", typeof(bool));
			OrderKitchenModifiersByFastCode = (bool) info.GetValue("OrderKitchenModifiersByFastCode", typeof(bool));
			// The stored list object is restored as its concrete type, which must be serializable.
			// Each element, such as a TimePeakInterval, is rebuilt through its own serialization
			// constructor.
			TimePeakIntervals = (IReadOnlyList<ITimePeakInterval>)info.GetValue("TimePeakIntervals", typeof(IReadOnlyList<ITimePeakInterval>));
			BeforeTimePeakModeChangeInterval = (TimeSpan)info.GetValue("BeforeTimePeakModeChangeInterval", typeof(TimeSpan));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			info.AddValue("ServeDishesAsFastAsPossible", ServeDishesAsFastAsPossible);
			info.AddValue("CourseDishesCookingMode", CourseDishesCookingMode);
			info.AddValue("AutoServeCompletedDishes", AutoServeCompletedDishes);
			info.AddValue("Course2PrintToCookingDelay", Course2PrintToCookingDelay);
			info.AddValue("Course3PrintToCookingDelay", Course3PrintToCookingDelay);
			info.AddValue("Course4PrintToCookingDelay", Course4PrintToCookingDelay);
			info.AddValue("HighCourseDelayInterval", HighCourseDelayInterval);
			info.AddValue("DishesOverdueInterval", DishesOverdueInterval);
			info.AddValue("NotifyWaitersOnCookingComplete", NotifyWaitersOnCookingComplete);
			info.AddValue("PackedStatusOnCookingEnabled", PackedStatusOnCookingEnabled);
			info.AddValue("DishesSelectionMode", DishesSelectionMode);
			info.AddValue("GroupKitchenProdutsByCookingPlace", GroupKitchenProdutsByCookingPlace);
			info.AddValue("ShowFullKitchenProductComment", ShowFullKitchenProductComment);
			info.AddValue("AllowChangeStatusSpecificDishByClickingName", AllowChangeStatusSpecificDishByClickingName);
			info.AddValue("OrderKitchenModifiersByFastCode", OrderKitchenModifiersByFastCode);
			info.AddValue("TimePeakIntervals", TimePeakIntervals);
			info.AddValue("BeforeTimePeakModeChangeInterval", BeforeTimePeakModeChangeInterval);
		}

		#endregion
	}
}
