-- Schema.sql: the Microsoft SQL Server tables (T-SQL CREATE TABLE, one batch) that the
-- MELDADEX.RMS.DB data-access classes in src/ read and write. Run it once on a new, empty catalog.
-- Nullability: NULL where the code reads with GetNull*, writes with SetParamNullValue, or passes an
-- untyped value that may be DBNull; NOT NULL with a DEFAULT for every other column, so that a row
-- inserted without a column still reads back as a value.

CREATE TABLE AccountReceivable (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    StoreID int NOT NULL DEFAULT (0),
    CustomerID int NOT NULL DEFAULT (0),
    Date datetime NOT NULL DEFAULT (getdate()),
    DueDate datetime NOT NULL DEFAULT (getdate()),
    OriginalAmount money NOT NULL DEFAULT (0),
    TransactionNumber int NOT NULL DEFAULT (0),
    Type int NOT NULL DEFAULT (0),
    Balance money NOT NULL DEFAULT (0),
    DBTimeStamp rowversion
);

CREATE TABLE AccountReceivableHistory (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    StoreID int NOT NULL DEFAULT (0),
    AccountReceivableID int NOT NULL DEFAULT (0),
    BatchNumber int NOT NULL DEFAULT (0),
    Amount money NOT NULL DEFAULT (0),
    PaymentID int NOT NULL DEFAULT (0),
    Comment nvarchar(50) NOT NULL DEFAULT (''),
    CashierID int NOT NULL DEFAULT (0),
    Date datetime NOT NULL DEFAULT (getdate()),
    HistoryType smallint NOT NULL DEFAULT (0),
    TransferArID int NOT NULL DEFAULT (0),
    ReasonCodeID int NOT NULL DEFAULT (0),
    RemoteStoreID int NOT NULL DEFAULT (0),
    RemotePaymentID int NOT NULL DEFAULT (0)
);

CREATE TABLE AccountType (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    Code nvarchar(17) NULL,
    Description nvarchar(50) NULL,
    DateDueType int NOT NULL DEFAULT (0),
    GracePeriod int NOT NULL DEFAULT (0),
    MinimumFinanceCharge money NOT NULL DEFAULT (0),
    AnnualInterestRate float NOT NULL DEFAULT (0),
    ApplyFinanceChargesOnFinanceCharges bit NOT NULL DEFAULT (0),
    MinimumPayment money NOT NULL DEFAULT (0),
    DBTimeStamp rowversion
);

CREATE TABLE Cashier (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    LastUpdated datetime NOT NULL DEFAULT (getdate()),
    Number nvarchar(50) NULL,
    StoreID int NOT NULL DEFAULT (0),
    Name nvarchar(50) NULL,
    Password nvarchar(512) NULL,
    FloorLimit money NOT NULL DEFAULT (0),
    ReturnLimit money NOT NULL DEFAULT (0),
    CashDrawerNumber smallint NOT NULL DEFAULT (0),
    SecurityLevel smallint NOT NULL DEFAULT (0),
    Privileges int NOT NULL DEFAULT (0),
    EmailAddress nvarchar(255) NULL,
    FailedLogonAttempts int NOT NULL DEFAULT (0),
    MaxOverShortAmount money NOT NULL DEFAULT (0),
    MaxOverShortPercent float NOT NULL DEFAULT (0),
    OverShortLimitType int NOT NULL DEFAULT (0),
    Telephone nvarchar(30) NULL,
    PasswordChangedDate datetime NULL,
    PasswordResetFlag bit NOT NULL DEFAULT (0),
    Inactive bit NOT NULL DEFAULT (0),
    POSTaskpad int NOT NULL DEFAULT (0),
    AutoID int NOT NULL DEFAULT (0)
);

CREATE TABLE CashierExt (
    CashierID int NOT NULL PRIMARY KEY
);

CREATE TABLE MELDADEX_LoginRole (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CashierID int NOT NULL DEFAULT (0),
    PosRoleID int NULL,
    ManagerRoleID int NULL,
    Lastupdated datetime NOT NULL DEFAULT (getdate())
);

