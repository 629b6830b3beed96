-- One branch database: security, configuration, employees, attendance, leave and notifications
CREATE TABLE ConfigParameter (
    ConfigParameterCode INTEGER PRIMARY KEY,
    ConfigKey NVARCHAR(100) NOT NULL,
    ConfigValue NVARCHAR(500),
    ConfigCategoryCode INT,
    Description NVARCHAR(500)
);

CREATE TABLE SecurityGroup (
    SecurityGroupCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    PasswordHasNumbers BIT NOT NULL DEFAULT 0,
    PasswordHasCharacters BIT NOT NULL DEFAULT 0,
    PasswordHasSymbols BIT NOT NULL DEFAULT 0,
    PasswordHistoryCount INT NOT NULL DEFAULT 0
);

CREATE TABLE SecurityUser (
    SecurityUserCode INT PRIMARY KEY,
    UserName NVARCHAR(100) NOT NULL,
    Password NVARCHAR(500),
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    Email NVARCHAR(200),
    EmployeeCode INT,
    SecurityGroupCode INT,
    SecurityLevel INT NOT NULL DEFAULT 0,
    IsActive BIT NOT NULL DEFAULT 1,
    IsFirstLogin BIT NOT NULL DEFAULT 0,
    RandomPasswordStatus INT NOT NULL DEFAULT 0,
    MobileLang NVARCHAR(10),
    MobileSkin NVARCHAR(50),
    AttendanceByProject BIT NOT NULL DEFAULT 0
);

CREATE TABLE SecurityPrivilege (
    ID INT PRIMARY KEY,
    Name NVARCHAR(200),
    SystemMenuCode INT
);

CREATE TABLE SecurityGroupDetail (
    ID INTEGER PRIMARY KEY,
    SecurityGroupID INT NOT NULL,
    PrivilegeID INT NOT NULL
);

CREATE TABLE SecurityUserDetail (
    ID INTEGER PRIMARY KEY,
    SecurityUserID INT NOT NULL,
    PrivilegeID INT NOT NULL
);

CREATE TABLE SecurityPrivilegeEndPoints (
    ID INT PRIMARY KEY,
    ControllerName NVARCHAR(100),
    ActionName NVARCHAR(100),
    HTTPMethod NVARCHAR(10)
);

CREATE TABLE SecurityPrivilegeEndPointsDetails (
    ID INTEGER PRIMARY KEY,
    SecurityPrivilegeEndPointId INT NOT NULL,
    SecurityPrivilegeID INT NOT NULL
);

CREATE TABLE SecurityUserEmployee (
    ID INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    EmployeeCode INT NOT NULL,
    FullOption BIT NOT NULL DEFAULT 0
);

CREATE TABLE SecurityUserSection (
    ID INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    SectionCode NVARCHAR(20) NOT NULL
);

CREATE TABLE SecurityUserLocation (
    ID INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    LocationCode INT NOT NULL
);

CREATE TABLE SecurityUserForgotPassword (
    ID INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    UserName NVARCHAR(100),
    VercationCode INT NOT NULL,
    CreationDate DATETIME,
    IsVerified BIT NOT NULL DEFAULT 0,
    ValidUntilDate DATETIME,
    IsClosed BIT NOT NULL DEFAULT 0
);

CREATE TABLE SecurityUserPasswordHistory (
    ID INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    Password NVARCHAR(500),
    CreationDate DATETIME
);

CREATE TABLE SecurityUserFavoriteMenu (
    SecurityUserFavoriteMenuCode INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    SystemMenuCode INT NOT NULL
);

CREATE TABLE MobileToken (
    ID INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    Token NVARCHAR(500),
    CreationDate DATETIME
);

CREATE TABLE MobileDashboardOrder (
    ID INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    DashboardItemCode INT NOT NULL,
    OrderNo INT NOT NULL
);

CREATE TABLE AppModule (
    AppModuleCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    IsLicensed BIT NOT NULL DEFAULT 0
);

