-- Schema of the report database OOSDB_Report; the demo database has the same tables.
CREATE TABLE dbo.Tbl_PrintShop (
    PrintShopId NVARCHAR(50) NOT NULL,
    PrintShop NVARCHAR(100) NULL,
    oos_country NVARCHAR(50) NULL
);

CREATE TABLE dbo.J_Country (
    ID BIGINT NOT NULL,
    CountryCode NVARCHAR(50) NULL,
    oos_englishname NVARCHAR(50) NULL,
    oos_countrid NVARCHAR(50) NULL,
    WeekendDay NVARCHAR(100) NULL,
    IsEnabled BIT NULL,
    ModifiedOn DATETIME NULL,
    ModifiedBy NVARCHAR(50) NULL,
    Notes NVARCHAR(50) NULL
);

CREATE TABLE dbo.J_Calendar (
    ID BIGINT NOT NULL,
    CountryCode NVARCHAR(50) NULL,
    oos_countryid NVARCHAR(50) NULL,
    oos_englishname NVARCHAR(50) NULL,
    Year INT NULL,
    Month INT NULL,
    DayOFMonth INT NULL,
    Holiday NVARCHAR(50) NULL,
    ModifiedOn DATETIME NULL,
    ModifiedBy NVARCHAR(50) NULL
);
