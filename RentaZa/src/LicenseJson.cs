/*
 * Holds a single license key string as a settable property, with no checks on its content.
 */
namespace RentaZa
{
    using Newtonsoft.Json;

    namespace DataBase
    {
        public  class LicenseJson
        {
            public string LicenseKey { get; set; }
        }
    }
}
