using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using OOSDataCore;

namespace OOSDBReport
{
    /// <summary>
    /// Same access methods as OOSReportClass, but every call goes to the demo database connection
    /// string.
    /// </summary>
    public class OOSDemoReportClass
    {
       
        /// <summary>
        /// Get the datatable data by sql from the demo database
        /// </summary>
        /// <returns></returns>
        public DataTable GetDBDataBySQL(string _sql)
        {
            DataTable oosDataTable = new DataTable();
            // A new helper per call, so no connection or state is kept between calls.
            SQLDBHelper DBConfig = new SQLDBHelper(OOSDBConnString.DemoConnectionString);
            string erroPrint = "";
            // Any error text the helper writes into erroPrint is thrown here as an exception.
            oosDataTable = DBConfig.SqlDataQuery(_sql, ref erroPrint);
            if (erroPrint != "")
            {
                throw new Exception(erroPrint);
            }
            return oosDataTable;
        }

        /// <summary>
        /// Run sql DML delete update statements, not for insert.
        /// </summary>
        /// <param name="_sql"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string _sql)
        {
            SQLDBHelper DBConfig = new SQLDBHelper(OOSDBConnString.DemoConnectionString);
            // The explicit cast picks the IDbDataParameter[] overload, because a bare null would
            // be ambiguous between the overloads.
            return DBConfig.ExecuteNonQuery(_sql, (IDbDataParameter[])null);
        }


        /// <summary>
        /// Run sql DML delete update statements, not for insert.
        /// </summary>
        /// <param name="_sql"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string _sql, SqlParameter[] spara)
        {
            SQLDBHelper DBConfig = new SQLDBHelper(OOSDBConnString.DemoConnectionString);
            return DBConfig.ExecuteNonQuery(_sql, spara);
        }

        /// <summary>
        /// This will convert  a int string to 10000,000,000.00 english int string format.
        /// </summary>
        /// <param name="_inStr"></param>
        /// <returns></returns>
        public String ConvertIntStrToEnIntformat(string _inStr)
        {
            string _returnStr = string.Empty;
            string _leftDot = string.Empty;
            int _traceINdex = 0;
            // With no dot, the whole string is treated as the integer part and no fraction is
            // added.
            if (_inStr.Contains("."))
            {
                _traceINdex = _inStr.IndexOf('.');
                string _Dotstr = _inStr.Substring(_traceINdex + 1, _inStr.Length - _traceINdex - 1);
                for (int j = 0; j < _Dotstr.Length; j++)
                {
                    // Fraction digits are copied as they are; an English number has no commas
                    // after the dot.
                    _leftDot = _leftDot + _Dotstr.Substring(j, 1);

                }
                _leftDot = "." + _leftDot;
            }
            else
            {
                _traceINdex = _inStr.Length;
            }

            // Walks the integer digits from right to left and adds a comma after every third one.
            // Example: "12345" gives "12,345".
            for (int i = 0; i < _traceINdex; i++)
            {
                if (i % 3 == 0 && i != 0 && _inStr.Substring(_traceINdex - i - 1, 1) != "-")
                {
                    // A leading '-' is not a digit and takes no comma, so "-123" stays "-123".
                    _returnStr = _inStr.Substring(_traceINdex - i - 1, 1) + "," + _returnStr;
                }
                else
                {
                    _returnStr = _inStr.Substring(_traceINdex - i - 1, 1) + _returnStr;
                }
            }
            return _returnStr + _leftDot;
           
        }

    }
}
