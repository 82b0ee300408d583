using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис для работы с сохраненными картинками в front.net
    /// </summary>
    public interface ISavedImagesService : IInitable, IDisposable
    {
        /// <summary>
        /// Пробует получить картинку с заданным идентификатором
        /// </summary>
        /// <param name="imageId">Идентификатор изображения</param>
        /// <returns>
        /// Если изображение отсутсвует - возвращает null, иначе - возвращает запрошенное изображение в запрошенном формате
        /// </returns>
        byte[] TryGetImage(Guid imageId);

        /// <summary>
        /// Пробует получить исходный код картинки с заданным идентификатором
        /// </summary>
        /// <param name="imageId">Идентификатор изображения</param>
        /// <returns>
        /// Если изображение отсутствует или это FileImage - возвращает null, иначе - возвращает запрошенное изображение в запрошенном формате
        /// </returns>
        IReadOnlyList<byte> TryGetImageSource(Guid imageId);

        /// <summary>
        /// Пробует получить строковое представление base64-изображения с заданным идентификатором
        /// </summary>
        /// <param name="imageId">Идентификатор изображения</param>
        /// <returns>
        /// Если изображение отсутствует - возвращает null, иначе - возвращает строковое представления заданного изображения
        /// </returns>
        string TryGetImageAsBase64(Guid imageId);

        /// <summary>
        /// Уведомляет об изменениях сохраненных картинок (идентификатор измененной картинки)
        /// </summary>
        IObservable<Guid> Changes { get; }
    }
}
