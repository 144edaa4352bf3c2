using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using OOSDataCore;
using System.Data.SqlClient;

namespace OOSDBReport
{
    /// <summary>
    /// Reads from and writes to the live database, and works out print shop weekends, holidays,
    /// deadlines and working-day counts.
    /// </summary>
    public class OOSReportClass
    {


        /// <summary>
        /// Get the datatable data 
        /// </summary>
        /// <param name="_sql"></param>
        /// <returns></returns>
        public DataTable GetDBDataBySQL(string _sql)
        {
            DataTable oosDataTable = new DataTable();
            // A new helper per call on the live connection string; any error text it returns is
            // thrown as an exception.
            SQLDBHelper DBConfig = new SQLDBHelper(OOSDBConnString.ConnectionString);
            string erroPrint = "";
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
            SQLDBHelper DBConfig = new SQLDBHelper(OOSDBConnString.ConnectionString);
            // The cast picks the parameter-array overload; a null array means the SQL runs with no
            // parameters.
            return DBConfig.ExecuteNonQuery(_sql, (IDbDataParameter[])null);
        }


        /// <summary>
        /// Run sql DML delete update statements, not for insert.
        /// </summary>
        /// <param name="_sql"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string _sql, SqlParameter[] spara)
        {
            SQLDBHelper DBConfig = new SQLDBHelper(OOSDBConnString.ConnectionString);
            return DBConfig.ExecuteNonQuery(_sql, spara);
        }

        /// <summary>
        /// 1. Get the printshop weekend offdays by printshopid int string
        /// 2. if the printshop is not in the dictionary then sat and sun are used as 2 day weekend
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetPrintshopWeekend()
        {
            Dictionary<string, string> _dic = new Dictionary<string, string>();
            string _sql = @"select PrintShopId, WeekendDay from dbo.Tbl_PrintShop as ps inner join dbo.J_Country as c on ps.oos_country=c.CountryCode";
            DataTable dtWeekend = GetDBDataBySQL(_sql);

            //note here. PrintShopId is a int string with 0s. but the printshop.psID is a int string without startin 0s.
            //so make sure the printshopid done 
            foreach (DataRow _dr in dtWeekend.Rows)
            {
                // If a shop comes back more than once, the first row wins and later weekend values
                // are ignored.
                if (!_dic.ContainsKey(_dr["PrintShopId"].ToString()))
                {
                    // Keys are compared as exact strings, so "007" and "7" are different shops;
                    // callers must pass the same padded form.
                    _dic.Add(_dr["PrintShopId"].ToString(), _dr["WeekendDay"].ToString().Trim());
                }
            }
            return _dic;
        }

