CREATE TABLE AppInfo_db (property NVARCHAR(50) NOT NULL PRIMARY KEY, value NVARCHAR(255))
GO
INSERT INTO AppInfo_db (property, value) VALUES ('version', '1.0.0.0')
GO