CREATE TABLE MELDADEX_ApplicationRole (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code nvarchar(50) NOT NULL DEFAULT (''),
    Name nvarchar(50) NOT NULL DEFAULT (''),
    PrivilegesType int NOT NULL DEFAULT (0),
    Privileges nvarchar(max) NOT NULL DEFAULT (''),
    OverShortLimitType int NOT NULL DEFAULT (0),
    MaxOverShortAmount money NOT NULL DEFAULT (0),
    MaxOverShortPercent float NOT NULL DEFAULT (0)
);

CREATE TABLE Taskpad (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TaskpadName nvarchar(50) NULL
);

CREATE TABLE Configuration (
    StoreID int NOT NULL DEFAULT (0),
    StoreName nvarchar(50) NOT NULL DEFAULT (''),
    StoreAddress1 nvarchar(50) NOT NULL DEFAULT (''),
    StoreAddress2 nvarchar(50) NOT NULL DEFAULT (''),
    StoreCity nvarchar(50) NOT NULL DEFAULT (''),
    StoreState nvarchar(20) NOT NULL DEFAULT (''),
    StoreZip nvarchar(15) NOT NULL DEFAULT (''),
    StoreCountry nvarchar(20) NOT NULL DEFAULT (''),
    StorePhone nvarchar(30) NOT NULL DEFAULT (''),
    StoreFax nvarchar(30) NOT NULL DEFAULT (''),
    StoreEmail nvarchar(255) NOT NULL DEFAULT (''),
    TaxSystem int NOT NULL DEFAULT (0),
    VATRegistrationNumber nvarchar(30) NOT NULL DEFAULT (''),
    VATDetailID nvarchar(30) NOT NULL DEFAULT (''),
    CostUpdateMethod int NOT NULL DEFAULT (0),
    Options int NOT NULL DEFAULT (0),
    Options2 int NOT NULL DEFAULT (0),
    Options3 int NOT NULL DEFAULT (0),
    Options4 int NOT NULL DEFAULT (0),
    LockOutPeriod int NOT NULL DEFAULT (0)
);

CREATE TABLE Register (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Number int NOT NULL DEFAULT (0)
);

CREATE TABLE TimeCard (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    StoreID int NOT NULL DEFAULT (0),
    RegisterID int NULL,
    CashierID int NOT NULL DEFAULT (0),
    TimeIn datetime NOT NULL DEFAULT (getdate()),
    CashierProfile nvarchar(255) NULL
);

CREATE TABLE Category (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    DepartmentID int NOT NULL DEFAULT (0),
    Code nvarchar(17) NOT NULL DEFAULT (''),
    Name nvarchar(30) NOT NULL DEFAULT (''),
    DBTimeStamp rowversion
);

CREATE TABLE Department (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    Code nvarchar(17) NOT NULL DEFAULT (''),
    Name nvarchar(30) NOT NULL DEFAULT (''),
    DBTimeStamp rowversion
);

CREATE TABLE ItemTax (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    Code nvarchar(17) NOT NULL DEFAULT (''),
    Description nvarchar(30) NOT NULL DEFAULT (''),
    DBTimeStamp rowversion
);

CREATE TABLE Tax (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    Code nvarchar(17) NOT NULL DEFAULT (''),
    Description nvarchar(30) NOT NULL DEFAULT (''),
    DBTimeStamp rowversion
);

CREATE TABLE Currency (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    ExchangeRate float NOT NULL DEFAULT (1),
    Description nvarchar(50) NULL,
    Code nvarchar(17) NULL,
    LocaleID int NOT NULL DEFAULT (0)
);