CREATE TABLE SystemMenu (
    SystemMenuCode INT PRIMARY KEY,
    ParentId INT,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    Url NVARCHAR(500),
    OrderNo INT
);

CREATE TABLE SystemMenuModule (
    ID INTEGER PRIMARY KEY,
    SystemMenuCode INT NOT NULL,
    AppModuleCode INT NOT NULL
);

CREATE TABLE LabelsName (
    LabelCode INT PRIMARY KEY,
    LabelKey NVARCHAR(100),
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200)
);

CREATE TABLE WF_RequestType (
    RequestTypeId INT PRIMARY KEY,
    RequestTypeName NVARCHAR(200),
    RequestTypeNameEn NVARCHAR(200),
    RequestTypeGroupCode INT,
    IsMobile BIT NOT NULL DEFAULT 0
);

CREATE TABLE Location (
    LocationCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    IsMain BIT NOT NULL DEFAULT 0
);

CREATE TABLE AC_Authority (
    AuthorityCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    LocationCode INT,
    AuthorityKind INT
);

CREATE TABLE AC_AuthorityUsers (
    ID INTEGER PRIMARY KEY,
    AuthorityCode INT NOT NULL,
    SecurityUserCode INT NOT NULL,
    IsDefault BIT NOT NULL DEFAULT 0
);

CREATE TABLE EmailTemplate (
    EmailTemplateCode INT PRIMARY KEY,
    Subject NVARCHAR(500),
    Body NVARCHAR(4000)
);

CREATE TABLE MailLog (
    ID INTEGER PRIMARY KEY,
    ToEmails NVARCHAR(1000),
    Subject NVARCHAR(500),
    SecurityUserCode INT,
    MailSource INT,
    CreationDate DATETIME
);

CREATE TABLE Divisions (
    DivisionCode NVARCHAR(20) PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200)
);

CREATE TABLE Departments (
    DepartmentCode NVARCHAR(20) PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    DivisionCode NVARCHAR(20)
);

CREATE TABLE Sections (
    SectionCode NVARCHAR(20) PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    DepartmentCode NVARCHAR(20)
);

CREATE TABLE Jobs (
    JobCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200)
);

CREATE TABLE Employees (
    EmployeeCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    ShortName NVARCHAR(100),
    ShortNameAr NVARCHAR(100),
    Sex NVARCHAR(10),
    SectionCode NVARCHAR(20),
    DepartmentCode NVARCHAR(20),
    DivisionCode NVARCHAR(20),
    LocationCode INT,
    JobCode INT,
    HiringDate DATE,
    BirthDate DATE,
    IdNumber NVARCHAR(50),
    PassportNumber NVARCHAR(50),
    Email NVARCHAR(200),
    MobilePhone NVARCHAR(50),
    EmployeeGuide NVARCHAR(200)
);

CREATE TABLE EmployeeContracts (
    ContractCode INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    IsSubContract BIT NOT NULL DEFAULT 0,
    ContractType NVARCHAR(100),
    StartDate DATE,
    EndDate DATE,
    Salary DECIMAL(18, 2)
);

CREATE TABLE EmployeeSocialInsurance (
    EmployeeCode INT PRIMARY KEY,
    InsuranceNumber NVARCHAR(50),
    InsuranceDate DATE,
    InsuranceSalary DECIMAL(18, 2),
    EmployeeShare DECIMAL(18, 2),
    CompanyShare DECIMAL(18, 2)
);

CREATE TABLE EmployeeMedicalInsurance (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    InsuranceCompany NVARCHAR(200),
    CardNumber NVARCHAR(50),
    Category NVARCHAR(50),
    StartDate DATE,
    EndDate DATE
);

CREATE TABLE SalaryItems (
    SalaryItemCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    IsDeduction BIT NOT NULL DEFAULT 0
);

CREATE TABLE EmployeeSalaryItems (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    SalaryItemCode INT NOT NULL,
    Value DECIMAL(18, 2)
);

CREATE TABLE EmployeePromotions (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    PromotionDate DATE,
    FromJobCode INT,
    ToJobCode INT,
    NewSalary DECIMAL(18, 2)
);

