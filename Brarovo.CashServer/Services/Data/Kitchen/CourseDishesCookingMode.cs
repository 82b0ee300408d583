namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// When the dishes of a course start cooking.
	/// </summary>
	public enum CourseDishesCookingMode
	{
		StartCookingAfterDelay,
		FinishCookingAfterDelay,
		ByServeCheque,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		BySchedule,
		AfterPreviousCourseInTable,
		AtTheSameTime,
		// Members the V9 plug-in API maps (015 V9); numbered after the existing ones.
		Simultaneously,
		ByCourses,
		InSpecifiedSequence
	}
}
