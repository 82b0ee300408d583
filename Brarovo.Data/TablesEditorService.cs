/*
 * Exposes the remote operations registered under the "tableseditor" string, which create, copy and
 * delete schemas and set section name, size, image, objects and schema link. Each public method
 * forwards to one RemoteMethodCaller. The constructor builds one caller per operation and
 * registers every argument by name and type. Each method then builds an object array in that
 * registered order and hands it to the caller. Every operation has a CreateCall overload returning
 * an IServiceMethodCall<T>, a callback overload and a Task overload, all three sharing one caller.
 */
namespace Brarovo.Data {
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	using Microsoft.Extensions.DependencyInjection;

	using Brarovo.Framework.Common;
	using Brarovo.Framework.Data;
	using Brarovo.Framework.Remoting;

	/// <summary>
	/// Holds no state beyond the readonly callers; the internal constructor limits creation to this
	/// assembly.
	/// </summary>
	internal class TablesEditorService : ITablesEditorService {
		/// <summary>
		/// One caller per operation, created once and reused by every overload of it, so argument
		/// registrations never change after construction.
		/// </summary>
		private readonly RemoteMethodCaller createSchemaCaller;
		private readonly RemoteMethodCaller createSchemaCopyCaller;
		private readonly RemoteMethodCaller deleteSchemaCaller;
		private readonly RemoteMethodCaller getSectionObjectImageCaller;
		private readonly RemoteMethodCaller setSectionImageCaller;
		private readonly RemoteMethodCaller setSectionNameCaller;
		private readonly RemoteMethodCaller setSectionObjectImageCaller;
		private readonly RemoteMethodCaller setSectionObjectsCaller;
		private readonly RemoteMethodCaller setSectionSchemaCaller;
		private readonly RemoteMethodCaller setSectionSizeCaller;

		/// <summary>
		/// Every operation registers at least one argument. The order of AddArg calls for each
		/// caller is the order its arrays must follow in all three overloads.
		/// </summary>
		internal TablesEditorService() {
			createSchemaCaller = new RemoteMethodCaller("tableseditor", "createSchema");
			createSchemaCaller.AddArg("name", typeof(string));
			// The create operation takes name first and sectionID second, while createSchemaCopy
			// below takes the id first and the name second; the arrays keep each order separately.
			createSchemaCaller.AddArg("sectionID", typeof(Guid?));

			createSchemaCopyCaller = new RemoteMethodCaller("tableseditor", "createSchemaCopy");
			createSchemaCopyCaller.AddArg("id", typeof(Guid?));
			createSchemaCopyCaller.AddArg("name", typeof(string));

			deleteSchemaCaller = new RemoteMethodCaller("tableseditor", "deleteSchema");
			deleteSchemaCaller.AddArg("id", typeof(Guid?));

			getSectionObjectImageCaller = new RemoteMethodCaller("tableseditor", "getSectionObjectImage");
			// Images of section objects are addressed by imageID, whereas setSectionImage
			// addresses a schema by schemaID.
			getSectionObjectImageCaller.AddArg("imageID", typeof(Guid?));

			setSectionImageCaller = new RemoteMethodCaller("tableseditor", "setSectionImage");
			setSectionImageCaller.AddArg("schemaID", typeof(Guid?));
			// The image data is registered as a string, so callers supply it already encoded as
			// text.
			setSectionImageCaller.AddArg("data", typeof(string));

			setSectionNameCaller = new RemoteMethodCaller("tableseditor", "setSectionName");
			setSectionNameCaller.AddArg("schemaID", typeof(Guid?));
			setSectionNameCaller.AddArg("name", typeof(string));

			setSectionObjectImageCaller = new RemoteMethodCaller("tableseditor", "setSectionObjectImage");
			setSectionObjectImageCaller.AddArg("imageID", typeof(Guid?));
			setSectionObjectImageCaller.AddArg("data", typeof(string));

			setSectionObjectsCaller = new RemoteMethodCaller("tableseditor", "setSectionObjects");
			setSectionObjectsCaller.AddArg("schemaID", typeof(Guid?));
			// The objects are registered as a HashSet of RestaurantSectionObject, the same type
			// the SetSectionObjects methods accept.
			setSectionObjectsCaller.AddArg("objects", typeof(HashSet<RestaurantSectionObject>));

			setSectionSchemaCaller = new RemoteMethodCaller("tableseditor", "setSectionSchema");
			setSectionSchemaCaller.AddArg("sectionID", typeof(Guid?));
			// Both ids are Guid?, so swapping sectionID and schemaID would still compile; only the
			// order of the arrays keeps them apart.
			setSectionSchemaCaller.AddArg("schemaID", typeof(Guid?));

			setSectionSizeCaller = new RemoteMethodCaller("tableseditor", "setSectionSize");
			setSectionSizeCaller.AddArg("schemaID", typeof(Guid?));
			setSectionSizeCaller.AddArg("width", typeof(int));
			// Three arguments in the order schemaID, width, height, both sizes as int.
			setSectionSizeCaller.AddArg("height", typeof(int));
		}

