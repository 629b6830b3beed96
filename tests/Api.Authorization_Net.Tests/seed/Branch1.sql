INSERT INTO ConfigParameter (ConfigKey, ConfigValue, ConfigCategoryCode) VALUES
 ('IsAzure', 'false', 1), ('ShowEmployeesSubContracts', 'false', 1), ('ForgotPasswordValidMinutes', '30', 1),
 ('WFShowHijriDate', 'true', 2), ('WFMonthOfEndYear', '6', 2), ('HideGeneralInformationData', 'false', 2),
 ('DefualtPassword', '{enc:Welcome#1}', 3), ('ShowTermsAndConditions', 'true', 3), ('WorkedByRandomPassword', 'true', 3),
 ('WorkByOfflineFingerPrint', 'true', 3), ('ACMode', '2', 3);
INSERT INTO SecurityGroup VALUES (1, 'Staff', 'الموظفين', 1, 1, 1, 2), (2, 'Guests', 'الضيوف', 0, 0, 0, 0);
INSERT INTO SecurityUser (SecurityUserCode, UserName, Password, Name, Arabic_Name, Email, EmployeeCode, SecurityGroupCode, SecurityLevel, IsActive, IsFirstLogin, RandomPasswordStatus, MobileLang) VALUES
 (1, 'ahmed', '{enc:Secret#1}', 'Ahmed Ali', 'أحمد علي', 'ahmed@example.com', 100, 1, 2, 1, 0, 0, 'en'),
 (2, 'sara', '{enc:Secret#2}', 'Sara Adel', 'سارة عادل', 'sara@example.com', 101, 2, 1, 1, 0, 0, 'ar'),
 (3, 'first', '{enc:Secret#3}', 'First Login', 'أول دخول', NULL, NULL, 2, 1, 1, 1, 0, 'en'),
 (4, 'random', '{enc:Secret#4}', 'Random Password', 'كلمة عشوائية', NULL, NULL, 2, 1, 1, 0, 2, 'en'),
 (5, 'inactive', '{enc:Secret#5}', 'Inactive', 'غير نشط', 'inactive@example.com', NULL, 2, 1, 0, 0, 0, 'en'),
 (6, 'noemail', '{enc:Secret#6}', 'No Mail', 'بلا بريد', NULL, NULL, 2, 1, 1, 0, 0, 'en'),
 (7, 'mona', '{enc:Old#Pass1}', 'Mona Samy', 'منى سامي', 'mona@example.com', 102, 1, 1, 1, 0, 0, 'en'),
 (8, 'direct', '{enc:Secret#8}', 'Direct Privilege', 'صلاحية مباشرة', 'direct@example.com', NULL, 2, 1, 1, 0, 0, 'en');
INSERT INTO SecurityUserPasswordHistory (SecurityUserCode, Password) VALUES (7, '{enc:Used#Pass1}'), (7, '{enc:Used#Pass2}');
INSERT INTO Location VALUES (1, 'Head office', 'المقر الرئيسي', 1), (2, 'Factory', 'المصنع', 0);
INSERT INTO SecurityUserLocation (SecurityUserCode, LocationCode) VALUES (1, 1), (1, 2), (7, 2);
INSERT INTO Divisions VALUES ('V1', 'Finance', 'المالية'), ('V2', 'Operations', 'العمليات');
INSERT INTO Departments VALUES ('D1', 'Accounts', 'الحسابات', 'V1'), ('D2', 'Production', 'الإنتاج', 'V2');
INSERT INTO Sections VALUES ('S1', 'Payables', 'الدائنون', 'D1'), ('S2', 'Receivables', 'المدينون', 'D1'), ('S3', 'Line A', 'الخط أ', 'D2');
INSERT INTO SecurityUserSection (SecurityUserCode, SectionCode) VALUES (1, 'S1'), (1, 'S2');
INSERT INTO SecurityUserEmployee (SecurityUserCode, EmployeeCode, FullOption) VALUES (1, 101, 1), (1, 102, 0);
INSERT INTO Jobs VALUES (1, 'Accountant', 'محاسب'), (2, 'Senior accountant', 'محاسب أول');
INSERT INTO Employees VALUES
 (100, 'Ahmed Ali', 'أحمد علي', 'Ahmed', 'أحمد', 'M', 'S1', 'D1', 'V1', 1, 2, '2015-03-01', '1990-05-20', '29005201234567', 'A1234567', 'ahmed@example.com', '0111', NULL),
 (101, 'Sara Adel', 'سارة عادل', 'Sara', 'سارة', 'F', 'S1', 'D1', 'V1', 1, 1, '2018-01-01', '1995-01-01', '29501011234567', NULL, NULL, NULL, 'sara-photo.png'),
 (102, 'Mona Samy', 'منى سامي', 'Mona', 'منى', 'F', 'S2', 'D1', 'V1', 1, 1, '2019-07-15', '1992-11-30', '29211301234567', 'B7654321', NULL, NULL, NULL),
 (103, 'Karim Nabil', 'كريم نبيل', 'Karim', 'كريم', 'M', 'S3', 'D2', 'V2', 2, 1, '2020-02-01', '1988-08-08', '28808081234567', NULL, NULL, NULL, NULL);
