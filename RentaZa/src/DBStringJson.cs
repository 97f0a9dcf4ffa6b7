/*
 * Holds a database connection string and database name as a plain pair of settable properties,
 * with no validation.
 */
namespace RentaZa
{
    using Newtonsoft.Json;

    namespace DataBase
    {
        public class DBStringJson
        {
            public string DBString { get; set; }
            public string DBName { get; set; }
        }

    }
}