		/// <summary>
		/// Create and copy return the new id typed as Guid?, so a null result can be represented.
		/// </summary>
		public IServiceMethodCall<Guid?> CreateSchema(string name, Guid? sectionID) {
			return createSchemaCaller.CreateCall<Guid?>(new object[] {name, sectionID});
		}

		public IServiceMethodCall<Guid?> CreateSchemaCopy(Guid? id, string name) {
			return createSchemaCopyCaller.CreateCall<Guid?>(new object[] {id, name});
		}

		public IServiceMethodCall<object> DeleteSchema(Guid? id) {
			return deleteSchemaCaller.CreateCall<object>(new object[] {id});
		}

		/// <summary>
		/// The image comes back typed as a string, matching the string data sent by the setters.
		/// </summary>
		public IServiceMethodCall<string> GetSectionObjectImage(Guid? imageID) {
			return getSectionObjectImageCaller.CreateCall<string>(new object[] {imageID});
		}

		public IServiceMethodCall<object> SetSectionImage(Guid? schemaID, string data) {
			return setSectionImageCaller.CreateCall<object>(new object[] {schemaID, data});
		}

		public IServiceMethodCall<object> SetSectionName(Guid? schemaID, string name) {
			return setSectionNameCaller.CreateCall<object>(new object[] {schemaID, name});
		}

		public IServiceMethodCall<object> SetSectionObjectImage(Guid? imageID, string data) {
			return setSectionObjectImageCaller.CreateCall<object>(new object[] {imageID, data});
		}

		public IServiceMethodCall<object> SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects) {
			// The set instance itself goes into the array; the method does not copy it.
			return setSectionObjectsCaller.CreateCall<object>(new object[] {schemaID, objects});
		}

		/// <summary>
		/// Example: SetSectionSchema(section, schema) builds { section, schema }, matching the
		/// sectionID then schemaID registrations.
		/// </summary>
		public IServiceMethodCall<object> SetSectionSchema(Guid? sectionID, Guid? schemaID) {
			return setSectionSchemaCaller.CreateCall<object>(new object[] {sectionID, schemaID});
		}

		/// <summary>
		/// Example: SetSectionSize(id, 800, 600) builds { id, 800, 600 }, boxing both ints in the
		/// width-then-height order registered in the constructor.
		/// </summary>
		public IServiceMethodCall<object> SetSectionSize(Guid? schemaID, int width, int height) {
			return setSectionSizeCaller.CreateCall<object>(new object[] {schemaID, width, height});
		}

		/// <summary>
		/// Callback overloads take errorHandler first but hand resultHandler to CallAsync first;
		/// create returns Guid?, so the generic CallAsync is used.
		/// </summary>
		public void CreateSchema(string name, Guid? sectionID, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler) {
			createSchemaCaller.CallAsync<Guid?>(new object[] {name, sectionID}, resultHandler, errorHandler);
		}

		public void CreateSchemaCopy(Guid? id, string name, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler) {
			createSchemaCopyCaller.CallAsync<Guid?>(new object[] {id, name}, resultHandler, errorHandler);
		}

		/// <summary>
		/// No data is returned, so the non-generic CallAsync with a plain Action is used.
		/// </summary>
		public void DeleteSchema(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler) {
			deleteSchemaCaller.CallAsync(new object[] {id}, resultHandler, errorHandler);
		}