CREATE TABLE CustomButtons (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Number int NOT NULL DEFAULT (0),
    Caption nvarchar(50) NOT NULL DEFAULT (''),
    Command nvarchar(255) NOT NULL DEFAULT (''),
    Description nvarchar(50) NOT NULL DEFAULT (''),
    Picture image NULL,
    Style int NOT NULL DEFAULT (0),
    HQID int NOT NULL DEFAULT (0),
    MaskColor int NOT NULL DEFAULT (0),
    UseMask bit NOT NULL DEFAULT (0),
    DBTimeStamp rowversion
);

CREATE TABLE Customer (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AutoID int NOT NULL DEFAULT (0),
    SyncGuid uniqueidentifier NULL,
    HQID int NOT NULL DEFAULT (0),
    LastUpdated datetime NOT NULL DEFAULT (getdate()),
    AccountNumber nvarchar(20) NOT NULL DEFAULT (''),
    Title nvarchar(20) NOT NULL DEFAULT (''),
    FirstName nvarchar(30) NOT NULL DEFAULT (''),
    LastName nvarchar(50) NOT NULL DEFAULT (''),
    Company nvarchar(50) NOT NULL DEFAULT (''),
    AccountTypeID int NOT NULL DEFAULT (0),
    CreditLimit money NOT NULL DEFAULT (0),
    AccountBalance money NOT NULL DEFAULT (0),
    GlobalCustomer bit NOT NULL DEFAULT (0),
    Address nvarchar(50) NOT NULL DEFAULT (''),
    Address2 nvarchar(50) NOT NULL DEFAULT (''),
    City nvarchar(50) NOT NULL DEFAULT (''),
    State nvarchar(20) NOT NULL DEFAULT (''),
    Zip nvarchar(15) NOT NULL DEFAULT (''),
    Country nvarchar(20) NOT NULL DEFAULT (''),
    PhoneNumber nvarchar(30) NOT NULL DEFAULT (''),
    FaxNumber nvarchar(30) NOT NULL DEFAULT (''),
    EmailAddress nvarchar(255) NOT NULL DEFAULT (''),
    StoreID int NOT NULL DEFAULT (0),
    CustomText1 nvarchar(30) NOT NULL DEFAULT (''),
    CustomText2 nvarchar(30) NOT NULL DEFAULT (''),
    CustomText3 nvarchar(30) NOT NULL DEFAULT (''),
    CustomText4 nvarchar(30) NOT NULL DEFAULT (''),
    CustomText5 nvarchar(30) NOT NULL DEFAULT (''),
    CustomNumber1 float NOT NULL DEFAULT (0),
    CustomNumber2 float NOT NULL DEFAULT (0),
    CustomNumber3 float NOT NULL DEFAULT (0),
    CustomNumber4 float NOT NULL DEFAULT (0),
    CustomNumber5 float NOT NULL DEFAULT (0),
    CustomDate1 datetime NULL,
    CustomDate2 datetime NULL,
    CustomDate3 datetime NULL,
    CustomDate4 datetime NULL,
    CustomDate5 datetime NULL,
    PriceLevel tinyint NOT NULL DEFAULT (0),
    CurrentDiscount real NOT NULL DEFAULT (0),
    PrimaryShipToID int NOT NULL DEFAULT (0),
    DefaultShippingServiceID int NOT NULL DEFAULT (0),
    CashierID int NOT NULL DEFAULT (0),
    SalesRepID int NOT NULL DEFAULT (0),
    AssessFinanceCharges bit NOT NULL DEFAULT (0),
    LimitPurchase bit NOT NULL DEFAULT (0),
    LayawayCustomer bit NOT NULL DEFAULT (0),
    Employee bit NOT NULL DEFAULT (0),
    TaxExempt bit NOT NULL DEFAULT (0),
    TaxNumber nvarchar(20) NOT NULL DEFAULT (''),
    Notes nvarchar(max) NULL,
    AccountOpened datetime NOT NULL DEFAULT (getdate()),
    TotalSales money NOT NULL DEFAULT (0),
    TotalSavings money NOT NULL DEFAULT (0),
    TotalVisits int NOT NULL DEFAULT (0),
    LastVisit datetime NULL,
    LastStartingDate datetime NULL,
    LastClosingDate datetime NULL,
    LastClosingBalance money NOT NULL DEFAULT (0)
);

