/*
 * Gives client code a proxy for a remote service registered as "TablesEditorService", covering
 * schema creation, copying and deletion, section name, size, schema, objects and images, and
 * object images. The constructor creates one RemoteMethodCaller per remote operation and registers
 * each parameter's name and type in a fixed order. Each operation has three public forms sharing
 * that caller: CreateCall returns an IServiceMethodCall, CallAsync reports through error and
 * result handlers, and Call returns a Task. Every form builds an object array whose values follow
 * the constructor's registration order for that operation.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    
    
    /// <summary>
    /// Implements ITablesEditorService without validation or state beyond the readonly callers. IDs
    /// are nullable Guids throughout, so a null ID is packed into the argument array as is.
    /// Creating schemas returns Guid?, and fetching an object image returns a string.
    /// </summary>
    internal class TablesEditorService : ITablesEditorService
    {
        
        /// <summary>
        /// Each field binds one operation name on "TablesEditorService". It is set once in the
        /// constructor and shared by the three overloads of the matching method.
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
        /// Registers parameters for all ten operations. The order of AddArg calls per caller is the
        /// order the public methods use when filling their arrays.
        /// </summary>
        internal TablesEditorService()
        {
            this.createSchemaCaller = new RemoteMethodCaller("TablesEditorService", "createSchema");
            this.createSchemaCaller.AddArg("name", typeof(string));
            // createSchema takes name first and sectionID second. createSchemaCopy below takes its
            // id first and name second, so the two must not be filled in the same order.
            this.createSchemaCaller.AddArg("sectionID", typeof(Guid?));
            this.createSchemaCopyCaller = new RemoteMethodCaller("TablesEditorService", "createSchemaCopy");
            // The source schema id comes first here, the reverse of createSchema's name-first
            // layout.
            this.createSchemaCopyCaller.AddArg("id", typeof(Guid?));
            this.createSchemaCopyCaller.AddArg("name", typeof(string));
            this.deleteSchemaCaller = new RemoteMethodCaller("TablesEditorService", "deleteSchema");
            this.deleteSchemaCaller.AddArg("id", typeof(Guid?));
            this.getSectionObjectImageCaller = new RemoteMethodCaller("TablesEditorService", "getSectionObjectImage");
            // getSectionObjectImage and setSectionObjectImage both register an "imageID", so an ID
            // read by one can be passed to the other.
            this.getSectionObjectImageCaller.AddArg("imageID", typeof(Guid?));
            this.setSectionImageCaller = new RemoteMethodCaller("TablesEditorService", "setSectionImage");
            this.setSectionImageCaller.AddArg("schemaID", typeof(Guid?));
            // Image content is registered as a string "data", both here and for
            // setSectionObjectImage. getSectionObjectImage returns a string in the same form.
            this.setSectionImageCaller.AddArg("data", typeof(string));
            this.setSectionNameCaller = new RemoteMethodCaller("TablesEditorService", "setSectionName");
            this.setSectionNameCaller.AddArg("schemaID", typeof(Guid?));
            this.setSectionNameCaller.AddArg("name", typeof(string));
            this.setSectionObjectImageCaller = new RemoteMethodCaller("TablesEditorService", "setSectionObjectImage");
            this.setSectionObjectImageCaller.AddArg("imageID", typeof(Guid?));
            this.setSectionObjectImageCaller.AddArg("data", typeof(string));
            this.setSectionObjectsCaller = new RemoteMethodCaller("TablesEditorService", "setSectionObjects");
            this.setSectionObjectsCaller.AddArg("schemaID", typeof(Guid?));
            // Objects are registered as a HashSet of RestaurantSectionObject, so the public
            // methods take that set type rather than a list.
            this.setSectionObjectsCaller.AddArg("objects", typeof(HashSet<RestaurantSectionObject>));
            this.setSectionSchemaCaller = new RemoteMethodCaller("TablesEditorService", "setSectionSchema");
            // This caller registers sectionID before schemaID. The other schema-editing callers
            // register schemaID first, which makes this pair easy to swap by mistake.
            this.setSectionSchemaCaller.AddArg("sectionID", typeof(Guid?));
            this.setSectionSchemaCaller.AddArg("schemaID", typeof(Guid?));
            this.setSectionSizeCaller = new RemoteMethodCaller("TablesEditorService", "setSectionSize");
            this.setSectionSizeCaller.AddArg("schemaID", typeof(Guid?));
            // Width and height are plain ints after schemaID. No range is checked here, so zero or
            // negative sizes are forwarded unchanged.
            this.setSectionSizeCaller.AddArg("width", typeof(int));
            this.setSectionSizeCaller.AddArg("height", typeof(int));
        }

        /// <summary>
        /// Returns a call object typed Guid?, with name and sectionID in registration order.
        /// </summary>
        public IServiceMethodCall<Guid?> CreateSchema(string name, Guid? sectionID)
        {
            return this.createSchemaCaller.CreateCall<Guid?>(new object[] {
                        name,
                        sectionID});
        }

        /// <summary>
        /// The array puts id before name to match createSchemaCopy's registration.
        /// </summary>
        public IServiceMethodCall<Guid?> CreateSchemaCopy(Guid? id, string name)
        {
            return this.createSchemaCopyCaller.CreateCall<Guid?>(new object[] {
                        id,
                        name});
        }

        public IServiceMethodCall<object> DeleteSchema(Guid? id)
        {
            return this.deleteSchemaCaller.CreateCall<object>(new object[] {
                        id});
        }

        /// <summary>
        /// The one-element array holds the nullable imageID, and the call is typed to return a
        /// string.
        /// </summary>
        public IServiceMethodCall<string> GetSectionObjectImage(Guid? imageID)
        {
            return this.getSectionObjectImageCaller.CreateCall<string>(new object[] {
                        imageID});
        }

        public IServiceMethodCall<object> SetSectionImage(Guid? schemaID, string data)
        {
            return this.setSectionImageCaller.CreateCall<object>(new object[] {
                        schemaID,
                        data});
        }

        public IServiceMethodCall<object> SetSectionName(Guid? schemaID, string name)
        {
            return this.setSectionNameCaller.CreateCall<object>(new object[] {
                        schemaID,
                        name});
        }

        public IServiceMethodCall<object> SetSectionObjectImage(Guid? imageID, string data)
        {
            return this.setSectionObjectImageCaller.CreateCall<object>(new object[] {
                        imageID,
                        data});
        }

        /// <summary>
        /// The set is placed into the array as given. Its contents are neither copied nor checked
        /// here.
        /// </summary>
        public IServiceMethodCall<object> SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects)
        {
            return this.setSectionObjectsCaller.CreateCall<object>(new object[] {
                        schemaID,
                        objects});
        }

        /// <summary>
        /// sectionID goes first, as registered in the constructor.
        /// </summary>
        public IServiceMethodCall<object> SetSectionSchema(Guid? sectionID, Guid? schemaID)
        {
            return this.setSectionSchemaCaller.CreateCall<object>(new object[] {
                        sectionID,
                        schemaID});
        }

        /// <summary>
        /// width and height are boxed as ints, giving three values in registration order.
        /// </summary>
        public IServiceMethodCall<object> SetSectionSize(Guid? schemaID, int width, int height)
        {
            return this.setSectionSizeCaller.CreateCall<object>(new object[] {
                        schemaID,
                        width,
                        height});
        }

        /// <summary>
        /// Callback overloads receive errorHandler before resultHandler but pass them to CallAsync
        /// as array, resultHandler, errorHandler, then null. That null is the same fourth argument
        /// every CallAsync call here uses.
        /// </summary>
        public void CreateSchema(string name, Guid? sectionID, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler)
        {
            this.createSchemaCaller.CallAsync(
                new object[]
                    {
                        name,
                        sectionID
                    }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void CreateSchemaCopy(Guid? id, string name, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler)
        {
            this.createSchemaCopyCaller.CallAsync(
                new object[]
                    {
                        id,
                        name
                    }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// DeleteSchema returns nothing, so its result handler is a plain Action, unlike
        /// CreateSchema's Action of Guid?.
        /// </summary>
        public void DeleteSchema(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteSchemaCaller.CallAsync(
                new object[]
                    {
                        id
                    },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// resultHandler receives the string result for the requested imageID.
        /// </summary>
        public void GetSectionObjectImage(Guid? imageID, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            this.getSectionObjectImageCaller.CallAsync(
                new object[]
                    {
                        imageID
                    }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void SetSectionImage(Guid? schemaID, string data, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setSectionImageCaller.CallAsync(
                new object[]
                    {
                        schemaID,
                        data
                    },
                resultHandler,
                errorHandler,
                null);
        }

        public void SetSectionName(Guid? schemaID, string name, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setSectionNameCaller.CallAsync(
                new object[]
                    {
                        schemaID,
                        name
                    },
                resultHandler,
                errorHandler,
                null);
        }

        public void SetSectionObjectImage(Guid? imageID, string data, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setSectionObjectImageCaller.CallAsync(
                new object[]
                    {
                        imageID,
                        data
                    },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// Same schemaID-then-objects array as the other two SetSectionObjects forms.
        /// </summary>
        public void SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setSectionObjectsCaller.CallAsync(
                new object[]
                    {
                        schemaID,
                        objects
                    },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// The array keeps sectionID before schemaID to match the registration for
        /// setSectionSchema.
        /// </summary>
        public void SetSectionSchema(Guid? sectionID, Guid? schemaID, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setSectionSchemaCaller.CallAsync(
                new object[]
                    {
                        sectionID,
                        schemaID
                    },
                resultHandler,
                errorHandler,
                null);
        }

        /// <summary>
        /// Three values in registration order: schemaID, width, height.
        /// </summary>
        public void SetSectionSize(Guid? schemaID, int width, int height, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setSectionSizeCaller.CallAsync(
                new object[]
                    {
                        schemaID,
                        width,
                        height
                    }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// Task overloads forward asyncState and requestTimeout unchanged. Leaving requestTimeout
        /// out passes null to Call, and no default timeout is chosen here.
        /// </summary>
        public Task<Guid?> CreateSchema(string name, Guid? sectionID, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.createSchemaCaller.Call<Guid?>(
                new object[]
                    {
                        name,
                        sectionID
                    }, asyncState, requestTimeout);
        }

        public Task<Guid?> CreateSchemaCopy(Guid? id, string name, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.createSchemaCopyCaller.Call<Guid?>(
                new object[]
                    {
                        id,
                        name
                    }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task is typed as object because deleteSchema has no result. The array holds only the
        /// nullable id.
        /// </summary>
        public Task<object> DeleteSchema(Guid? id, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.deleteSchemaCaller.Call<object>(
                new object[]
                    {
                        id}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task result is the string returned for imageID.
        /// </summary>
        public Task<string> GetSectionObjectImage(Guid? imageID, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getSectionObjectImageCaller.Call<string>(
                new object[]
                    {
                        imageID
                    }, asyncState, requestTimeout);
        }

        public Task<object> SetSectionImage(Guid? schemaID, string data, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setSectionImageCaller.Call<object>(
                new object[]
                    {
                        schemaID,
                        data
                    }, asyncState, requestTimeout);
        }

        public Task<object> SetSectionName(Guid? schemaID, string name, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setSectionNameCaller.Call<object>(
                new object[]
                    {
                        schemaID,
                        name
                    }, asyncState, requestTimeout);
        }

        public Task<object> SetSectionObjectImage(Guid? imageID, string data, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setSectionObjectImageCaller.Call<object>(
                new object[]
                    {
                        imageID,
                        data
                    }, asyncState, requestTimeout);
        }

        public Task<object> SetSectionObjects(Guid? schemaID, HashSet<RestaurantSectionObject> objects, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setSectionObjectsCaller.Call<object>(
                new object[]
                    {
                        schemaID,
                        objects
                    }, asyncState, requestTimeout);
        }

        /// <summary>
        /// sectionID precedes schemaID in the array, as in the other SetSectionSchema forms.
        /// </summary>
        public Task<object> SetSectionSchema(Guid? sectionID, Guid? schemaID, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setSectionSchemaCaller.Call<object>(
                new object[]
                    {
                        sectionID,
                        schemaID
                    }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends schemaID, width and height in registration order, with state and timeout passed
        /// through.
        /// </summary>
        public Task<object> SetSectionSize(Guid? schemaID, int width, int height, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.setSectionSizeCaller.Call<object>(
                new object[]
                    {
                        schemaID,
                        width,
                        height
                    }, asyncState, requestTimeout);
        }
    }
}
