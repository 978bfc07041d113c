-- Schema of the site's database (SQLite), one table per Table<T> of HOACRMDataContext.
-- The start command and the tests make App_Data/HOACRM.db from this file when it is absent.

CREATE TABLE [Ads] (
    [AdsId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Type] NVARCHAR(4000)
);

CREATE TABLE [Community] (
    [CommunityId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(4000),
    [CompanyId] INT,
    [UserId] INT,
    [ManagerId] INT,
    [Active] BIT NOT NULL DEFAULT 0,
    [ImgUrl] NVARCHAR(4000),
    [VisitorCount] INT
);

CREATE TABLE [Company] (
    [CompanyId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(4000),
    [VisitorCount] INT
);

CREATE TABLE [User] (
    [UserId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [LogInID] NVARCHAR(4000),
    [MembershipId] UNIQUEIDENTIFIER
);

CREATE TABLE [UsersInCommunity] (
    [UserId] INT NOT NULL,
    [CommunityId] INT NOT NULL,
    PRIMARY KEY ([UserId], [CommunityId])
);

CREATE TABLE [DocCategory] (
    [DocCategoryId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Category] NVARCHAR(4000),
    [Desc] NVARCHAR(4000),
    [SortOrder] INT,
    [IsCommunityDoc] BIT,
    [ParentDocCategoryId] INT,
    [Active] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [Doc] (
    [DocId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(4000),
    [Desc] NVARCHAR(4000),
    [Size] FLOAT,
    [FullPath] NVARCHAR(4000),
    [URLLink] NVARCHAR(4000),
    [DocCategoryId] INT,
    [ModifiedDate] DATETIME,
    [Active] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [CommunityDoc] (
    [CommunityId] INT NOT NULL,
    [DocId] INT NOT NULL,
    [MeetingId] INT,
    PRIMARY KEY ([CommunityId], [DocId])
);

CREATE TABLE [VendorCommunityAds] (
    [VendorId] INT NOT NULL,
    [CommunityId] INT NOT NULL,
    [AdsId] INT NOT NULL,
    [Active] BIT NOT NULL DEFAULT 0,
    [Started] DATETIME,
    [Ended] DATETIME,
    PRIMARY KEY ([VendorId], [CommunityId], [AdsId])
);

CREATE TABLE [Vendor] (
    [VendorId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [VendorName] NVARCHAR(4000),
    [LogoUrl] NVARCHAR(4000)
);

CREATE TABLE [News] (
    [NewsId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Title] NVARCHAR(4000),
    [SubTitle] NVARCHAR(4000),
    [Description] NVARCHAR(4000),
    [ImageUrl] NVARCHAR(4000),
    [CommunityId] INT,
    [CompanyId] INT,
    [PublishedDate] DATETIME,
    [Active] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [Content] (
    [ID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Title] NVARCHAR(4000),
    [Body] NVARCHAR(4000),
    [CommunityId] INT,
    [CompanyId] INT,
    [ContentType] NVARCHAR(4000),
    [Active] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [Menu] (
    [MenuId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [MenuName] NVARCHAR(4000),
    [ParentMenuId] INT,
    [Link] NVARCHAR(4000),
    [SortOrder] INT,
    [Type] NVARCHAR(4000),
    [Desc] NVARCHAR(4000),
    [CommunityId] INT,
    [Active] BIT NOT NULL DEFAULT 0
);

CREATE TABLE [HomeOwnerInformation] (
    [Id] INTEGER PRIMARY KEY AUTOINCREMENT,
    [CompanyId] INT,
    [CommunityId] INT,
    [FullName] NVARCHAR(4000),
    [Address] NVARCHAR(4000),
    [LotNumber] NVARCHAR(4000),
    [Phone] NVARCHAR(4000),
    [Email] NVARCHAR(4000),
    [Comment] NVARCHAR(4000)
);

CREATE TABLE [Event] (
    [EventId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(4000),
    [EventDate] DATETIME,
    [EventType] NVARCHAR(4000),
    [Active] BIT NOT NULL DEFAULT 0,
    [MustNotify] BIT NOT NULL DEFAULT 0,
    [CommunityId] INT
);

CREATE TABLE [EventAttendant] (
    [EventId] INT NOT NULL,
    [AttendentUserId] INT NOT NULL,
    PRIMARY KEY ([EventId], [AttendentUserId])
);

CREATE TABLE [EventPictureGallery] (
    [GalleryId] INTEGER PRIMARY KEY AUTOINCREMENT,
    [EventId] INT,
    [ImagePath] NVARCHAR(4000),
    [ThumbnailPath] NVARCHAR(4000),
    [Caption] NVARCHAR(4000)
);

-- The company of appSetting CompanyId, counted on every new session.
INSERT INTO [Company] ([CompanyId], [Name], [VisitorCount]) VALUES (1, 'MelveTor Management', 0);
-- The staff directory that Home/EditStaffs edits.
INSERT INTO [Content] ([Title], [Body], [CommunityId], [CompanyId], [ContentType], [Active]) VALUES ('Our Staffs & Company Directory', '', NULL, 1, 'STAFF', 1);
-- Category 1 holds the legislative documents.
INSERT INTO [DocCategory] ([DocCategoryId], [Category], [Desc], [SortOrder], [IsCommunityDoc], [ParentDocCategoryId], [Active]) VALUES (1, 'Legislative Updates', 'Legislative documents', 0, 0, 0, 1);
