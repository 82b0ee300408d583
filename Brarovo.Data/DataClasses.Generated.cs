namespace Brarovo.Data {
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using Microsoft.Extensions.DependencyInjection;
	using Brarovo.Framework.Data;

	public static class ServiceCollectionExtensions {
		public static void RegisterServiceClientFactory(this Microsoft.Extensions.DependencyInjection.IServiceCollection services) {
			// A singleton, so every consumer resolved from this container shares one factory
			// instance. Calling this twice adds a second registration, and a single resolve then
			// returns the last one.
			services.AddSingleton<Brarovo.Data.IServiceClientFactory, Brarovo.Data.ServiceClientFactoryInternal>();
		}
	}
	// Built from Brarovo.Data/CachedEntityInfo.cs, DynamicBrarovoProperty.cs and Orders.cs (MissingReference), the same members: this copy stays out of the build.
#if REPEAT_OF_011_SINGLE_TYPE_FILES
	[DataClass("CachedEntityInfo")]
	public class CachedEntityInfo {
		private System.String className;
		private System.Nullable<System.Guid> entityId;
		private System.String toString;
		
		/// <summary>
		/// Outside code can only build a filled instance through the three-argument constructor.
		/// </summary>
		protected CachedEntityInfo() {
		}
		public CachedEntityInfo(System.String className, System.Nullable<System.Guid> entityId, System.String toString) {
			this.className = className;
			this.entityId = entityId;
			this.toString = toString;
		}
		
		public System.String ClassName
		{
			get { return className; }
			set { className = value; }
		}
		
		public System.Nullable<System.Guid> EntityId
		{
			get { return entityId; }
			set { entityId = value; }
		}
		
		/// <summary>
		/// As a property, this hides the inherited ToString() method, so calling ToString() on an
		/// expression typed CachedEntityInfo does not compile. Formatting through object still uses
		/// the inherited method.
		/// </summary>
		public System.String ToString
		{
			get { return toString; }
			set { toString = value; }
		}
	}
	
	[RootEntity]
	[DataClass("DynamicBrarovoProperty")]
	public class DynamicBrarovoProperty : PersistedEntity {
		private System.String propertyName;
		/// <summary>
		/// No constructor creates this or DailyValues, so both stay null until assigned.
		/// </summary>
		private System.Collections.Generic.Dictionary<WeekDays,System.Collections.Generic.Dictionary<LocalTimeInterval,System.String>> weekDaysValues;
		private System.Collections.Generic.Dictionary<LocalTimeInterval,System.String> dailyValues;
		
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public DynamicBrarovoProperty() {
		}
		public DynamicBrarovoProperty(System.Guid id, System.String propertyName) : base(id) {
			this.propertyName = propertyName;
		}
		/// <summary>
		/// This leaves PropertyName null.
		/// </summary>
		public DynamicBrarovoProperty(System.Guid id) : base(id) {
		}
		
		public System.String PropertyName
		{
			get { return propertyName; }
			set { propertyName = value; }
		}
		
		public System.Collections.Generic.Dictionary<WeekDays,System.Collections.Generic.Dictionary<LocalTimeInterval,System.String>> WeekDaysValues
		{
			get { return weekDaysValues; }
			set { weekDaysValues = value; }
		}
		
		public System.Collections.Generic.Dictionary<LocalTimeInterval,System.String> DailyValues
		{
			get { return dailyValues; }
			set { dailyValues = value; }
		}
	}
	[DataClass("MissingReference")]
	public class MissingReference {
		private CachedEntityInfo referenced;
		private CachedEntityInfo referencing;
		private System.String referencingPath;
		
		protected MissingReference() {
		}
		public MissingReference(CachedEntityInfo referenced, CachedEntityInfo referencing, System.String referencingPath) {
			this.referenced = referenced;
			this.referencing = referencing;
			this.referencingPath = referencingPath;
		}
		
		public CachedEntityInfo Referenced
		{
			get { return referenced; }
			set { referenced = value; }
		}
		
		public CachedEntityInfo Referencing
		{
			get { return referencing; }
			set { referencing = value; }
		}
		
		public System.String ReferencingPath
		{
			get { return referencingPath; }
			set { referencingPath = value; }
		}
	}
#endif
}
