using System;
using System.Data;
using System.Data.SqlClient;

namespace OOSDataCore
{
    /// <summary>
    /// Runs SQL against one SQL Server connection string; every call opens and closes its own
    /// connection.
    /// </summary>
    public class SQLDBHelper
    {
        private string _connectionString;

        public SQLDBHelper(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Fills a table with the rows of the sql. On an error the message goes into _errorText and
        /// the table is returned as it stands.
        /// </summary>
        /// <param name="_sql"></param>
        /// <param name="_errorText"></param>
        /// <returns></returns>
        public DataTable SqlDataQuery(string _sql, ref string _errorText)
        {
            DataTable _dt = new DataTable();
            try
            {
                using (SqlConnection _conn = new SqlConnection(_connectionString))
                using (SqlDataAdapter _da = new SqlDataAdapter(_sql, _conn))
                {
                    _da.Fill(_dt);
                }
            }
            catch (Exception ex)
            {
                _errorText = ex.Message;
            }
            return _dt;
        }

        /// <summary>
        /// Runs the sql with the parameters, if any, and returns the number of rows affected.
        /// </summary>
        /// <param name="_sql"></param>
        /// <param name="_parameters">null runs the sql with no parameters</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string _sql, IDbDataParameter[] _parameters)
        {
            using (SqlConnection _conn = new SqlConnection(_connectionString))
            using (SqlCommand _cmd = new SqlCommand(_sql, _conn))
            {
                if (_parameters != null)
                {
                    _cmd.Parameters.AddRange(_parameters);
                }
                _conn.Open();
                return _cmd.ExecuteNonQuery();
            }
        }
    }
}