		/// <summary>
		/// The generic form passes the image string to resultHandler.
		/// </summary>
		public void GetSectionObjectImage(Guid? imageID, AsyncErrorHandler errorHandler, Action<string> resultHandler) {
			getSectionObjectImageCaller.CallAsync<string>(new object[] {imageID}, resultHandler, errorHandler);
		}

		public void SetSectionImage(Guid? schemaID, string data, AsyncErrorHandler errorHandler, Action resultHandler) {
			setSectionImageCaller.CallAsync(new object[] {schemaID, data}, resultHandler, errorHandler);
		}

		public void SetSectionName(Guid? schemaID, string name, AsyncErrorHandler errorHandler, Action resultHandler) {
			setSectionNameCaller.CallAsync(new object[] {schemaID, name}, resultHandler, errorHandler);
		}

		public void SetSectionObjectImage(Guid? imageID, string data, AsyncErrorHandler errorHandler, Action resultHandler) {
			setSectionObjectImageCaller.CallAsync(new object[] {imageID, data}, resultHandler, errorHandler);
		}

		public void SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects, AsyncErrorHandler errorHandler, Action resultHandler) {
			setSectionObjectsCaller.CallAsync(new object[] {schemaID, objects}, resultHandler, errorHandler);
		}

		public void SetSectionSchema(Guid? sectionID, Guid? schemaID, AsyncErrorHandler errorHandler, Action resultHandler) {
			setSectionSchemaCaller.CallAsync(new object[] {sectionID, schemaID}, resultHandler, errorHandler);
		}

		public void SetSectionSize(Guid? schemaID, int width, int height, AsyncErrorHandler errorHandler, Action resultHandler) {
			setSectionSizeCaller.CallAsync(new object[] {schemaID, width, height}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Task overloads forward asyncState and the optional requestTimeout unchanged to Call;
		/// omitting the timeout passes null for Call to interpret.
		/// </summary>
		public Task<Guid?> CreateSchema(string name, Guid? sectionID, object asyncState, TimeSpan? requestTimeout = null) {
			return createSchemaCaller.Call<Guid?>(new object[] { name, sectionID }, asyncState, requestTimeout);
		}

		public Task<Guid?> CreateSchemaCopy(Guid? id, string name, object asyncState, TimeSpan? requestTimeout = null) {
			return createSchemaCopyCaller.Call<Guid?>(new object[] { id, name }, asyncState, requestTimeout);
		}

		public Task<object> DeleteSchema(Guid? id, object asyncState, TimeSpan? requestTimeout = null) {
			return deleteSchemaCaller.Call<object>(new object[] { id }, asyncState, requestTimeout);
		}

		public Task<string> GetSectionObjectImage(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null) {
			return getSectionObjectImageCaller.Call<string>(new object[] { imageID }, asyncState, requestTimeout);
		}

		public Task<object> SetSectionImage(Guid? schemaID, string data, object asyncState, TimeSpan? requestTimeout = null) {
			return setSectionImageCaller.Call<object>(new object[] { schemaID, data }, asyncState, requestTimeout);
		}

		public Task<object> SetSectionName(Guid? schemaID, string name, object asyncState, TimeSpan? requestTimeout = null) {
			return setSectionNameCaller.Call<object>(new object[] { schemaID, name }, asyncState, requestTimeout);
		}

		public Task<object> SetSectionObjectImage(Guid? imageID, string data, object asyncState, TimeSpan? requestTimeout = null) {
			return setSectionObjectImageCaller.Call<object>(new object[] { imageID, data }, asyncState, requestTimeout);
		}

		public Task<object> SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects, object asyncState, TimeSpan? requestTimeout = null) {
			return setSectionObjectsCaller.Call<object>(new object[] { schemaID, objects }, asyncState, requestTimeout);
		}

		public Task<object> SetSectionSchema(Guid? sectionID, Guid? schemaID, object asyncState, TimeSpan? requestTimeout = null) {
			return setSectionSchemaCaller.Call<object>(new object[] { sectionID, schemaID }, asyncState, requestTimeout);
		}

		public Task<object> SetSectionSize(Guid? schemaID, int width, int height, object asyncState, TimeSpan? requestTimeout = null) {
			// Same schemaID, width, height order as the other two SetSectionSize overloads.
			return setSectionSizeCaller.Call<object>(new object[] { schemaID, width, height }, asyncState, requestTimeout);
		}
	}
}
