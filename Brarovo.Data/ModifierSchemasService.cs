namespace Brarovo.Data 
{
    /// <summary>
    /// Сервис предназначен для управления схемами модификаторов.
    /// </summary>
    internal class ModifierSchemasService : IModifierSchemasService
    {
        /// <summary>
        /// The create-or-update call takes the schema wrapped in ByValue, while delete-or-restore
        /// takes the bare schema; the declared types differ and must not be swapped.
        /// </summary>
        readonly RemoteMethodCaller createOrUpdateModifierSchemaCaller;
        readonly RemoteMethodCaller deleteOrRestoreModifierSchemaCaller;

        /// <exclude />
        internal ModifierSchemasService()
        {
            createOrUpdateModifierSchemaCaller = new RemoteMethodCaller("modifierSchemas", "createOrUpdateModifierSchema");
            // The argument type is declared as ByValue<ModifierSchema>; the method signatures
            // below use the same wrapper, so the two must change together.
            createOrUpdateModifierSchemaCaller.AddArg("modifierSchema", typeof(Brarovo.Framework.Data.ByValue<ModifierSchema>));
            deleteOrRestoreModifierSchemaCaller = new RemoteMethodCaller("modifierSchemas", "deleteOrRestoreModifierSchema");
            deleteOrRestoreModifierSchemaCaller.AddArg("modifierSchema", typeof(ModifierSchema));
            // The delete flag picks the direction: true hides the schema, false restores it. Per
            // the docs, schemas are never removed outright.
            deleteOrRestoreModifierSchemaCaller.AddArg("delete", typeof(bool));
        }

        /// <summary>
        /// Регистрация или обновление схемы модификаторов.
        /// </summary>
        /// <param name="modifierSchema">
        /// <para>Схема модификаторов.</para>
        /// </param>
        /// <returns>
        /// <para>Сохраненная схема модификаторов.</para>
        /// </returns>
        public IServiceMethodCall<ModifierSchema> CreateOrUpdateModifierSchema(Brarovo.Framework.Data.ByValue<ModifierSchema> modifierSchema)
        {
            // The server returns the saved schema, which may differ from the one sent; callers
            // should use the returned instance.
            return createOrUpdateModifierSchemaCaller.CreateCall<ModifierSchema>(new object[] { modifierSchema });
        }

        /// <summary>
        /// <p>Удаление или восстановление схемы модификаторов.</p>
        /// <p>Схемы модификаторов не удаляются, а только скрываются.</p>
        /// </summary>
        /// <param name="modifierSchema">
        /// <para>Схема модификаторов.</para>
        /// </param>
        /// <param name="delete">
        /// <para>Если значение true, то схема модификаторов будет удалятся, в противном случае - восстановится.</para>
        /// </param>
        public IServiceMethodCall<object> DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete)
        {
            return deleteOrRestoreModifierSchemaCaller.CreateCall<object>(new object[] { modifierSchema, delete });
        }

        /// <summary>
        /// Регистрация или обновление схемы модификаторов.
        /// </summary>
        /// <param name="modifierSchema">
        /// <para>Схема модификаторов.</para>
        /// </param>
        /// <returns>
        /// <para>Сохраненная схема модификаторов.</para>
        /// </returns>
        public void CreateOrUpdateModifierSchema(Brarovo.Framework.Data.ByValue<ModifierSchema> modifierSchema, AsyncErrorHandler errorHandler, System.Action<ModifierSchema> resultHandler)
        {
            createOrUpdateModifierSchemaCaller.CallAsync<ModifierSchema>(new object[] { modifierSchema }, resultHandler, errorHandler);
        }

        /// <summary>
        /// <p>Удаление или восстановление схемы модификаторов.</p>
        /// <p>Схемы модификаторов не удаляются, а только скрываются.</p>
        /// </summary>
        /// <param name="modifierSchema">
        /// <para>Схема модификаторов.</para>
        /// </param>
        /// <param name="delete">
        /// <para>Если значение true, то схема модификаторов будет удалятся, в противном случае - восстановится.</para>
        /// </param>
        public void DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // No result is returned, so the plain Action overload of CallAsync is used.
            deleteOrRestoreModifierSchemaCaller.CallAsync(new object[] { modifierSchema, delete }, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<ModifierSchema> CreateOrUpdateModifierSchema(Brarovo.Framework.Data.ByValue<ModifierSchema> modifierSchema, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return createOrUpdateModifierSchemaCaller.Call<ModifierSchema>(new object[] { modifierSchema }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> DeleteOrRestoreModifierSchema(ModifierSchema modifierSchema, bool delete, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return deleteOrRestoreModifierSchemaCaller.Call<object>(new object[] { modifierSchema, delete }, asyncState, requestTimeout);
        }
    }
}
