-- The tables and the view that Stone.User reads and writes, for Microsoft SQL Server.
-- A new database gets one enabled operator, admin, whose password is admin, and the menu
-- entries and rights of the library's own dialogs.

CREATE TABLE [t_Sys_User] (
    [ID] int IDENTITY(1,1) PRIMARY KEY,
    [Name] nvarchar(20) NOT NULL UNIQUE,
    [Password] nvarchar(100) NOT NULL,
    [Memo] nvarchar(50) NULL,
    [Enabled] int NOT NULL DEFAULT 1
)
GO

CREATE TABLE [t_Sys_Menu] (
    [Code] nvarchar(20) NOT NULL PRIMARY KEY,
    [Name] nvarchar(50) NOT NULL,
    [Levels] int NOT NULL,
    [Sort] int NOT NULL DEFAULT 0,
    [IsChild] int NOT NULL DEFAULT 0,
    [IsShow] int NOT NULL DEFAULT 1
)
GO

CREATE TABLE [t_Sys_Menu_Authority] (
    [UserID] int NOT NULL,
    [MenuCode] nvarchar(20) NOT NULL
)
GO

CREATE TABLE [t_Sys_Authority] (
    [ID] int IDENTITY(1,1) PRIMARY KEY,
    [Code] nvarchar(50) NOT NULL UNIQUE,
    [Name] nvarchar(50) NOT NULL,
    [Sort] int NOT NULL DEFAULT 0,
    [IsShow] int NOT NULL DEFAULT 1
)
GO

CREATE TABLE [t_Sys_AuthorityList] (
    [UserID] int NOT NULL,
    [AuthorityID] int NOT NULL
)
GO

-- Name is the operator, Code the right's name.
CREATE VIEW [v_Sys_AuthorityList] AS
SELECT u.[Name] AS [Name], a.[Code] AS [Code], l.[UserID] AS [UserID], l.[AuthorityID] AS [AuthorityID]
FROM [t_Sys_AuthorityList] l
    INNER JOIN [t_Sys_User] u ON u.[ID] = l.[UserID]
    INNER JOIN [t_Sys_Authority] a ON a.[ID] = l.[AuthorityID]
GO

-- The password is stored as MyStrings.EncryptStr gives it.
INSERT INTO [t_Sys_User] ([Name], [Password], [Memo], [Enabled]) VALUES (N'admin', N'gWBKMEW7G49zVVYDCcAPgg==', N'系统管理员', 1)
GO

INSERT INTO [t_Sys_Menu] ([Code], [Name], [Levels], [Sort], [IsChild], [IsShow]) VALUES
    (N'01', N'系统管理', 1, 1, 0, 1),
    (N'0101', N'操作员管理', 2, 1, 1, 1),
    (N'0102', N'修改密码', 2, 2, 1, 1),
    (N'0103', N'数据库连接', 2, 3, 1, 1)
GO

INSERT INTO [t_Sys_Authority] ([Code], [Name], [Sort], [IsShow]) VALUES
    (N'UserManager', N'操作员管理', 1, 1),
    (N'AlterPassword', N'修改密码', 2, 1)
GO