INSERT INTO LabelsName VALUES (1, 'EmployeeCode', 'Employee code', 'كود الموظف');
INSERT INTO AppModule VALUES (1, 'Self service', 1), (2, 'Admin communication', 1), (3, 'Reports', 0);
INSERT INTO SystemMenu VALUES (10, 0, 'Home', 'الرئيسية', '/home', 1), (11, 10, 'Attendance', 'الحضور', '/attendance', 2),
 (12, 10, 'Vacations', 'الإجازات', '/vacations', 3), (13, 10, 'Correspondence', 'المراسلات', '/ac', 4);
INSERT INTO SystemMenuModule (SystemMenuCode, AppModuleCode) VALUES (10, 3), (11, 1), (12, 1), (13, 2);
INSERT INTO SecurityPrivilege VALUES (1, 'Employee file', 11), (2, 'Vacations', 12), (3, 'Correspondence', 13), (4, 'Reports', 10);
INSERT INTO SecurityGroupDetail (SecurityGroupID, PrivilegeID) VALUES (1, 1), (1, 4);
INSERT INTO SecurityUserDetail (SecurityUserID, PrivilegeID) VALUES (1, 2), (1, 3), (8, 1);
INSERT INTO SecurityPrivilegeEndPoints VALUES
 (1, 'Home', 'GetGeneralInformation', 'GET'), (2, 'Home', 'GetUserImage', 'GET'), (3, 'Home', 'GetContractInformation', 'GET'),
 (4, 'Home', 'GetSocialInsurance', 'GET'), (5, 'Home', 'GetMedicalInsurance', 'GET'), (6, 'Home', 'GetEmployeeSalaryDetails', 'GET'),
 (7, 'Home', 'GetEmployeeAttendance', 'GET'), (8, 'Home', 'GetEmployeeBalanceCheck', 'GET'), (9, 'Home', 'GetEmployeesPromotion', 'GET'),
 (10, 'Home', 'GetEmployeesQualifications', 'GET'), (11, 'Home', 'GetVacationDetails', 'GET'), (12, 'Home', 'GetMovementVacations', 'GET'),
 (13, 'Home', 'GetEmployeesPermissions', 'GET'), (14, 'Home', 'MyAttendance', 'GET'), (15, 'Home', 'GetNotificationServiceLog', 'GET'),
 (16, 'Home', 'GetHealthCard', 'GET'), (17, 'Home', 'GetComprehensiveHealthInsurance', 'GET'), (18, 'Home', 'GetMedicalCare', 'GET');
INSERT INTO SecurityPrivilegeEndPointsDetails (SecurityPrivilegeEndPointId, SecurityPrivilegeID) SELECT ID, 1 FROM SecurityPrivilegeEndPoints;
INSERT INTO AC_Authority VALUES (1, 'General manager office', 'مكتب المدير العام', 1, 1), (2, 'CEO office', 'مكتب الرئيس', 1, 2),
 (3, 'Accounts authority', 'جهة الحسابات', 1, 3), (4, 'Factory authority', 'جهة المصنع', 2, 3);
