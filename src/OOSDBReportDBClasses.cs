/*
 * Maps two report database tables for LINQ to SQL: a holiday calendar keyed by country code, year
 * and month, and a country table with weekend days and an enabled flag. The data context builds
 * its mapping from the attributes on the two entity classes through one shared
 * AttributeMappingSource. Its Table properties hand back queryable tables of these rows, and
 * queries on them become SQL when enumerated. Each column attribute names its private field
 * through Storage, so LINQ to SQL writes loaded values straight into the fields and does not go
 * through the property setters.
 */
using System;
using OOSDBReport.Properties;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Data;
using System.Data.Linq.SqlClient;
namespace OOSDBReport
{
    /// <summary>
    /// The Name is the database name LINQ to SQL falls back on when a connection string names no
    /// database.
    /// </summary>
    [global::System.Data.Linq.Mapping.DatabaseAttribute(Name="OOSDB_Report")]
    public class OOSDBReportDBDataContext : System.Data.Linq.DataContext
    {
        /// <summary>
        /// One static attribute mapping is shared by all contexts built through the constructors
        /// that take no mapping, so the attribute metadata is not rebuilt per context.
        /// </summary>
        private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// Takes its connection string from the generated application settings, not from
        /// OOSDBConnString, so it is configured apart from the strings the report classes use.
        /// </summary>
        public OOSDBReportDBDataContext() : 
            base(global::OOSDBReport.Properties.Settings.Default.OOSDB_ReportConnectionString, mappingSource)
        {
        }
        /// <summary>
        /// The string goes straight to DataContext, which accepts a connection string, a server
        /// name or a database file path.
        /// </summary>
        public OOSDBReportDBDataContext(string connection) :
            base(connection, mappingSource)
        {
        }
        /// <summary>
        /// Runs over a connection the caller already holds, so several contexts or plain ADO.NET
        /// commands can share it.
        /// </summary>
        public OOSDBReportDBDataContext(
            System.Data.IDbConnection connection)
            : base(connection, mappingSource)
        {
        }

        /// <summary>
        /// This overload and the next replace the shared attribute mapping with the caller's, for
        /// example an XML mapping; the parameter hides the static field of the same name.
        /// </summary>
        public OOSDBReportDBDataContext(string connection,
                                        MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }
        public OOSDBReportDBDataContext(IDbConnection connection,
                                        MappingSource mappingSource)
            : base(connection, mappingSource)
        {
        }
        /// <summary>
        /// DataContext caches one Table per entity type, so repeated reads return the same table,
        /// and a query on it runs only when enumerated.
        /// </summary>
        public System.Data.Linq.Table<J_Calendar> J_Calendar
        {
            get
            {
                return this.GetTable<J_Calendar>();
            }
        }
        
        /// <summary>
        /// Rows of dbo.J_Country; the report code joins this table to Tbl_PrintShop on CountryCode
        /// to read each print shop's WeekendDay.
        /// </summary>
        public System.Data.Linq.Table<J_Country> J_Country
        {
            get
            {
                return this.GetTable<J_Country>();
            }
        }
    }
}
namespace OOSDBReport
{
    /// <summary>
    /// One row per country, year and month. The report code joins it to Tbl_PrintShop on
    /// CountryCode and expands Holiday into day strings.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.J_Calendar")]
    public class J_Calendar
    {

        private long _ID;

        private string _CountryCode;

        private string _oos_countryid;

        private string _oos_englishname;

        /// <summary>
        /// Year, Month and DayOFMonth are nullable because their Int columns allow NULL; a NULL
        /// Month becomes an empty string and then a "0" prefix in the report code's date strings.
        /// </summary>
        private System.Nullable<int> _Year;

        private System.Nullable<int> _Month;

        private System.Nullable<int> _DayOFMonth;

        private string _Holiday;

        private System.Nullable<System.DateTime> _ModifiedOn;

        private string _ModifiedBy;

        public J_Calendar()
        {
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ID", DbType = "BigInt NOT NULL")]
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // The setter writes only when the value differs; for strings != compares contents,
                // so an equal string is not assigned again.
                if ((this._ID != value))
                {
                    this._ID = value;
                }
            }
        }