CREATE TABLE Item (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    LastUpdated datetime NOT NULL DEFAULT (getdate()),
    ItemLookupCode nvarchar(25) NOT NULL DEFAULT (''),
    Description nvarchar(30) NOT NULL DEFAULT (''),
    BinLocation nvarchar(20) NOT NULL DEFAULT (''),
    SubDescription1 nvarchar(30) NOT NULL DEFAULT (''),
    SubDescription2 nvarchar(30) NOT NULL DEFAULT (''),
    SubDescription3 nvarchar(30) NOT NULL DEFAULT (''),
    ItemType smallint NOT NULL DEFAULT (0),
    Inactive bit NOT NULL DEFAULT (0),
    Active bit NOT NULL DEFAULT (1),
    Price money NOT NULL DEFAULT (0),
    Cost money NOT NULL DEFAULT (0),
    Quantity float NOT NULL DEFAULT (0),
    QuantityCommitted float NOT NULL DEFAULT (0),
    DepartmentID int NOT NULL DEFAULT (0),
    CategoryID int NOT NULL DEFAULT (0),
    ExtendedDescription nvarchar(max) NOT NULL DEFAULT (''),
    UnitOfMeasure nvarchar(4) NOT NULL DEFAULT (''),
    MessageID int NOT NULL DEFAULT (0),
    SubCategoryID int NOT NULL DEFAULT (0),
    SupplierID int NOT NULL DEFAULT (0),
    TaxID int NOT NULL DEFAULT (0),
    QuantityDiscountID int NOT NULL DEFAULT (0),
    PriceA money NOT NULL DEFAULT (0),
    PriceB money NOT NULL DEFAULT (0),
    PriceC money NOT NULL DEFAULT (0),
    PriceLowerBound money NOT NULL DEFAULT (0),
    PriceUpperBound money NOT NULL DEFAULT (0),
    MSRP money NOT NULL DEFAULT (0),
    BuydownPrice money NOT NULL DEFAULT (0),
    BuydownQuantity float NOT NULL DEFAULT (0),
    LastCost money NOT NULL DEFAULT (0),
    ReplacementCost money NOT NULL DEFAULT (0),
    ReorderPoint float NOT NULL DEFAULT (0),
    RestockLevel float NOT NULL DEFAULT (0),
    Weight float NOT NULL DEFAULT (0),
    TareWeight float NOT NULL DEFAULT (0),
    TareWeightPercent float NOT NULL DEFAULT (0),
    TagAlongItem int NOT NULL DEFAULT (0),
    TagAlongQuantity float NOT NULL DEFAULT (0),
    ParentItem int NOT NULL DEFAULT (0),
    ParentQuantity float NOT NULL DEFAULT (0),
    BarcodeFormat tinyint NOT NULL DEFAULT (0),
    SaleType smallint NOT NULL DEFAULT (0),
    SalePrice money NOT NULL DEFAULT (0),
    SaleStartDate datetime NULL,
    SaleEndDate datetime NULL,
    SaleScheduleID int NOT NULL DEFAULT (0),
    BlockSalesType smallint NOT NULL DEFAULT (0),
    BlockSalesScheduleID int NOT NULL DEFAULT (0),
    BlockSalesReason nvarchar(30) NOT NULL DEFAULT (''),
    BlockSalesAfterDate datetime NULL,
    BlockSalesBeforeDate datetime NULL,
    CommissionMode smallint NOT NULL DEFAULT (0),
    CommissionAmount money NOT NULL DEFAULT (0),
    CommissionMaximum money NOT NULL DEFAULT (0),
    CommissionPercentProfit real NOT NULL DEFAULT (0),
    CommissionPercentSale real NOT NULL DEFAULT (0),
    SerialNumberCount tinyint NOT NULL DEFAULT (0),
    Taxable bit NOT NULL DEFAULT (0),
    PriceMustBeEntered bit NOT NULL DEFAULT (0),
    QuantityEntryNotAllowed bit NOT NULL DEFAULT (0),
    FoodStampable bit NOT NULL DEFAULT (0),
    ItemNotDiscountable bit NOT NULL DEFAULT (0),
    WebItem bit NOT NULL DEFAULT (0),
    DoNotOrder bit NOT NULL DEFAULT (0),
    Consignment bit NOT NULL DEFAULT (0),
    UsuallyShip nvarchar(255) NOT NULL DEFAULT (''),
    Notes nvarchar(max) NULL,
    PictureName nvarchar(50) NOT NULL DEFAULT (''),
    DateCreated datetime NOT NULL DEFAULT (getdate()),
    LastSold datetime NULL,
    LastReceived datetime NULL,
    LastCounted datetime NULL,
    DBTimeStamp rowversion
);