INSERT INTO AC_AuthorityUsers (AuthorityCode, SecurityUserCode, IsDefault) VALUES (3, 1, 1), (4, 1, 0);
INSERT INTO WF_RequestType VALUES (1, 'طلب إجازة', 'Vacation request', 1, 1), (2, 'مراسلة', 'Correspondence', 6, 1), (3, 'سلفة', 'Loan', 2, 0);
INSERT INTO MobileToken (SecurityUserCode, Token) VALUES (2, 'device-1');
INSERT INTO EmailTemplate VALUES (1, 'Password recovery', 'Dear {UserName}, your verification code is {VercationCode}.');
INSERT INTO EmployeeContracts (EmployeeCode, IsSubContract, ContractType, StartDate, EndDate, Salary) VALUES
 (100, 0, 'Fixed term', '2015-03-01', '2019-12-31', 3000), (100, 0, 'Permanent', '2020-01-01', NULL, 5000),
 (100, 1, 'Project X', '2021-01-01', '2021-06-30', 800), (100, 1, 'Project Y', '2022-01-01', '2022-06-30', 900);
INSERT INTO EmployeeSocialInsurance VALUES (100, 'SI-100', '2015-03-01', 4000, 440, 750);
INSERT INTO EmployeeMedicalInsurance (EmployeeCode, InsuranceCompany, CardNumber, Category, StartDate, EndDate) VALUES (100, 'Health Co', 'MI-100', 'A', '2026-01-01', '2026-12-31');
INSERT INTO SalaryItems VALUES (1, 'Basic salary', 'الراتب الأساسي', 0), (2, 'Income tax', 'ضريبة الدخل', 1);
INSERT INTO EmployeeSalaryItems (EmployeeCode, SalaryItemCode, Value) VALUES (100, 1, 5000), (100, 2, 450.5), (101, 1, 4000);
INSERT INTO EmployeePromotions (EmployeeCode, PromotionDate, FromJobCode, ToJobCode, NewSalary) VALUES (100, '2020-01-01', 1, 2, 5000);
INSERT INTO Qualifications VALUES (1, 'Bachelor of commerce', 'بكالوريوس تجارة');
INSERT INTO EmployeeQualifications (EmployeeCode, QualificationCode, University, GraduationYear, Grade) VALUES (100, 1, 'Cairo University', 2012, 'Very good');
INSERT INTO EmployeeHealthCard (EmployeeCode, CardNumber, IssueDate, ExpiryDate) VALUES (100, 'HC-100', '2025-01-01', '2027-01-01');
INSERT INTO EmployeeComprehensiveHealthInsurance (EmployeeCode, PolicyNumber, StartDate, EndDate, Value) VALUES (100, 'CHI-100', '2026-01-01', '2026-12-31', 1200);
INSERT INTO MedicalTypes VALUES (1, 'Dental', 'أسنان'), (2, 'Eyes', 'عيون');
INSERT INTO EmployeeMedicalCare (EmployeeCode, MedicalTypeCode, CareDate, Description, Amount) VALUES (100, 1, '2026-02-01', 'Filling', 300), (100, 2, '2026-03-01', 'Glasses', 500);
INSERT INTO Shifts VALUES (1, 'Morning', 'صباحي', '09:00', '17:00');
INSERT INTO EmployeeShift (EmployeeCode, ShiftCode, FromDate, ToDate) VALUES (100, 1, '2026-01-01', '2026-01-15');
INSERT INTO Attendance (EmployeeCode, AttendanceDate, TimeIn, TimeOut, LateMinutes, OverTimeMinutes, IsAbsent, Status) VALUES
 (100, '2026-01-05', '09:10', '17:00', 10, 0, 0, 'Late'), (100, '2026-01-06', NULL, NULL, 0, 0, 1, 'Absent'),
 (100, '2026-02-02', '09:00', '18:00', 0, 60, 0, 'Present'), (101, '2026-01-05', '08:55', '17:00', 0, 0, 0, 'Present'),
 (102, '2026-01-05', '09:00', '17:00', 0, 0, 0, 'Present'), (103, '2026-01-05', '09:00', '17:00', 0, 0, 0, 'Present'),
 (100, date('now', 'start of month'), '09:00', '19:00', 0, 120, 0, 'Present'),
 (100, date('now', 'start of month', '+1 day'), '09:00', '17:30', 0, 30, 0, 'Present'),
 (100, date('now', 'start of month', '+2 days'), NULL, NULL, 0, 0, 1, 'Absent');
