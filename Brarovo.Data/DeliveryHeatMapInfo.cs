using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
using System.Collections.Generic;
namespace Brarovo.Data {
    /// <summary>
    /// Содержит информацию для отрисовки наложения карты доставки
    /// </summary>
    [DataClass("DeliveryHeatMapInfo")]
    public class DeliveryHeatMapInfo {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        protected DeliveryHeatMapInfo() : base() {}

        /// <summary>
        /// Создать информацию о карте доставки
        /// </summary>
        /// <param name="success"> Выполнено ли успешно получение информации </param>
        /// <param name="isDeliveryZonesConfigurated"> Проверка на то, сконфигурированы ли зоны доставки </param>
        /// <param name="colorRange"> Диапазон цветов </param>
        /// <param name="xNumberOfPolygons"> Количество полигонов по оси X </param>
        /// <param name="yNumberOfPolygons"> Количество полигонов по оси Y </param>
        /// <param name="centerLatitudeCoordinate"> Центральная координата широты </param>
        /// <param name="centerLongitudeCoordinate"> Центральная координата долготы </param>
        /// <param name="minLatitudeCoordinate"> Минимальная координата широты </param>
        /// <param name="minLongitudeCoordinate"> Минимальная координата долготы </param>
        /// <param name="maxLatitudeCoordinate"> Максимальная координата широты </param>
        /// <param name="maxLongitudeCoordinate"> Максимальная координата долготы </param>
        /// <param name="width"> Ширина </param>
        /// <param name="height"> Высота </param>
        public DeliveryHeatMapInfo(bool success, bool isDeliveryZonesConfigurated, int colorRange, int xNumberOfPolygons, int yNumberOfPolygons, double centerLatitudeCoordinate, double centerLongitudeCoordinate, double minLatitudeCoordinate, double minLongitudeCoordinate, double maxLatitudeCoordinate, double maxLongitudeCoordinate, double width, double height) {
            // Polygons and LegendValues are not constructor arguments; they start empty and are
            // filled in place afterwards.
            this.success = success;
            this.isDeliveryZonesConfigurated = isDeliveryZonesConfigurated;
            this.colorRange = colorRange;
            this.xNumberOfPolygons = xNumberOfPolygons;
            this.yNumberOfPolygons = yNumberOfPolygons;
            this.centerLatitudeCoordinate = centerLatitudeCoordinate;
            this.centerLongitudeCoordinate = centerLongitudeCoordinate;
            this.minLatitudeCoordinate = minLatitudeCoordinate;
            this.minLongitudeCoordinate = minLongitudeCoordinate;
            this.maxLatitudeCoordinate = maxLatitudeCoordinate;
            this.maxLongitudeCoordinate = maxLongitudeCoordinate;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The polygon list is readonly, has no setter and is never null; callers add to it in
        /// place.
        /// </summary>
        [NotNullField()]
        [HasDefaultValue()]
        private readonly System.Collections.Generic.List<DeliveryPolygon> polygons = new System.Collections.Generic.List<DeliveryPolygon>();
        /// <summary>
        /// Полигоны
        /// </summary>
        public System.Collections.Generic.List<DeliveryPolygon> Polygons {
            get {
                return polygons;
            }
        }
        /// <summary>
        /// The legend list is readonly like the polygon list and starts empty rather than null.
        /// </summary>
        [NotNullField()]
        [HasDefaultValue()]
        private readonly System.Collections.Generic.List<double> legendValues = new System.Collections.Generic.List<double>();
        /// <summary>
        /// Список значений легенды
        /// </summary>
        public System.Collections.Generic.List<double> LegendValues {
            get {
                return legendValues;
            }
        }

        private bool success;
        /// <summary>
        /// Выполнено ли успешно получение информации
        /// </summary>
        public bool Success {
            get {
                return success;
            }

            set {
                this.success = value;
            }
        }
        private bool isDeliveryZonesConfigurated;
        /// <summary>
        /// Проверка на то, сконфигурированы ли зоны доставки
        /// </summary>
        public bool IsDeliveryZonesConfigurated {
            get {
                return isDeliveryZonesConfigurated;
            }

            set {
                this.isDeliveryZonesConfigurated = value;
            }
        }
        private int colorRange;
        /// <summary>
        /// Диапазон цветов
        /// </summary>
        public int ColorRange {
            get {
                return colorRange;
            }

            set {
                this.colorRange = value;
            }
        }
        /// <summary>
        /// The constructor does not tie this count to the length of Polygons.
        /// </summary>
        private int xNumberOfPolygons;
        /// <summary>
        /// Количество полигонов по оси X
        /// </summary>
        public int XNumberOfPolygons {
            get {
                return xNumberOfPolygons;
            }

            set {
                this.xNumberOfPolygons = value;
            }
        }
        /// <summary>
        /// As with XNumberOfPolygons, nothing checks this count against the polygon list.
        /// </summary>
        private int yNumberOfPolygons;
        /// <summary>
        /// Количество полигонов по оси Y
        /// </summary>
        public int YNumberOfPolygons {
            get {
                return yNumberOfPolygons;
            }

            set {
                this.yNumberOfPolygons = value;
            }
        }
        private double centerLatitudeCoordinate;
        /// <summary>
        /// Центральная координата широты
        /// </summary>
        public double CenterLatitudeCoordinate {
            get {
                return centerLatitudeCoordinate;
            }

            set {
                this.centerLatitudeCoordinate = value;
            }
        }
        private double centerLongitudeCoordinate;
        /// <summary>
        /// Центральная координата долготы
        /// </summary>
        public double CenterLongitudeCoordinate {
            get {
                return centerLongitudeCoordinate;
            }

            set {
                this.centerLongitudeCoordinate = value;
            }
        }
        /// <summary>
        /// The constructor stores the bounds as given without checking that the minimums are below
        /// the maximums or that the center lies between them.
        /// </summary>
        private double minLatitudeCoordinate;
        /// <summary>
        /// Минимальная координата широты
        /// </summary>
        public double MinLatitudeCoordinate {
            get {
                return minLatitudeCoordinate;
            }

            set {
                this.minLatitudeCoordinate = value;
            }
        }
        private double minLongitudeCoordinate;
        /// <summary>
        /// Минимальная координата долготы
        /// </summary>
        public double MinLongitudeCoordinate {
            get {
                return minLongitudeCoordinate;
            }

            set {
                this.minLongitudeCoordinate = value;
            }
        }
        private double maxLatitudeCoordinate;
        /// <summary>
        /// Максимальная координата широты
        /// </summary>
        public double MaxLatitudeCoordinate {
            get {
                return maxLatitudeCoordinate;
            }

            set {
                this.maxLatitudeCoordinate = value;
            }
        }
        private double maxLongitudeCoordinate;
        /// <summary>
        /// Максимальная координата долготы
        /// </summary>
        public double MaxLongitudeCoordinate {
            get {
                return maxLongitudeCoordinate;
            }

            set {
                this.maxLongitudeCoordinate = value;
            }
        }
        /// <summary>
        /// Width and Height are stored as given; nothing here names their units.
        /// </summary>
        private double width;
        /// <summary>
        /// Ширина
        /// </summary>
        public double Width {
            get {
                return width;
            }

            set {
                this.width = value;
            }
        }
        private double height;
        /// <summary>
        /// Высота
        /// </summary>
        public double Height {
            get {
                return height;
            }

            set {
                this.height = value;
            }
        }

    }
}
