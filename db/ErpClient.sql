-- The ERP client database: the clients and their branches (one branch database each)
CREATE TABLE Clients (
    ClientCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    HasWhatsAppService NVARCHAR(200)
);

CREATE TABLE Branches (
    BranchCode INT PRIMARY KEY,
    ClientCode INT NOT NULL,
    Name NVARCHAR(200),
    NameAr NVARCHAR(200),
    ShortName NVARCHAR(50),
    MobilePhone NVARCHAR(50),
    DatabaseName NVARCHAR(100),
    DCenterFolderName NVARCHAR(100),
    Logo NVARCHAR(200),
    IsVisible BIT NOT NULL DEFAULT 1
);
