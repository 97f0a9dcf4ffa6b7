/*
 * Holds a single URL string in a lowercase-named property, with no parsing or validation.
 */
namespace RentaZa
{
    using Newtonsoft.Json;

    namespace DataBase
    {
        public  class WebUrlJson
        {
            public string url { get; set; }
        }
    }
}
