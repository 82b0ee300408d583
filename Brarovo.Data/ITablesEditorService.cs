/*
 * Declares editing operations for section schemas: creating a schema or a copy of one, deleting
 * it, setting its name, size, image data and object set, reading and writing object images, and
 * assigning a schema to a section. The two create calls return a nullable Guid, the image read
 * returns a string, and every other operation has no typed result. Each operation appears three
 * times: as an IServiceMethodCall, as an AsyncErrorHandler plus result Action pair, and as a Task
 * with caller state and an optional timeout.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public interface ITablesEditorService
    {
        /// <summary>
        /// Returns a Guid?, the same type the Set calls take as schemaID, as CreateSchemaCopy does.
        /// </summary>
        IServiceMethodCall<Guid?> CreateSchema(string name, Guid? sectionID);

        IServiceMethodCall<Guid?> CreateSchemaCopy(Guid? id, string name);

        IServiceMethodCall<object> DeleteSchema(Guid? id);

        /// <summary>
        /// Images travel as strings in both directions: this read returns one, and
        /// SetSectionObjectImage and SetSectionImage take one as data.
        /// </summary>
        IServiceMethodCall<string> GetSectionObjectImage(Guid? imageID);

        IServiceMethodCall<object> SetSectionImage(Guid? schemaID, string data);

        IServiceMethodCall<object> SetSectionName(Guid? schemaID, string name);

        IServiceMethodCall<object> SetSectionObjectImage(Guid? imageID, string data);

        /// <summary>
        /// The objects are passed as a HashSet, so a RestaurantSectionObject equal to one already
        /// added is held only once before the call is made.
        /// </summary>
        IServiceMethodCall<object> SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects);

        /// <summary>
        /// Takes two ids, the section first and then the schema; swapping them still compiles
        /// because both are Guid?.
        /// </summary>
        IServiceMethodCall<object> SetSectionSchema(Guid? sectionID, Guid? schemaID);

        /// <summary>
        /// Width and height are plain ints with no declared range.
        /// </summary>
        IServiceMethodCall<object> SetSectionSize(Guid? schemaID, int width, int height);

        void CreateSchema(string name, Guid? sectionID, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler);

        void CreateSchemaCopy(Guid? id, string name, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler);

        void DeleteSchema(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler);

        void GetSectionObjectImage(Guid? imageID, AsyncErrorHandler errorHandler, Action<string> resultHandler);

        void SetSectionImage(Guid? schemaID, string data, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetSectionName(Guid? schemaID, string name, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetSectionObjectImage(Guid? imageID, string data, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetSectionSchema(Guid? sectionID, Guid? schemaID, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetSectionSize(Guid? schemaID, int width, int height, AsyncErrorHandler errorHandler, Action resultHandler);

        System.Threading.Tasks.Task<Guid?> CreateSchema(string name, Guid? sectionID, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<Guid?> CreateSchemaCopy(Guid? id, string name, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeleteSchema(Guid? id, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<string> GetSectionObjectImage(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> SetSectionImage(Guid? schemaID, string data, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> SetSectionName(Guid? schemaID, string name, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> SetSectionObjectImage(Guid? imageID, string data, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> SetSectionSchema(Guid? sectionID, Guid? schemaID, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> SetSectionSize(Guid? schemaID, int width, int height, object asyncState, TimeSpan? requestTimeout = null);
    }
}