CREATE TABLE Supplier (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    LastUpdated datetime NOT NULL DEFAULT (getdate()),
    Code nvarchar(17) NOT NULL DEFAULT (''),
    SupplierName nvarchar(30) NOT NULL DEFAULT (''),
    ContactName nvarchar(30) NOT NULL DEFAULT (''),
    CurrencyID int NOT NULL DEFAULT (0),
    Address1 nvarchar(50) NOT NULL DEFAULT (''),
    Address2 nvarchar(50) NOT NULL DEFAULT (''),
    City nvarchar(50) NOT NULL DEFAULT (''),
    State nvarchar(20) NOT NULL DEFAULT (''),
    Zip nvarchar(15) NOT NULL DEFAULT (''),
    Country nvarchar(20) NOT NULL DEFAULT (''),
    PhoneNumber nvarchar(30) NOT NULL DEFAULT (''),
    FaxNumber nvarchar(30) NOT NULL DEFAULT (''),
    EmailAddress nvarchar(255) NOT NULL DEFAULT ('')
);

CREATE TABLE ItemMessage (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    Title nvarchar(30) NOT NULL DEFAULT (''),
    Message nvarchar(255) NOT NULL DEFAULT (''),
    AgeLimit smallint NOT NULL DEFAULT (0),
    DBTimeStamp rowversion
);

CREATE TABLE QuantityDiscount (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    Description nvarchar(30) NOT NULL DEFAULT (''),
    Type int NOT NULL DEFAULT (0),
    DBTimeStamp rowversion
);

CREATE TABLE ItemClass (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    ItemLookupCode nvarchar(25) NOT NULL DEFAULT (''),
    Description nvarchar(30) NOT NULL DEFAULT (''),
    ClassType smallint NOT NULL DEFAULT (0),
    Dimensions tinyint NOT NULL DEFAULT (0),
    Title1 nvarchar(20) NOT NULL DEFAULT (''),
    Title2 nvarchar(20) NOT NULL DEFAULT (''),
    Title3 nvarchar(20) NOT NULL DEFAULT (''),
    UseComponentPrice bit NOT NULL DEFAULT (0),
    SubDescription1 nvarchar(30) NOT NULL DEFAULT (''),
    SubDescription2 nvarchar(30) NOT NULL DEFAULT (''),
    SubDescription3 nvarchar(30) NOT NULL DEFAULT (''),
    Price money NOT NULL DEFAULT (0),
    Cost money NOT NULL DEFAULT (0),
    DepartmentID int NOT NULL DEFAULT (0),
    CategoryID int NOT NULL DEFAULT (0),
    SupplierID int NOT NULL DEFAULT (0),
    TaxID int NOT NULL DEFAULT (0),
    BarcodeFormat tinyint NOT NULL DEFAULT (0),
    Notes nvarchar(max) NULL,
    DBTimeStamp rowversion
);