CREATE TABLE Qualifications (
    QualificationCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200)
);

CREATE TABLE EmployeeQualifications (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    QualificationCode INT NOT NULL,
    University NVARCHAR(200),
    GraduationYear INT,
    Grade NVARCHAR(50)
);

CREATE TABLE EmployeeHealthCard (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    CardNumber NVARCHAR(50),
    IssueDate DATE,
    ExpiryDate DATE
);

CREATE TABLE EmployeeComprehensiveHealthInsurance (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    PolicyNumber NVARCHAR(50),
    StartDate DATE,
    EndDate DATE,
    Value DECIMAL(18, 2)
);

CREATE TABLE MedicalTypes (
    MedicalTypeCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200)
);

CREATE TABLE EmployeeMedicalCare (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    MedicalTypeCode INT NOT NULL,
    CareDate DATE,
    Description NVARCHAR(500),
    Amount DECIMAL(18, 2)
);

CREATE TABLE Shifts (
    ShiftCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    StartTime NVARCHAR(5),
    EndTime NVARCHAR(5)
);

CREATE TABLE EmployeeShift (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    ShiftCode INT NOT NULL,
    FromDate DATE,
    ToDate DATE
);

CREATE TABLE Attendance (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    AttendanceDate DATE NOT NULL,
    TimeIn NVARCHAR(5),
    TimeOut NVARCHAR(5),
    LateMinutes INT NOT NULL DEFAULT 0,
    EarlyLeaveMinutes INT NOT NULL DEFAULT 0,
    OverTimeMinutes INT NOT NULL DEFAULT 0,
    IsAbsent BIT NOT NULL DEFAULT 0,
    Status NVARCHAR(50)
);

CREATE TABLE AttendancePureData (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    PunchTime DATETIME NOT NULL,
    MachineName NVARCHAR(100)
);

CREATE TABLE VacationTypes (
    VacationCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200),
    IsAnnual BIT NOT NULL DEFAULT 0
);

CREATE TABLE EmployeeVacationBalance (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    VacationCode INT NOT NULL,
    Year INT NOT NULL,
    Balance DECIMAL(18, 2)
);

CREATE TABLE EmployeeVacations (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    VacationCode INT NOT NULL,
    FromDate DATE NOT NULL,
    ToDate DATE NOT NULL,
    DaysCount DECIMAL(18, 2),
    Notes NVARCHAR(500)
);

CREATE TABLE TimePermissionTypes (
    TimePermissionTypeCode INT PRIMARY KEY,
    Name NVARCHAR(200),
    Arabic_Name NVARCHAR(200)
);

CREATE TABLE EmployeeTimePermissions (
    ID INTEGER PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    TimePermissionTypeCode INT NOT NULL,
    PermissionDate DATE NOT NULL,
    FromTime NVARCHAR(5),
    ToTime NVARCHAR(5),
    Minutes INT
);

CREATE TABLE NotificationServiceLog (
    ID INTEGER PRIMARY KEY,
    EmployeeId INT NOT NULL,
    SendByCode INT,
    NotificationTemplateTypeCode INT,
    Title NVARCHAR(500),
    Body NVARCHAR(4000),
    CreationDate DATETIME
);

CREATE TABLE GeneralNotification (
    ID INTEGER PRIMARY KEY,
    SecurityUserCode INT,
    Title NVARCHAR(500),
    Body NVARCHAR(4000),
    FromDate DATE,
    ToDate DATE
);

CREATE TABLE Notifications (
    NotificationCode INTEGER PRIMARY KEY,
    SecurityUserCode INT NOT NULL,
    NotificationTypeCode INT,
    Title NVARCHAR(500),
    Body NVARCHAR(4000),
    CreationDate DATETIME,
    ReadingStatus INT NOT NULL DEFAULT 0
);

CREATE TABLE News (
    NewsCode INTEGER PRIMARY KEY,
    Title NVARCHAR(500),
    Body NVARCHAR(4000),
    NewsDate DATE,
    IsActive BIT NOT NULL DEFAULT 1
);
