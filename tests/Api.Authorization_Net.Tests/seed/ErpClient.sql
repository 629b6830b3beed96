INSERT INTO Clients VALUES (1, 'Client One', '{enc:true}'), (2, 'Client Two', NULL);
INSERT INTO Branches VALUES
 (1, 1, 'Cairo', 'القاهرة', 'CAI', '0100', 'Branch1', 'Cairo_DC', 'Cairo_Logo.png', 1),
 (2, 1, 'Alexandria', 'الإسكندرية', 'ALX', '0101', 'Branch2', 'Alex_DC', NULL, 1),
 (3, 1, 'Closed', 'مغلق', 'CLS', '0102', 'Branch3', 'Closed_DC', NULL, 0),
 (4, 2, 'Other client', 'عميل آخر', 'OTH', '0103', 'Other', 'Other_DC', NULL, 1);
