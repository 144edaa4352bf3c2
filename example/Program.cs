/*
 * Drives the report library from the command line: every argument but the last two is read as a
 * SQL script and run in order, and the last two give a start date and a day count. The scripts run
 * first, so they can set up the rows the lookups below read. Each print shop in the weekend map is
 * paired with its holiday list, and both go to the deadline and working-day calculations. The
 * countries are then listed through the LINQ data context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OOSDBReport.Example
{
    /// <summary>
    /// A caller of the library: runs the SQL files named on its command line, then prints each
    /// print shop's weekend, holidays, deadline and working days, and the countries.
    /// Usage: Example.exe [file.sql ...] start-date days
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            OOSReportClass _report = new OOSReportClass();
            // With fewer than two arguments, Take gets a count of zero or less and runs nothing,
            // and the indexing below then throws.
            foreach (string _file in args.Take(args.Length - 2))
            {
                Console.WriteLine("{0}: {1} rows affected", _file, _report.ExecuteNonQuery(File.ReadAllText(_file)));
            }
            // Both values are parsed with the current culture.
            DateTime _start = DateTime.Parse(args[args.Length - 2]);
            double _days = double.Parse(args[args.Length - 1]);

            Dictionary<string, string> _weekends = _report.GetPrintshopWeekend();
            Dictionary<string, List<string>> _holidays = _report.GetPF_Dic_AllPrintShopHoliday();
            foreach (string _id in _weekends.Keys)
            {
                // A shop with no holiday entry gets an empty list, so its dates depend on its
                // weekend alone.
                List<string> _shopHolidays = _holidays.ContainsKey(_id) ? _holidays[_id] : new List<string>();
                Console.WriteLine("Print shop {0}: weekend {1}; holidays {2}", _id, _weekends[_id], string.Join(", ", _shopHolidays));
                Console.WriteLine("  deadline {0} days from {1:yyyy-MM-dd}: {2:yyyy-MM-dd HH:mm:ss}", _days, _start,
                    _report.GetDateTimeNoHolidayByAddtime(_weekends, _shopHolidays, _id, _start, _days));
                // The count uses DateTime.Now, so this line changes from one run to the next.
                Console.WriteLine("  working days from {0:yyyy-MM-dd} to today: {1}", _start,
                    _report.CalulateOrderWorkingDaysByNow(_weekends, _shopHolidays, _id, _start, DateTime.Now));
            }

            using (OOSDBReportDBDataContext _db = new OOSDBReportDBDataContext())
            {
                foreach (J_Country _country in _db.J_Country.OrderBy(c => c.CountryCode))
                {
                    Console.WriteLine("Country {0} ({1}): weekend {2}", _country.CountryCode, _country.oos_englishname, _country.WeekendDay);
                }
            }
        }
    }
}
