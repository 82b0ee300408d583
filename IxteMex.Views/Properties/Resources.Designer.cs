namespace IxteMex.Views.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Để thêm hoặc loại tài nguyên, chỉnh sửa tệp .resx rồi chạy lại ResGen
    // với tùy chọn /str hoặc tạo lại dự án VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Trả về thể hiện ResourceManager được lưu vào bộ nhớ đệm bởi lớp này.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IxteMex.Views.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Ghi đè thuộc tính CurrentUICulture của luồng hiện tại cho mọi
        ///   lượt tra cứu tài nguyên bằng lớp Resource có kiểu mạnh này.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Расчетный счет {0}, {1}, {2}, {3}.
        /// </summary>
        internal static string BankAccountDataFormat {
            get {
                return ResourceManager.GetString("BankAccountDataFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như ккал:.
        /// </summary>
        internal static string CaloricityFormat {
            get {
                return ResourceManager.GetString("CaloricityFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như углев.:.
        /// </summary>
        internal static string CarbohydrateFormat {
            get {
                return ResourceManager.GetString("CarbohydrateFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Корссчет {0}, {1}.
        /// </summary>
        internal static string CorrespondentAccountFormat {
            get {
                return ResourceManager.GetString("CorrespondentAccountFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên loại System.Byte[].
        /// </summary>
        internal static byte[] CourierRouteListDataSource {
            get {
                object obj = ResourceManager.GetObject("CourierRouteListDataSource", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như CourierRouteListDataSource.xsd.
        /// </summary>
        internal static string CourierRouteListDataSourceFileName {
            get {
                return ResourceManager.GetString("CourierRouteListDataSourceFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như CourierRouteList.frx.
        /// </summary>
        internal static string CourierRouteListReportFileName {
            get {
                return ResourceManager.GetString("CourierRouteListReportFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên loại System.Byte[].
        /// </summary>
        internal static byte[] DeliveryInvoiceDataSource {
            get {
                object obj = ResourceManager.GetObject("DeliveryInvoiceDataSource", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như DeliveryInvoiceDataSource.xsd.
        /// </summary>
        internal static string DeliveryInvoiceDataSourceFileName {
            get {
                return ResourceManager.GetString("DeliveryInvoiceDataSourceFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như DeliveryInvoice.frx.
        /// </summary>
        internal static string DeliveryInvoiceReportFileName {
            get {
                return ResourceManager.GetString("DeliveryInvoiceReportFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên loại System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EgaisMark {
            get {
                object obj = ResourceManager.GetObject("EgaisMark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như жиры:.
        /// </summary>
        internal static string FatFormat {
            get {
                return ResourceManager.GetString("FatFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như {0} (Код валюты: {1}).
        /// </summary>
        internal static string InvoiceBillCurrencyNameAndCodeFormat {
            get {
                return ResourceManager.GetString("InvoiceBillCurrencyNameAndCodeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như InvoiceBillDataSource.xsd.
        /// </summary>
        internal static string InvoiceBillDataSourceFileName {
            get {
                return ResourceManager.GetString("InvoiceBillDataSourceFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như InvoiceBill.frx.
        /// </summary>
        internal static string InvoiceBillReportFileName {
            get {
                return ResourceManager.GetString("InvoiceBillReportFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như белки:.
        /// </summary>
        internal static string ProteinFormat {
            get {
                return ResourceManager.GetString("ProteinFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như насыщ.жиры:.
        /// </summary>
        internal static string SaturatedFatFormat {
            get {
                return ResourceManager.GetString("SaturatedFatFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như натрий:.
        /// </summary>
        internal static string SodiumFormat {
            get {
                return ResourceManager.GetString("SodiumFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như сахара:.
        /// </summary>
        internal static string SugarFormat {
            get {
                return ResourceManager.GetString("SugarFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như ИНН {0}, КПП {1}.
        /// </summary>
        internal static string TaxpayerIdNumberFormat {
            get {
                return ResourceManager.GetString("TaxpayerIdNumberFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như ИНН {0}, Основание {1}.
        /// </summary>
        internal static string TaxpayerIdNumberWithAccountingReasonCodeFormat {
            get {
                return ResourceManager.GetString("TaxpayerIdNumberWithAccountingReasonCodeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Torg12DataSource.xsd.
        /// </summary>
        internal static string Torg12DataSourceFileName {
            get {
                return ResourceManager.GetString("Torg12DataSourceFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Torg12.frx.
        /// </summary>
        internal static string Torg12ReportFileName {
            get {
                return ResourceManager.GetString("Torg12ReportFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu tài nguyên loại System.Byte[].
        /// </summary>
        internal static byte[] VatInvoiceDataSource {
            get {
                object obj = ResourceManager.GetObject("VatInvoiceDataSource", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như VatInvoiceDataSource.xsd.
        /// </summary>
        internal static string VatInvoiceDataSourceFileName {
            get {
                return ResourceManager.GetString("VatInvoiceDataSourceFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như VatInvoice.frx.
        /// </summary>
        internal static string VatInvoiceReportFileName {
            get {
                return ResourceManager.GetString("VatInvoiceReportFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Torg2.frx.
        /// </summary>
        internal static string VatInvoiceShortenedReportFileName {
            get {
                return ResourceManager.GetString("VatInvoiceShortenedReportFileName", resourceCulture);
            }
        }
    }
}
