/*
 * Integration tests for the report classes and the data context, run against a SQL Server reached
 * through App.config connection strings. xUnit builds the ReportDatabase fixture once for the test
 * class. It rebuilds the three tables in both databases and seeds only the live one, so every test
 * starts from the same shops, countries and calendar months. Tests that write either change data
 * the other tests never read or delete their rows in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace OOSDBReport.Tests
{
    /// <summary>
    /// Applies the shipped schema to the live and the demo database through the library itself,
    /// then loads two print shops in two countries into the live one.
    /// </summary>
    public class ReportDatabase
    {
        public ReportDatabase()
        {
            // The drops come first, so each run starts from tables rebuilt by the script rather
            // than from rows left by an earlier run.
            string _schema = "DROP TABLE IF EXISTS dbo.Tbl_PrintShop; DROP TABLE IF EXISTS dbo.J_Country; "
                + "DROP TABLE IF EXISTS dbo.J_Calendar; " + File.ReadAllText("OOSDB_Report.sql");
            // The demo database gets the schema but no rows, so a row the demo test inserts can be
            // checked as absent from the live one.
            new OOSDemoReportClass().ExecuteNonQuery(_schema);
            // The seed is shaped for later assertions: AE's weekend has a trailing space, GB is
            // disabled with a null ModifiedOn, and GB's holidays run into January 2027.
            new OOSReportClass().ExecuteNonQuery(_schema + @"
INSERT INTO dbo.Tbl_PrintShop (PrintShopId, PrintShop, oos_country) VALUES ('007', 'Dubai Print', 'AE'), ('012', 'London Print', 'GB');
INSERT INTO dbo.J_Country (ID, CountryCode, WeekendDay, IsEnabled, ModifiedOn) VALUES
    (1, 'AE', 'Friday,Saturday ', 1, '2026-12-01 08:30:00'), (2, 'GB', 'Saturday,Sunday', 0, NULL);
INSERT INTO dbo.J_Calendar (ID, CountryCode, Year, Month, Holiday) VALUES
    (1, 'AE', 2026, 12, '2,3'), (2, 'GB', 2026, 12, '25,26'), (3, 'GB', 2027, 1, '1');");
        }
    }

    /// <summary>
    /// The report classes and the data context, against the stand-in SQL Server through the
    /// connection strings of App.config.
    /// </summary>
    public class ReportDatabaseTests : IClassFixture<ReportDatabase>
    {
        private readonly OOSReportClass _report = new OOSReportClass();

        [Fact]
        public void GetDBDataBySQL_ReturnsTheRowsOrThrowsTheError()
        {
            DataTable _dt = _report.GetDBDataBySQL("SELECT PrintShopId, PrintShop FROM dbo.Tbl_PrintShop ORDER BY PrintShopId");

            Assert.Equal(new[] { "007", "012" }, _dt.Rows.Cast<DataRow>().Select(r => (string)r["PrintShopId"]));
            Assert.Equal("Dubai Print", _dt.Rows[0]["PrintShop"]);
            // Assert.Throws matches the exact type, so a failing query surfaces as a plain
            // Exception whose message names the missing table.
            Assert.Contains("NoSuchTable", Assert.Throws<Exception>(() => _report.GetDBDataBySQL("SELECT * FROM dbo.NoSuchTable")).Message);
        }

        [Fact]
        public void ExecuteNonQuery_ReturnsRowsAffectedAndBindsParametersByName()
        {
            // There is no WHERE clause, so both seeded countries count.
            Assert.Equal(2, _report.ExecuteNonQuery("UPDATE dbo.J_Country SET Notes = 'checked'"));
            // The parameters are given in a different order from their placeholders, so a result
            // of 1 shows they bind by name.
            Assert.Equal(1, _report.ExecuteNonQuery("UPDATE dbo.J_Country SET Notes = @notes WHERE CountryCode = @code",
                new[] { new SqlParameter("@code", "GB"), new SqlParameter("@notes", "bank holidays") }));

            Assert.Equal("bank holidays", _report.GetDBDataBySQL("SELECT Notes FROM dbo.J_Country WHERE ID = 2").Rows[0][0]);
        }

        [Fact]
        public void DemoReportClass_ChangesOnlyTheDemoDatabase()
        {
            OOSDemoReportClass _demo = new OOSDemoReportClass();
            Assert.Equal(1, _demo.ExecuteNonQuery("INSERT INTO dbo.Tbl_PrintShop (PrintShopId, PrintShop) VALUES ('900', 'Demo')"));
            Assert.Equal(1, _demo.ExecuteNonQuery("UPDATE dbo.Tbl_PrintShop SET oos_country = @country WHERE PrintShopId = @id",
                new[] { new SqlParameter("@id", "900"), new SqlParameter("@country", "DE") }));

            Assert.Equal("DE", _demo.GetDBDataBySQL("SELECT oos_country FROM dbo.Tbl_PrintShop WHERE PrintShopId = '900'").Rows[0][0]);
            // The live database never sees row 900, so the two classes use different connections.
            Assert.Equal(0, _report.GetDBDataBySQL("SELECT * FROM dbo.Tbl_PrintShop WHERE PrintShopId = '900'").Rows.Count);
        }

        [Fact]
        public void GetPrintshopWeekend_MapsEachShopToItsCountrysWeekend()
        {
            // The trailing space of AE's weekend is gone, and disabled GB still appears, so the
            // IsEnabled flag does not filter shops here.
            Assert.Equal(new Dictionary<string, string> { { "007", "Friday,Saturday" }, { "012", "Saturday,Sunday" } },
                _report.GetPrintshopWeekend());
        }

        [Fact]
        public void GetPF_Dic_AllPrintShopHoliday_GivesPaddedDatesPerShop()
        {
            List<string> _london = new List<string> { "2026-12-25", "2026-12-26", "2027-01-01" };
            // Month and day are zero-padded, for example month 12 with "2,3" gives 2026-12-02 and
            // 2026-12-03, and months from every year are included.
            Assert.Equal(new Dictionary<string, List<string>> { { "007", new List<string> { "2026-12-02", "2026-12-03" } }, { "012", _london } },
                _report.GetPF_Dic_AllPrintShopHoliday());
            Assert.Equal(new Dictionary<string, List<string>> { { "012", _london } }, _report.GetPF_Dic_AllPrintShopHoliday("012"));
            // A blank id returns both shops, the same as giving no id.
            Assert.Equal(2, _report.GetPF_Dic_AllPrintShopHoliday(" ").Count);
        }

        [Fact]
        public void GetPF_Dic_AllPrintShopHoliday_ThrowsOnAMonthOfThreeCharacters()
        {
            // ID 9 avoids the seeded rows, and the finally block removes it even when an assertion
            // fails, so the other holiday tests keep their expected lists.
            _report.ExecuteNonQuery("INSERT INTO dbo.J_Calendar (ID, CountryCode, Year, Month, Holiday) VALUES (9, 'AE', 2027, 100, '1')");
            try
            {
                Assert.Throws<Exception>(() => _report.GetPF_Dic_AllPrintShopHoliday("007"));
                Assert.Throws<Exception>(() => _report.GetPF_Dic_AllPrintShopHoliday());
            }
            finally
            {
                _report.ExecuteNonQuery("DELETE FROM dbo.J_Calendar WHERE ID = 9");
            }
        }

        [Fact]
        public void DataContext_QueriesTheMappedTables()
        {
            string _connectionString = ConfigurationManager.ConnectionStrings["OOSReportDBContext"].ConnectionString;

            // The data context returns WeekendDay as stored, trailing space included, unlike
            // GetPrintshopWeekend.
            J_Country _country = new OOSDBReportDBDataContext(_connectionString).J_Country.Where(c => c.CountryCode == "AE").ToList().Single();
            Assert.Equal(1L, _country.ID);
            Assert.Equal("Friday,Saturday ", _country.WeekendDay);
            Assert.True(_country.IsEnabled);
            Assert.Equal(new DateTime(2026, 12, 1, 8, 30, 0), _country.ModifiedOn);

            using (SqlConnection _connection = new SqlConnection(_connectionString))
            {
                // Filtering on 2026 leaves out the January 2027 row. DayOFMonth and ModifiedOn
                // were not seeded, so they come back null.
                List<J_Calendar> _months = new OOSDBReportDBDataContext(_connection).J_Calendar
                    .Where(c => c.Year == 2026).OrderBy(c => c.ID).ToList();
                Assert.Equal(new long[] { 1, 2 }, _months.Select(c => c.ID));
                Assert.Equal(12, _months[0].Month);
                Assert.Null(_months[0].DayOFMonth);
                Assert.Null(_months[0].ModifiedOn);
            }
        }
    }
}