CREATE TABLE ItemClassComponent (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ItemClassID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0),
    Quantity float NOT NULL DEFAULT (0),
    Price money NOT NULL DEFAULT (0),
    Detail1 nvarchar(30) NOT NULL DEFAULT (''),
    Detail2 nvarchar(30) NOT NULL DEFAULT (''),
    Detail3 nvarchar(30) NOT NULL DEFAULT (''),
    LastUpdated datetime NOT NULL DEFAULT (getdate()),
    DBTimeStamp rowversion
);

CREATE TABLE MatrixAttributeDisplayOrder (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    ItemClassID int NOT NULL DEFAULT (0),
    Dimension int NOT NULL DEFAULT (0),
    Attribute nvarchar(30) NOT NULL DEFAULT (''),
    Code nvarchar(5) NOT NULL DEFAULT (''),
    DisplayOrder int NULL,
    Inactive bit NOT NULL DEFAULT (0)
);

CREATE TABLE RRMPS_AccountHistory (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransactionNumber int NOT NULL DEFAULT (0),
    RMSTranType int NOT NULL DEFAULT (0),
    TransactionType smallint NOT NULL DEFAULT (0),
    TranMode smallint NOT NULL DEFAULT (0),
    DeviceType smallint NOT NULL DEFAULT (0),
    Amount money NOT NULL DEFAULT (0),
    TipAmount money NOT NULL DEFAULT (0),
    CashBackAmount money NOT NULL DEFAULT (0),
    TokenID int NOT NULL DEFAULT (0),
    LastUpdated datetime NOT NULL DEFAULT (getdate()),
    ReceiptText nvarchar(max) NOT NULL DEFAULT (''),
    ReceiptCopyType nvarchar(20) NOT NULL DEFAULT (''),
    SignatureData image NULL,
    ReceiptCompressed image NULL,
    Compressed bit NOT NULL DEFAULT (0)
);

CREATE TABLE [Transaction] (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TransactionNumber int NOT NULL DEFAULT (0),
    CustomerID int NOT NULL DEFAULT (0)
);

CREATE TABLE [Order] (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CustomerID int NOT NULL DEFAULT (0)
);

CREATE TABLE Payment (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CustomerID int NOT NULL DEFAULT (0)
);

CREATE TABLE Schedule (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    Description nvarchar(50) NOT NULL DEFAULT (''),
    Increment int NOT NULL DEFAULT (0)
);

CREATE TABLE ScheduleSegment (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    HQID int NOT NULL DEFAULT (0),
    ScheduleID int NOT NULL DEFAULT (0),
    StartDay int NOT NULL DEFAULT (0),
    EndDay int NOT NULL DEFAULT (0),
    StartTime datetime NOT NULL DEFAULT (getdate()),
    EndTime datetime NOT NULL DEFAULT (getdate())
);

CREATE TABLE Store (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    StoreCode nvarchar(20) NOT NULL DEFAULT (''),
    Name nvarchar(50) NOT NULL DEFAULT (''),
    Region nvarchar(20) NOT NULL DEFAULT (''),
    Address1 nvarchar(50) NOT NULL DEFAULT (''),
    Address2 nvarchar(50) NOT NULL DEFAULT (''),
    City nvarchar(50) NOT NULL DEFAULT (''),
    State nvarchar(20) NOT NULL DEFAULT (''),
    Zip nvarchar(15) NOT NULL DEFAULT (''),
    Country nvarchar(20) NOT NULL DEFAULT (''),
    PhoneNumber nvarchar(30) NOT NULL DEFAULT (''),
    FaxNumber nvarchar(30) NOT NULL DEFAULT ('')
);

CREATE TABLE SupplierList (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ItemID int NOT NULL DEFAULT (0),
    SupplierID int NOT NULL DEFAULT (0),
    ReorderNumber nvarchar(25) NOT NULL DEFAULT (''),
    MasterPackQuantity int NOT NULL DEFAULT (0),
    MinimumOrder float NOT NULL DEFAULT (0),
    Cost money NOT NULL DEFAULT (0),
    TaxRate float NOT NULL DEFAULT (0),
    DBTimeStamp rowversion
);

