/*
 * Describes one item for a scale's PLU memory: its id, group, quick code and item number on the
 * scale, name, price, tare weight, shelf life, description, ingredients text and nutrition values.
 * The public constructor copies each argument into its matching field, and the protected one
 * leaves every field at its default.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SendPluItem")]
    public class SendPluItem
    {
        /// <summary>
        /// Fields have no access modifier, so they are private and only the properties reach them.
        /// </summary>
        Guid? pluItemId;
        long department;
        long quickNo;
        long itemNo;
        string name;
        /// <summary>
        /// Price, tare and shelf life are long values, so they hold whole counts and any fraction
        /// must be converted before construction.
        /// </summary>
        long price;
        long weightTare;
        long expirationDate;
        string description;
        string foodValue;
        /// <summary>
        /// A reference, not a copy: changes made later to the passed SendPluItemNutritionValue show
        /// through this item, and it is null when none is passed.
        /// </summary>
        SendPluItemNutritionValue nutritionValue;

        // Для внутреннего использования
        protected SendPluItem() { }

        /// <summary>
        /// No argument is checked; each one is stored exactly as passed.
        /// </summary>
        public SendPluItem(Guid? pluItemId, long department, long quickNo, long itemNo, string name, long price, long weightTare, long expirationDate, string description, string foodValue, SendPluItemNutritionValue nutritionValue) {
            this.pluItemId = pluItemId;
            this.department = department;
            this.quickNo = quickNo;
            this.itemNo = itemNo;
            this.name = name;
            this.price = price;
            this.weightTare = weightTare;
            this.expirationDate = expirationDate;
            this.description = description;
            this.foodValue = foodValue;
            this.nutritionValue = nutritionValue;
        }

        /// <summary>
        /// Идентификатор данного PLU в БД ресторана
        /// </summary>
        public Guid? PluItemId
        {
            get { return pluItemId; }
            set { pluItemId = value; }
        }

        /// <summary>
        /// Номер группы блюд на весах
        /// </summary>
        public long Department
        {
            get { return department; }
            set { department = value; }
        }

        /// <summary>
        /// Номер сокращенного кода на весах
        /// </summary>
        public long QuickNo
        {
            get { return quickNo; }
            set { quickNo = value; }
        }

        /// <summary>
        /// Номер позиции на весах
        /// </summary>
        public long ItemNo
        {
            get { return itemNo; }
            set { itemNo = value; }
        }

        /// <summary>
        /// Название
        /// </summary>
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Цена в **копейках**.
        /// </summary>
        public long Price
        {
            get { return price; }
            set { price = value; }
        }

        /// <summary>
        /// Вес упаковки (граммы)
        /// </summary>
        public long WeightTare
        {
            get { return weightTare; }
            set { weightTare = value; }
        }

        /// <summary>
        /// Срок годности (минуты)
        /// </summary>
        public long ExpirationDate
        {
            // A plain long count, not a DateTime.
            get { return expirationDate; }
            set { expirationDate = value; }
        }

        /// <summary>
        /// Описание
        /// </summary>
        public String Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Ингридиенты
        /// </summary>
        public String FoodValue
        {
            get { return foodValue; }
            set { foodValue = value; }
        }

        /// <summary>
        /// Значение пищевой ценности
        /// </summary>
        public SendPluItemNutritionValue NutritionValue
        {
            get { return nutritionValue; }
            set { nutritionValue = value; }
        }
    }
}
