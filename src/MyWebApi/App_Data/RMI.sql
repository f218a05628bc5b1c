CREATE TABLE Supers (
    SID int PRIMARY KEY,
    Suser nvarchar(4000),
    Password nvarchar(4000),
    Description nvarchar(4000),
    OpeningBonus int,
    NickName nvarchar(4000),
    Phone1 nvarchar(4000),
    Phone2 nvarchar(4000)
);

CREATE TABLE SuIncomes (
    SIID int PRIMARY KEY,
    SID int,
    Date nvarchar(4000),
    VID int,
    Income int
);

CREATE TABLE SuOutcomes (
    SOID int PRIMARY KEY,
    SID int,
    Date nvarchar(4000),
    Outcome int,
    Description nvarchar(4000)
);

CREATE TABLE CustomerInfoes (
    VID int PRIMARY KEY,
    SID int,
    StartDate nvarchar(4000),
    Vname nvarchar(4000),
    Mname nvarchar(4000),
    Amount int,
    TotalMonth int,
    PayPrMonth int,
    RemainMonth int,
    TotAlreadyMonth int,
    TotAlreadyPayAmt int,
    Description nvarchar(4000)
);

CREATE TABLE PayHistories (
    SVID int PRIMARY KEY,
    VID int,
    Vname nvarchar(4000),
    PayDate nvarchar(4000),
    PayAmount int,
    Description nvarchar(4000)
);

CREATE TABLE Brands (
    BID int PRIMARY KEY,
    BName nvarchar(4000),
    Descriptions nvarchar(4000)
);

CREATE TABLE Categories (
    CID int PRIMARY KEY,
    CName nvarchar(4000),
    Descriptions nvarchar(4000)
);

CREATE TABLE Suppliers (
    SupplierID int PRIMARY KEY,
    PhList nvarchar(4000)
);

CREATE TABLE SuIncomeHistories (
    VID int PRIMARY KEY,
    SID int,
    StartDate nvarchar(4000),
    Mname nvarchar(4000),
    Income int
);

CREATE TABLE Phones (
    PID int PRIMARY KEY,
    BID int,
    MID int,
    Ram int,
    Storage int,
    PrePrices int,
    CurrPrices int,
    Photo nvarchar(4000),
    Descriptions nvarchar(4000)
);

CREATE TABLE PModels (
    MID int PRIMARY KEY,
    Mname nvarchar(4000),
    Descriptions nvarchar(4000)
);

CREATE VIEW PhoneLists AS
SELECT Phones.PID, Phones.BID, Brands.BName, Phones.MID, PModels.Mname, Phones.Ram, Phones.Storage,
       Phones.PrePrices, Phones.CurrPrices, Phones.Photo, Phones.Descriptions
FROM Phones
JOIN Brands ON Brands.BID = Phones.BID
JOIN PModels ON PModels.MID = Phones.MID;