CREATE TABLE Tender (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code nvarchar(17) NOT NULL DEFAULT (''),
    Description nvarchar(25) NOT NULL DEFAULT (''),
    AdditionalDetailType int NOT NULL DEFAULT (0)
);

CREATE TABLE PSAUTHTRANSACTION (
    RECID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AUTHTRANSID int NOT NULL DEFAULT (0),
    AUTHTRANSDATE datetime NOT NULL DEFAULT (getdate()),
    CUSTACCOUNT nvarchar(20) NOT NULL DEFAULT (''),
    CARDREFERENCE nvarchar(50) NOT NULL DEFAULT (''),
    CARDTYPEID nvarchar(20) NOT NULL DEFAULT (''),
    CARDTYPE nvarchar(50) NOT NULL DEFAULT (''),
    SECURECARDDATA nvarchar(255) NOT NULL DEFAULT (''),
    SECURECARDTYPE int NOT NULL DEFAULT (0),
    SECUREDATAEXPIRY datetime NOT NULL DEFAULT (getdate()),
    STORE nvarchar(20) NOT NULL DEFAULT (''),
    TERMINAL nvarchar(20) NOT NULL DEFAULT (''),
    PROCESSORTYPE int NOT NULL DEFAULT (0),
    DELETETOKEN bit NOT NULL DEFAULT (0)
);

CREATE TABLE PSCUSTOMERTOKEN (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CustomerID int NOT NULL DEFAULT (0),
    CardType nvarchar(50) NULL,
    CardNumber nvarchar(50) NULL,
    TokenNumber nvarchar(255) NULL,
    ExpDate datetime NULL,
    TokenType int NOT NULL DEFAULT (0),
    IsDefault bit NOT NULL DEFAULT (0),
    CashierID int NOT NULL DEFAULT (0),
    StoreID int NOT NULL DEFAULT (0),
    LastUpdated datetime NOT NULL DEFAULT (getdate())
);

CREATE TABLE Worksheet (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Style int NOT NULL DEFAULT (0),
    Status int NOT NULL DEFAULT (0),
    EffectiveDate datetime NOT NULL DEFAULT (getdate()),
    Title nvarchar(50) NOT NULL DEFAULT (''),
    Notes nvarchar(255) NULL,
    FromDate datetime NULL,
    DBTimeStamp rowversion
);

CREATE TABLE WorksheetStore (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    StoreID int NOT NULL DEFAULT (0)
);

CREATE TABLE Worksheet_ItemUpdate (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0)
);

CREATE TABLE Worksheet_SalePrices (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0),
    SalePrice money NOT NULL DEFAULT (0),
    SaleStartDate datetime NOT NULL DEFAULT (getdate()),
    SaleEndDate datetime NOT NULL DEFAULT (getdate()),
    DetailID int NOT NULL DEFAULT (0)
);

CREATE TABLE Worksheet_ItemCost (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0),
    Cost money NOT NULL DEFAULT (0)
);

CREATE TABLE Worksheet_ItemPrice (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0),
    Price money NOT NULL DEFAULT (0),
    DetailID int NOT NULL DEFAULT (0)
);

CREATE TABLE Worksheet_ItemPriceLevel (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0),
    PriceA money NOT NULL DEFAULT (0),
    PriceB money NOT NULL DEFAULT (0),
    PriceC money NOT NULL DEFAULT (0)
);

CREATE TABLE Worksheet_ItemPriceLimit (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0),
    PriceUpperBound money NOT NULL DEFAULT (0),
    PriceLowerBound money NOT NULL DEFAULT (0)
);

CREATE TABLE Worksheet_ItemRestock (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0),
    ReorderPoint float NOT NULL DEFAULT (0),
    RestockLevel float NOT NULL DEFAULT (0)
);

CREATE TABLE Worksheet_ItemTax (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorksheetID int NOT NULL DEFAULT (0),
    ItemID int NOT NULL DEFAULT (0),
    TaxID int NOT NULL DEFAULT (0)
);
