using System;
using System.Collections.Generic;
using Xunit;

namespace OOSDBReport.Tests
{
    /// <summary>
    /// The day-off, deadline, working-day and number-format rules, which need no database.
    /// </summary>
    public class CalendarRulesTests
    {
        private readonly OOSReportClass _report = new OOSReportClass();
        private readonly Dictionary<string, string> _weekends = new Dictionary<string, string> { { "007", "Friday,Saturday" } };
        private readonly List<string> _holidays = new List<string> { "2026-12-14", "2026-12-18" };

        [Theory]
        [InlineData("007", "2026-12-18", true)]
        [InlineData("007", "2026-12-20", false)]
        [InlineData("012", "2026-12-19", true)]
        [InlineData("012", "2026-12-20", true)]
        [InlineData("012", "2026-12-18", false)]
        public void CheckIsWeekendOffDay_UsesTheShopsWeekendOrSaturdayAndSunday(string printshopId, string day, bool off)
        {
            Assert.Equal(off, _report.CheckIsWeekendOffDay(_weekends, printshopId, DateTime.Parse(day)));
        }

        [Theory]
        [InlineData("2026-12-14 10:00", 0.5, "2026-12-15 23:59:59")] // a holiday start moves on; under one day
        [InlineData("2026-12-17 09:00", 2, "2026-12-22 23:59:59")]   // skips the Friday holiday and the weekend
        [InlineData("2026-12-19 09:00", 1, "2026-12-22 23:59:59")]   // a weekend start moves to Monday
        public void GetDateTimeNoHolidayByAddtime_SkipsDaysOffAndEndsTheDay(string start, double days, string deadline)
        {
            Assert.Equal(DateTime.Parse(deadline),
                _report.GetDateTimeNoHolidayByAddtime(_weekends, _holidays, "012", DateTime.Parse(start), days));
        }

        [Theory]
        [InlineData("2026-12-15 09:00", "2026-12-15 18:00", 1)] // same day
        [InlineData("2026-12-07 09:00", "2026-12-10 10:00", 4)] // Monday to Thursday, no days off
        [InlineData("2026-12-17 09:00", "2026-12-22 10:00", 3)] // over a holiday and a weekend
        [InlineData("2026-12-19 09:00", "2026-12-22 10:00", 2)] // a start on a day off begins Monday
        [InlineData("2026-12-15 09:00", "2026-12-19 10:00", 3)] // an end on a day off moves to Monday
        public void CalulateOrderWorkingDaysByNow_CountsWorkingDays(string start, string end, int days)
        {
            Assert.Equal(days,
                _report.CalulateOrderWorkingDaysByNow(_weekends, _holidays, "012", DateTime.Parse(start), DateTime.Parse(end)));
        }

        [Theory]
        [InlineData("12345", "12,345")]
        [InlineData("1234567.89", "1,234,567.89")]
        public void ConvertIntStrToEnIntformat_GroupsThousands(string number, string formatted)
        {
            Assert.Equal(formatted, new OOSDemoReportClass().ConvertIntStrToEnIntformat(number));
        }
    }
}
