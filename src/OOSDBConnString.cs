/*
 * Reads two named connection strings from the application configuration on first use and caches
 * each in a static field, one for the live report database and one for the demo database, which
 * the report classes read on every call.
 */
using System.Configuration;

namespace OOSDBReport
{
    class OOSDBConnString
    {
        private static string _connectionstring;
        private static string _democonnectionstring;
        public OOSDBConnString()
        {
        }

        public static string ConnectionString
        {
            get
            {
                // An empty configured value is read again on each access, and a name missing from
                // the configuration makes the indexer return null, so the property access throws.
                if (string.IsNullOrEmpty(_connectionstring))
                {
                    _connectionstring =
                        ConfigurationManager.ConnectionStrings["OOSReportDBContext"].ConnectionString;
                }
                return _connectionstring;
            }

        }

        public static string DemoConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(_democonnectionstring))
                {
                    _democonnectionstring =
                        ConfigurationManager.ConnectionStrings["OOSDemoReportDBContext"].ConnectionString;
                }
                return _democonnectionstring;
            }

        }
    }
}
