CREATE TABLE Homes (
    HomeID int PRIMARY KEY,
    Owner nvarchar(255),
    Address nvarchar(255),
    Description nvarchar(4000),
    Price int,
    SquareFeet int,
    NumBedrooms int,
    NumBathrooms int,
    YearBuilt int,
    Image nvarchar(255),
    Availability nvarchar(255),
    Category nvarchar(255),
    ZipCode int
);

CREATE TABLE Books (
    Id int PRIMARY KEY,
    Title nvarchar(255),
    AuthorFirstName nvarchar(255),
    AuthorLastName nvarchar(255),
    Description nvarchar(4000),
    Genre nvarchar(255),
    Category nvarchar(255),
    PublishDate nvarchar(255),
    Image nvarchar(255)
);

CREATE TABLE Reviews (
    Id int PRIMARY KEY,
    BookTitle nvarchar(255),
    BookID int,
    UserID nvarchar(255),
    Rating int,
    Review nvarchar(4000)
);