INSERT INTO AttendancePureData (EmployeeCode, PunchTime, MachineName) VALUES
 (100, '2026-01-05 09:10:00', 'Gate'), (100, '2026-01-05 17:00:00', 'Gate'), (100, '2026-01-07 09:00:00', 'Gate'), (101, '2026-01-05 08:55:00', 'Gate');
INSERT INTO VacationTypes VALUES (1, 'Annual', 'اعتيادية', 1), (2, 'Sick', 'مرضية', 0), (3, 'Unpaid', 'بدون أجر', 0);
INSERT INTO EmployeeVacationBalance (EmployeeCode, VacationCode, Year, Balance) VALUES
 (100, 1, CAST(strftime('%Y', 'now') AS INT), 21), (100, 2, CAST(strftime('%Y', 'now') AS INT), 10);
INSERT INTO EmployeeVacations (EmployeeCode, VacationCode, FromDate, ToDate, DaysCount, Notes) VALUES
 (100, 1, date('now', 'start of year', '+10 days'), date('now', 'start of year', '+12 days'), 3, 'Family'),
 (100, 2, date('now', 'start of year', '+40 days'), date('now', 'start of year', '+41 days'), 2, 'Flu'),
 (100, 1, date('now', 'start of year', '-20 days'), date('now', 'start of year', '-16 days'), 5, 'Last year'),
 (102, 3, '2026-03-01', '2026-03-05', 5, 'Travel');
INSERT INTO TimePermissionTypes VALUES (1, 'Personal', 'شخصي'), (2, 'Official', 'مأمورية');
INSERT INTO EmployeeTimePermissions (EmployeeCode, TimePermissionTypeCode, PermissionDate, FromTime, ToTime, Minutes) VALUES
 (100, 1, '2026-01-10', '10:00', '11:00', 60), (100, 2, '2026-02-10', '12:00', '14:00', 120), (100, 1, '2025-05-05', '09:00', '10:00', 60);
INSERT INTO NotificationServiceLog (EmployeeId, SendByCode, NotificationTemplateTypeCode, Title, CreationDate) VALUES
 (100, 1, 5, 'Payslip ready', '2026-01-10 10:00:00'), (100, 2, 6, 'Vacation approved', '2026-02-10 10:00:00'), (101, 1, 5, 'Payslip ready', '2026-01-10 10:00:00');
INSERT INTO GeneralNotification (SecurityUserCode, Title, FromDate, ToDate) VALUES
 (NULL, 'Office closed on Friday', date('now', '-1 day'), date('now', '+1 day')), (1, 'Your badge is ready', date('now'), date('now')),
 (2, 'For Sara only', date('now'), date('now')), (NULL, 'Old notice', '2025-01-01', '2025-01-02');
INSERT INTO Notifications (SecurityUserCode, NotificationTypeCode, Title, CreationDate, ReadingStatus) VALUES
 (1, 1, 'Request approved', '2026-01-10 10:00:00', 0), (1, 2, 'New task', '2026-02-10 10:00:00', 1), (2, 1, 'Request approved', '2026-01-10 10:00:00', 0);
INSERT INTO News (Title, NewsDate, IsActive) VALUES ('New canteen', '2026-01-01', 1), ('Annual party', '2026-02-01', 1), ('Withdrawn', '2026-03-01', 0);
