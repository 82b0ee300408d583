using System;
using System.Text;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.EntityManager
{
    // ReSharper disable once MemberCanBePrivate.Global
    /// <summary>
    /// Исключение, указывающее на то, что сущности не инициализированы после десериализации.
    /// </summary>
    internal sealed class UninitializedEntitiesAfterDeserializationException : Exception
    {
        /// <summary>
        /// Создаёт новый экземпляр <see cref="UninitializedEntitiesAfterDeserializationException"/>
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public UninitializedEntitiesAfterDeserializationException(string message)
            :base(message)
        {
        }
    }

    /// <summary>
    /// Методы расширения для <see cref="DeserializationContext"/>.
    /// </summary>
    internal static class DeserializationContextExtensions
    {
        /// <summary>
        /// Формирует сообщение в логи со сведениями о незаполниных сущностях в контексте.
        /// </summary>
        /// <param name="context">Контекст из которого будет получено сообщение.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="context"/> имеет значение <see langword="null"/>.
        /// </exception>
        /// <returns>Строка с сообщением, описывающим состояние десериализованных сущностей.</returns>
        /// <remarks>
        /// Сгенерированная строка не привязана к конкретной сущности.
        /// И может быть использована в любом месте, где необходимо сообщить о неинициализированных сущностях.
        /// </remarks>
        public static string GetUninitializedEntitiesLogMessage(this DeserializationContext context)
        {
            // Checked explicitly because an extension method can be called on a null reference
            // without an automatic exception.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var uninitializedEntitiesMessage = new StringBuilder();
            // This header line is always added, so an empty UninitializedEntities still gives a
            // one line message rather than an empty string.
            uninitializedEntitiesMessage.AppendLine("Uninitialized entities exist after deserialization:");
            foreach (var entity in context.UninitializedEntities)
            {
                // GetType gives the runtime type, so derived entities appear under their real
                // type. Example: one line "Id: 5, Type: Some.Namespace.Order" for each entity.
                uninitializedEntitiesMessage.AppendFormat("Id: {0}, Type: {1}", entity.Id, entity.GetType());
                uninitializedEntitiesMessage.AppendLine();
            }

            return uninitializedEntitiesMessage.ToString();
        }
    }
}
