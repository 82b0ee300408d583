using System;

namespace IxteMex.Common.MvcFramework
{
    /// <summary>Аргументы событий моделей эаданного типа</summary>
    /// <typeparam name="T">Тип модели</typeparam>
    public class ModelEventArgsBase<T> : EventArgs
    {
        /// <summary>Модель</summary>
        public T Model { get; }

        /// <summary>Конструктор</summary>
        /// <param name="model">Модель</param>
        public ModelEventArgsBase(T model)
        {
            // No null check, so a null model is passed through as given.
            Model = model;
        }
    }
}