        /// <summary>
        /// This is to check is the selected day is the printshop's off day by printshop id.
        /// </summary>
        /// <param name="_dicPSWeekend"> get this dictionary from GetPrintshopWeekend </param>
        /// <param name="_printshopId"> a int string *with 0 start* , int string printshopId </param>
        /// <param name="_day"></param>
        /// <returns></returns>
        public bool CheckIsWeekendOffDay(Dictionary<string, string> _dicPSWeekend, string _printshopId, DateTime _day)
        {
            if (_dicPSWeekend.ContainsKey(_printshopId))
            {
                // Entries are trimmed after the split, so "Friday, Saturday" matches Saturday too.
                string[] _sa = _dicPSWeekend[_printshopId].Split(',');
                foreach (string _s in _sa)
                {
                    // DayOfWeek.ToString() always gives English names, so the stored names must be
                    // English and match case exactly.
                    if (_day.DayOfWeek.ToString() == _s.Trim())
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                //if the day not in the dictionary then will use sat and sun as 2 day weekend

                if (_day.DayOfWeek == DayOfWeek.Sunday || _day.DayOfWeek == DayOfWeek.Saturday)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Return the Dictionary<ps id, holidayList> with the holidays of all printshops
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, List<string>> GetPF_Dic_AllPrintShopHoliday()
        {
            try
            {
                Dictionary<string, List<string>> _dicPSHoliday = new Dictionary<string, List<string>>();
                string _sql = @"
SELECT     ps.PrintShopId, ps.PrintShop, ps.oos_country, ca.Year, ca.Month, ca.Holiday
FROM         Tbl_PrintShop AS ps INNER JOIN
                      J_Calendar AS ca ON ps.oos_country = ca.CountryCode
ORDER BY ps.PrintShop, ca.Year, ca.Month ";

                DataTable dtPSHoliday = this.GetDBDataBySQL(_sql);


                foreach (DataRow _dr in dtPSHoliday.Rows)
                {
                    if (!_dicPSHoliday.ContainsKey(_dr["PrintShopId"].ToString()))
                    {
                        string _tempPsId = _dr["PrintShopId"].ToString();
                        List<string> _lstPsHoliday = new List<string>();
                        // A second pass over all rows for every new shop, so the cost grows with
                        // rows squared; the list keeps row order.
                        foreach (DataRow _dr1 in dtPSHoliday.Rows)
                        {
                            if (_tempPsId == _dr1["PrintShopId"].ToString())
                            {
                                string _m = "";
                                // A month longer than two characters stops the whole build. A null
                                // month gives an empty string, which becomes "0", and a date that
                                // never matches.
                                if (_dr1["Month"].ToString().Trim().Length > 2)
                                {
                                    throw new Exception("Calendar DB Tabel 中的月份设置错误");
                                }
                                if (_dr1["Month"].ToString().Trim().Length == 1)
                                {
                                    _m = "0"+_dr1["Month"].ToString().Trim();
                                }
                                else
                                {
                                    _m = _dr1["Month"].ToString().Trim();
                                }

                                string _ym = _dr1["Year"].ToString().Trim() + "-" + _m;
                                // Spaces around the commas are trimmed, so "1, 2" gives "2".
                                string[] _sa1 = _dr1["Holiday"].ToString().Trim().Split(',').Select(_s => _s.Trim()).ToArray();
                                foreach (string _s1 in _sa1)
                                {
                                    string _d = string.Empty;
                                    // A day longer than two characters stops the whole build, with
                                    // a message about the calendar day setting.
                                    if (_s1.Length > 2)
                                    {
                                        throw new Exception("Calendar DB Tabel 中的日设置错误");
                                    }
                                    if (_s1.Length == 1)
                                    {
                                        _d = "0" + _s1;
                                    }
                                    else
                                    {
                                        _d = _s1;
                                    }
                                    _lstPsHoliday.Add(_ym + "-" + _d);

                                }
                            }

                        }
                        _dicPSHoliday.Add(_tempPsId, _lstPsHoliday);
                    }
                }
                return _dicPSHoliday;

            }
            catch (Exception ex)
            {
                // Wraps and throws again, keeping the original as the inner exception and reusing
                // its message.
                throw new Exception(ex.Message, ex);
            }


        }
        //search the printshop holidays by printshop id integer string.
        public Dictionary<string, List<string>> GetPF_Dic_AllPrintShopHoliday(string _printshopId)
        {
            try
            {
                Dictionary<string, List<string>> _dicPSHoliday = new Dictionary<string, List<string>>();
                string _sql = @"
SELECT     ps.PrintShopId, ps.PrintShop, ps.oos_country, ca.Year, ca.Month, ca.Holiday
FROM         Tbl_PrintShop AS ps INNER JOIN
                      J_Calendar AS ca ON ps.oos_country = ca.CountryCode
Where 1=1 ";
                // A blank or all-space id adds no filter, so every shop is returned. A null id
                // throws here.
                if (_printshopId.Trim() != "")
                {
                    // Single quotes are doubled so the id stays inside the SQL string literal.
                    _sql = _sql + string.Format(" and ps.PrintShopId = '{0}'", _printshopId.Replace("'", "''"));
                }

                _sql=_sql+" ORDER BY ps.PrintShopId, ca.Year, ca.Month";

                DataTable dtPSHoliday = this.GetDBDataBySQL(_sql);


                foreach (DataRow _dr in dtPSHoliday.Rows)
                {
                    if (!_dicPSHoliday.ContainsKey(_dr["PrintShopId"].ToString()))
                    {
                        string _tempPsId = _dr["PrintShopId"].ToString();
                        List<string> _lstPsHoliday = new List<string>();
                        foreach (DataRow _dr1 in dtPSHoliday.Rows)
                        {
                            if (_tempPsId == _dr1["PrintShopId"].ToString())
                            {
                                string _m = "";
                                if (_dr1["Month"].ToString().Trim().Length > 2)
                                {
                                    throw new Exception("Calendar DB Tabel 中的月份设置错误");
                                }
                                if (_dr1["Month"].ToString().Trim().Length == 1)
                                {
                                    _m = "0" + _dr1["Month"].ToString().Trim();
                                }
                                else
                                {
                                    _m = _dr1["Month"].ToString().Trim();
                                }

                                string _ym = _dr1["Year"].ToString().Trim() + "-" + _m;
                                string[] _sa1 = _dr1["Holiday"].ToString().Trim().Split(',').Select(_s => _s.Trim()).ToArray();
                                foreach (string _s1 in _sa1)
                                {
                                    string _d = string.Empty;
                                    if (_s1.Length > 2)
                                    {
                                        throw new Exception("Calendar DB Tabel 中的日设置错误");
                                    }
                                    if (_s1.Length == 1)
                                    {
                                        _d = "0" + _s1;
                                    }
                                    else
                                    {
                                        _d = _s1;
                                    }
                                    _lstPsHoliday.Add(_ym + "-" + _d);

                                }
                            }

                        }
                        _dicPSHoliday.Add(_tempPsId, _lstPsHoliday);
                    }
                }
                return _dicPSHoliday;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }


        }

        /// <summary>
        /// 1. The calculation will include the holidays and printshop weekend off
        /// 2. make sure the _DateStart less than the days you want to cal
        /// </summary>
        /// <param name="_DateStart"> the date time to start. </param>
        /// <param name="_AddDays">how many days to cal. </param>
        /// <returns></returns>
        public DateTime GetDateTimeNoHolidayByAddtime(Dictionary<string, string> _dicPSWeekend, List<string> _lstHoliDays, string _printshopId, DateTime _DateStart, double _AddDays)
        {
            DateTime _DateReturn = _DateStart;
            // The start's time of day is kept while moving past days off; only the date is
            // checked.
            while (_lstHoliDays.Contains(_DateStart.ToString("yyyy-MM-dd"))
                 || this.CheckIsWeekendOffDay(_dicPSWeekend, _printshopId, _DateStart))
            {
                _DateStart = _DateStart.AddDays(1);
            }

            _DateReturn = _DateStart;

            #region find the dead line.
            // Less than one day is added as hours from the start, then the end-of-day time
            // replaces it, so it stays on the same day unless the hours cross midnight.
            if (_AddDays < 1)
            {
                double _hh = _AddDays * 24;
                _DateReturn = _DateReturn.AddHours(_hh);

            }
            else
            {
                // A fraction rounds up. Example: 2.5 runs three times, because i < 2.5 holds for i
                // = 0, 1 and 2.
                for (int i = 0; i < _AddDays; i++)
                {
                    _DateReturn = _DateReturn.AddDays(1);
                    // After each added day, days off are skipped, so every loop lands on a working
                    // day.
                    while (_lstHoliDays.Contains(_DateReturn.ToString("yyyy-MM-dd"))
                 || this.CheckIsWeekendOffDay(_dicPSWeekend, _printshopId, _DateReturn))
                    {
                        _DateReturn = _DateReturn.AddDays(1);
                    }
                }
            }
            #endregion
            // The round trip through a "yyyy-MM-dd" string parses with the current culture.
            return Convert.ToDateTime(_DateReturn.ToString("yyyy-MM-dd") + " 23:59:59");

        }

        /// <summary>
        /// 1. return how material used day or days.
        /// </summary>
        /// <param name="_lstHoliDays"></param>
        /// <param name="_DateStart"></param>
        /// <param name="_DateEnd"></param>
        /// <returns></returns>
        public int CalulateOrderWorkingDaysByNow(Dictionary<string, string> _dicPSWeekend, List<string> _lstHoliDays, string _printshopId, DateTime _DateStart, DateTime _DateEnd)
        { 
            int _countDays = 0;
            // Same calendar day gives 1, even if that day is a day off.
            if (_DateEnd.ToString("yyyy-MM-dd") == _DateStart.ToString("yyyy-MM-dd"))
            {
                _countDays = 1;
                return _countDays;
            }
            
            bool _HoliDayFlag = false;
            //start to check - if the start day has holiday or weekend.
            while (_lstHoliDays.Contains(_DateStart.ToString("yyyy-MM-dd")) 
                || this.CheckIsWeekendOffDay(_dicPSWeekend, _printshopId, _DateStart))
            {
                _DateStart = _DateStart.AddDays(1);
                _HoliDayFlag = true;

            }

            if (_HoliDayFlag)
            {
                // A start moved past days off begins at midnight of the first working day, so any
                // end time later that day counts it.
                _DateStart = Convert.ToDateTime(_DateStart.ToString("yyyy-MM-dd") + " 00:00");
                //if start date end date > start date
                //just return quickly. break
                if (_DateEnd <= _DateStart)
                {
                    _countDays = 1;
                    return _countDays;
                }

                //because this will lars if the end date less then start after add holidays  so here will double check
                if (_DateEnd.ToString("yyyy-MM-dd") == _DateStart.ToString("yyyy-MM-dd"))
                {
                    _countDays = 1;
                    return _countDays;
                }
            }




            bool _HoliDayFlag1 = false;
            //start to check - if the end day has holiday or weekend.
            while (_lstHoliDays.Contains(_DateEnd.ToString("yyyy-MM-dd")) 
                || this.CheckIsWeekendOffDay(_dicPSWeekend, _printshopId, _DateEnd))
            {
                _DateEnd = _DateEnd.AddDays(1);
                _HoliDayFlag1 = true;

            }

            if (_HoliDayFlag1)
            {
                _DateEnd = Convert.ToDateTime(_DateEnd.ToString("yyyy-MM-dd") + " 00:00");
                //if start date end date > start date
                //just return quickly. break
                if (_DateEnd <= _DateStart)
                {
                    _countDays = 1;
                    return _countDays;
                }
                if (_DateEnd.ToString("yyyy-MM-dd") == _DateStart.ToString("yyyy-MM-dd"))
                {
                    // At this point _DateEnd is after _DateStart, so this returns 2.
                    if (_DateEnd < _DateStart)
                    {
                        _countDays = 1;
                    }
                    else
                    {
                        _countDays = 2;
                    }
                    return _countDays;
                }
            }


            // _countDays1 starts at 1 for the start day; the loop checks each full day between
            // start and end.
            DateTime _dtTemp = _DateStart.AddDays(1);
            int _countDays1 = 1;
            //because this will lars if the end date less then start after add holidays  so here will double check
            if (_DateEnd.ToString("yyyy-MM-dd") == _dtTemp.ToString("yyyy-MM-dd"))
            {
                if (_DateEnd <= _dtTemp)
                {
                    _countDays = _countDays1;
                    return _countDays;
                }
                else
                {
                    _countDays = _countDays1 + 1;
                    return _countDays;
                }
            }
            
            // Compares dates only. Example: start Monday, end Thursday, no days off: Tuesday and
            // Wednesday add 2, then the end adds 1, giving 4.
            while (Convert.ToDateTime(_dtTemp.ToString("yyyy-MM-dd")) < Convert.ToDateTime(_DateEnd.ToString("yyyy-MM-dd")))
            {
                if ( _lstHoliDays.Contains(_dtTemp.ToString("yyyy-MM-dd"))
                     || this.CheckIsWeekendOffDay(_dicPSWeekend, _printshopId, _dtTemp)  )
                {
                    _dtTemp = _dtTemp.AddDays(1);
                    
                }
                else
                {
                    _countDays1 = _countDays1 + 1;
                    _dtTemp = _dtTemp.AddDays(1);
                }

            }
            // Adds the end day only when the end time is later than _dtTemp, which sits on the end
            // date at the start's time of day.
            if (_DateEnd <= _dtTemp)
            {
                _countDays = _countDays1;
                return _countDays;
            }
            else
            {
                _countDays = _countDays1 + 1;
                return _countDays;
            }


        }

    }
}