        /// <summary>
        /// CountryCode is the join key the report queries match against Tbl_PrintShop.oos_country.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_CountryCode", DbType = "NVarChar(50)")]
        public string CountryCode
        {
            get
            {
                return this._CountryCode;
            }
            set
            {
                if ((this._CountryCode != value))
                {
                    this._CountryCode = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_oos_countryid", DbType = "NVarChar(50)")]
        public string oos_countryid
        {
            get
            {
                return this._oos_countryid;
            }
            set
            {
                if ((this._oos_countryid != value))
                {
                    this._oos_countryid = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_oos_englishname", DbType = "NVarChar(50)")]
        public string oos_englishname
        {
            get
            {
                return this._oos_englishname;
            }
            set
            {
                if ((this._oos_englishname != value))
                {
                    this._oos_englishname = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Year", DbType = "Int")]
        public System.Nullable<int> Year
        {
            get
            {
                return this._Year;
            }
            set
            {
                if ((this._Year != value))
                {
                    this._Year = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Month", DbType = "Int")]
        public System.Nullable<int> Month
        {
            get
            {
                return this._Month;
            }
            set
            {
                if ((this._Month != value))
                {
                    this._Month = value;
                }
            }
        }

        /// <summary>
        /// The report code takes day numbers from Holiday and never reads this column.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DayOFMonth", DbType = "Int")]
        public System.Nullable<int> DayOFMonth
        {
            get
            {
                return this._DayOFMonth;
            }
            set
            {
                if ((this._DayOFMonth != value))
                {
                    this._DayOFMonth = value;
                }
            }
        }

        /// <summary>
        /// Holds comma-separated day numbers of one or two digits. For Year y and Month 3, "1, 25"
        /// becomes "y-03-01" and "y-03-25". Any entry longer than two characters makes the report
        /// code throw.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Holiday", DbType = "NVarChar(50)")]
        public string Holiday
        {
            get
            {
                return this._Holiday;
            }
            set
            {
                if ((this._Holiday != value))
                {
                    this._Holiday = value;
                }
            }
        }

        /// <summary>
        /// SQL DateTime cannot store dates before the year 1753, so DateTime.MinValue cannot be
        /// written here, while null maps to NULL.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ModifiedOn", DbType = "DateTime")]
        public System.Nullable<System.DateTime> ModifiedOn
        {
            get
            {
                return this._ModifiedOn;
            }
            set
            {
                if ((this._ModifiedOn != value))
                {
                    this._ModifiedOn = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ModifiedBy", DbType = "NVarChar(50)")]
        public string ModifiedBy
        {
            get
            {
                return this._ModifiedBy;
            }
            set
            {
                if ((this._ModifiedBy != value))
                {
                    this._ModifiedBy = value;
                }
            }
        }
    }
}
namespace OOSDBReport
{
    /// <summary>
    /// One row per country code. WeekendDay holds comma-separated day names, such as "Friday,
    /// Saturday", that the report code compares with DayOfWeek.ToString() after trimming each
    /// entry.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.J_Country")]
    public class J_Country
    {

        private long _ID;

        private string _CountryCode;

        private string _oos_englishname;

        private string _oos_countrid;

        private string _WeekendDay;

        /// <summary>
        /// Bit maps to a nullable bool, which is null when the column is NULL. The shown weekend
        /// and holiday queries do not filter on this flag.
        /// </summary>
        private System.Nullable<bool> _IsEnabled;

        private System.Nullable<System.DateTime> _ModifiedOn;

        private string _ModifiedBy;

        private string _Notes;

        public J_Country()
        {
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ID", DbType = "BigInt NOT NULL")]
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // Same change-only write as in J_Calendar: the field is assigned only when the new
                // value differs.
                if ((this._ID != value))
                {
                    this._ID = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_CountryCode", DbType = "NVarChar(50)")]
        public string CountryCode
        {
            get
            {
                return this._CountryCode;
            }
            set
            {
                if ((this._CountryCode != value))
                {
                    this._CountryCode = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_oos_englishname", DbType = "NVarChar(50)")]
        public string oos_englishname
        {
            get
            {
                return this._oos_englishname;
            }
            set
            {
                if ((this._oos_englishname != value))
                {
                    this._oos_englishname = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_oos_countrid", DbType = "NVarChar(50)")]
        public string oos_countrid
        {
            get
            {
                return this._oos_countrid;
            }
            set
            {
                if ((this._oos_countrid != value))
                {
                    this._oos_countrid = value;
                }
            }
        }

        /// <summary>
        /// WeekendDay is NVarChar(100), wider than the other text columns, so it can hold several
        /// day names.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_WeekendDay", DbType = "NVarChar(100)")]
        public string WeekendDay
        {
            get
            {
                return this._WeekendDay;
            }
            set
            {
                if ((this._WeekendDay != value))
                {
                    this._WeekendDay = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_IsEnabled", DbType = "Bit")]
        public System.Nullable<bool> IsEnabled
        {
            get
            {
                return this._IsEnabled;
            }
            set
            {
                if ((this._IsEnabled != value))
                {
                    this._IsEnabled = value;
                }
            }
        }

        /// <summary>
        /// Nullable for the same reason as J_Calendar.ModifiedOn, and with the same lower limit of
        /// the SQL DateTime range.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ModifiedOn", DbType = "DateTime")]
        public System.Nullable<System.DateTime> ModifiedOn
        {
            get
            {
                return this._ModifiedOn;
            }
            set
            {
                if ((this._ModifiedOn != value))
                {
                    this._ModifiedOn = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ModifiedBy", DbType = "NVarChar(50)")]
        public string ModifiedBy
        {
            get
            {
                return this._ModifiedBy;
            }
            set
            {
                if ((this._ModifiedBy != value))
                {
                    this._ModifiedBy = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Notes", DbType = "NVarChar(50)")]
        public string Notes
        {
            get
            {
                return this._Notes;
            }
            set
            {
                if ((this._Notes != value))
                {
                    this._Notes = value;
                }
            }
        }
    }
}
