/*
 * Maps the site's database tables to classes for LINQ to SQL. The context exposes one Table<T> per
 * entity, and each entity's [Table] and [Column] attributes name its table and mapped properties.
 * The connection is built from configuration before the base DataContext receives it, along with
 * one attribute mapping shared by every context instance. Most tables have a database-generated
 * integer key, while the link tables use composite keys made of the ids they join. Only Doc,
 * DocCategory, CommunityDoc and VendorCommunityAds declare associations; every other reference
 * between tables is a plain id column that queries must join on themselves.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace MVCWeb.Models
{
    /// <summary>
    /// LINQ to SQL context of the site's database. The parameterless constructor opens the
    /// connection string HOACRMConnectionString through the ADO.NET provider its providerName
    /// names, so the same mapping runs on SQL Server or on any provider registered for it.
    /// </summary>
    public partial class HOACRMDataContext : DataContext
    {
        /// <summary>
        /// AttributeMappingSource builds the mapping from the [Table], [Column] and [Association]
        /// attributes; keeping one static instance lets every context reuse the model it has built
        /// instead of rebuilding it.
        /// </summary>
        private static readonly MappingSource mappingSource = new AttributeMappingSource();

        /// <summary>
        /// The connection comes from CreateConnection before the base constructor runs and is not
        /// opened here; DataContext opens it when a query or SubmitChanges needs it.
        /// </summary>
        public HOACRMDataContext()
            : base(CreateConnection(), mappingSource)
        {
        }

        private static IDbConnection CreateConnection()
        {
            // If no entry of that name exists, settings is null and the next line throws a
            // NullReferenceException.
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["HOACRMConnectionString"];
            // providerName must be an invariant name registered with DbProviderFactories, such as
            // System.Data.SqlClient; an unregistered name makes GetFactory throw.
            DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            return connection;
        }

        /// <summary>
        /// Each of these properties returns this context's table for the type; a query built on it
        /// runs only when enumerated, and changes to its entities are saved by SubmitChanges.
        /// </summary>
        public Table<Ads> Ads
        {
            get { return GetTable<Ads>(); }
        }
        public Table<Community> Communities
        {
            get { return GetTable<Community>(); }
        }
        public Table<Company> Companies
        {
            get { return GetTable<Company>(); }
        }
        public Table<User> Users
        {
            get { return GetTable<User>(); }
        }
        /// <summary>
        /// These are link rows between users and communities; nothing maps them to User or
        /// Community objects, so queries join on the ids.
        /// </summary>
        public Table<UsersInCommunity> UsersInCommunities
        {
            get { return GetTable<UsersInCommunity>(); }
        }
        public Table<DocCategory> DocCategories
        {
            get { return GetTable<DocCategory>(); }
        }
        public Table<Doc> Docs
        {
            get { return GetTable<Doc>(); }
        }
        public Table<CommunityDoc> CommunityDocs
        {
            get { return GetTable<CommunityDoc>(); }
        }
        public Table<VendorCommunityAds> VendorCommunityAds
        {
            get { return GetTable<VendorCommunityAds>(); }
        }
        public Table<Vendor> Vendors
        {
            get { return GetTable<Vendor>(); }
        }
        public Table<News> News
        {
            get { return GetTable<News>(); }
        }
        public Table<Content> Contents
        {
            get { return GetTable<Content>(); }
        }
        public Table<Menu> Menus
        {
            get { return GetTable<Menu>(); }
        }
        public Table<HomeOwnerInformation> HomeOwnerInformations
        {
            get { return GetTable<HomeOwnerInformation>(); }
        }
        public Table<Event> Events
        {
            get { return GetTable<Event>(); }
        }
        public Table<EventAttendant> EventAttendants
        {
            get { return GetTable<EventAttendant>(); }
        }
        public Table<EventPictureGallery> EventPictureGalleries
        {
            get { return GetTable<EventPictureGallery>(); }
        }
    }

    [Table(Name = "Ads")]
    public partial class Ads
    {
        private EntitySet<VendorCommunityAds> _VendorCommunityAds;

        public Ads()
        {
            // Creating the set here keeps the getter from ever returning null and gives the setter
            // a set to fill.
            _VendorCommunityAds = new EntitySet<VendorCommunityAds>();
        }

        /// <summary>
        /// The database generates the key, and AutoSync.OnInsert reads the new value back after
        /// SubmitChanges inserts the row, so a new Ads has AdsId 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int AdsId { get; set; }
        [Column]
        public string Type { get; set; }
        // Not an association: CommunityController.CommunityVendor fills it with the rows of one
        // community.
        public EntitySet<VendorCommunityAds> VendorCommunityAds
        {
            get { return _VendorCommunityAds; }
            // Assign replaces the contents of the existing set instead of swapping the reference.
            set { _VendorCommunityAds.Assign(value); }
        }
    }

    [Table(Name = "Community")]
    public partial class Community
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int CommunityId { get; set; }
        [Column]
        public string Name { get; set; }
        /// <summary>
        /// CompanyId, UserId and ManagerId are nullable ids with no association, so a community can
        /// exist without a company, owner or manager.
        /// </summary>
        [Column]
        public int? CompanyId { get; set; }
        [Column]
        public int? UserId { get; set; }
        [Column]
        public int? ManagerId { get; set; }
        [Column]
        public bool Active { get; set; }
        [Column]
        public string ImgUrl { get; set; }
        /// <summary>
        /// Nullable, so a community whose count was never set reads null rather than 0.
        /// </summary>
        [Column]
        public int? VisitorCount { get; set; }
    }

    [Table(Name = "Company")]
    public partial class Company
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int CompanyId { get; set; }
        [Column]
        public string Name { get; set; }
        [Column]
        public int? VisitorCount { get; set; }
    }

    [Table(Name = "User")]
    public partial class User
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int UserId { get; set; }
        [Column]
        public string LogInID { get; set; }
        [Column]
        public Guid? MembershipId { get; set; }
    }

    [Table(Name = "UsersInCommunity")]
    public partial class UsersInCommunity
    {
        /// <summary>
        /// The two ids together form the key, so a user can be linked to a given community only
        /// once.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int UserId { get; set; }
        [Column(IsPrimaryKey = true)]
        public int CommunityId { get; set; }
    }

    [Table(Name = "DocCategory")]
    public partial class DocCategory
    {
        private EntitySet<Doc> _Docs;

        public DocCategory()
        {
            _Docs = new EntitySet<Doc>();
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int DocCategoryId { get; set; }
        [Column]
        public string Category { get; set; }
        [Column]
        public string Desc { get; set; }
        [Column]
        public int? SortOrder { get; set; }
        /// <summary>
        /// Unlike Active, this flag is nullable, so it can be unset as well as true or false.
        /// </summary>
        [Column]
        public bool? IsCommunityDoc { get; set; }
        /// <summary>
        /// The parent category is only an id that no association loads, so a category tree must be
        /// built by matching ParentDocCategoryId to DocCategoryId.
        /// </summary>
        [Column]
        public int? ParentDocCategoryId { get; set; }
        [Column]
        public bool Active { get; set; }
        /// <summary>
        /// Storage names the private field so LINQ to SQL fills it directly; the set holds every
        /// Doc whose DocCategoryId equals this category's key and, by default, is loaded when first
        /// read.
        /// </summary>
        [Association(Storage = "_Docs", ThisKey = "DocCategoryId", OtherKey = "DocCategoryId")]
        public EntitySet<Doc> Docs
        {
            get { return _Docs; }
            set { _Docs.Assign(value); }
        }
    }

    [Table(Name = "Doc")]
    public partial class Doc
    {
        /// <summary>
        /// EntityRef is a struct, so the field needs no initialisation; its default value holds no
        /// entity.
        /// </summary>
        private EntityRef<DocCategory> _DocCategory;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int DocId { get; set; }
        [Column]
        public string Name { get; set; }
        [Column]
        public string Desc { get; set; }
        [Column]
        public double? Size { get; set; }
        [Column]
        public string FullPath { get; set; }
        [Column]
        public string URLLink { get; set; }
        [Column]
        public int? DocCategoryId { get; set; }
        [Column]
        public DateTime? ModifiedDate { get; set; }
        [Column]
        public bool Active { get; set; }
        /// <summary>
        /// IsForeignKey marks Doc's DocCategoryId as the side holding the key; a null DocCategoryId
        /// leaves the category null.
        /// </summary>
        [Association(Storage = "_DocCategory", ThisKey = "DocCategoryId", OtherKey = "DocCategoryId", IsForeignKey = true)]
        public DocCategory DocCategory
        {
            get { return _DocCategory.Entity; }
            set { _DocCategory.Entity = value; }
        }
    }

    [Table(Name = "CommunityDoc")]
    public partial class CommunityDoc
    {
        private EntityRef<Doc> _Doc;

        /// <summary>
        /// A document is attached to a community by one row keyed on both ids, so the same pair
        /// cannot appear twice.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int CommunityId { get; set; }
        [Column(IsPrimaryKey = true)]
        public int DocId { get; set; }
        [Column]
        public int? MeetingId { get; set; }
        /// <summary>
        /// Only the document side is mapped; the community is reached through CommunityId alone.
        /// </summary>
        [Association(Storage = "_Doc", ThisKey = "DocId", OtherKey = "DocId", IsForeignKey = true)]
        public Doc Doc
        {
            get { return _Doc.Entity; }
            set { _Doc.Entity = value; }
        }
    }

    [Table(Name = "VendorCommunityAds")]
    public partial class VendorCommunityAds
    {
        private EntityRef<Vendor> _Vendor;

        /// <summary>
        /// The three-part key allows one row per combination of vendor, community and ad, so a
        /// vendor can run several ads in one community.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int VendorId { get; set; }
        [Column(IsPrimaryKey = true)]
        public int CommunityId { get; set; }
        [Column(IsPrimaryKey = true)]
        public int AdsId { get; set; }
        [Column]
        public bool Active { get; set; }
        /// <summary>
        /// Started and Ended are nullable, so a row may have no start or end date.
        /// </summary>
        [Column]
        public DateTime? Started { get; set; }
        [Column]
        public DateTime? Ended { get; set; }
        /// <summary>
        /// Loads the Vendor whose VendorId matches this row's when Vendor is first read.
        /// </summary>
        [Association(Storage = "_Vendor", ThisKey = "VendorId", OtherKey = "VendorId", IsForeignKey = true)]
        public Vendor Vendor
        {
            get { return _Vendor.Entity; }
            set { _Vendor.Entity = value; }
        }
    }

    [Table(Name = "Vendor")]
    public partial class Vendor
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int VendorId { get; set; }
        [Column]
        public string VendorName { get; set; }
        [Column]
        public string LogoUrl { get; set; }
    }

    [Table(Name = "News")]
    public partial class News
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int NewsId { get; set; }
        [Column]
        public string Title { get; set; }
        [Column]
        public string SubTitle { get; set; }
        [Column]
        public string Description { get; set; }
        [Column]
        public string ImageUrl { get; set; }
        /// <summary>
        /// CommunityId and CompanyId are both nullable ids, so a news item may name either, both or
        /// neither.
        /// </summary>
        [Column]
        public int? CommunityId { get; set; }
        [Column]
        public int? CompanyId { get; set; }
        [Column]
        public DateTime? PublishedDate { get; set; }
        [Column]
        public bool Active { get; set; }
    }

    [Table(Name = "Content")]
    public partial class Content
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int ID { get; set; }
        [Column]
        public string Title { get; set; }
        [Column]
        public string Body { get; set; }
        [Column]
        public int? CommunityId { get; set; }
        [Column]
        public int? CompanyId { get; set; }
        [Column]
        public string ContentType { get; set; }
        [Column]
        public bool Active { get; set; }
    }

    [Table(Name = "Menu")]
    public partial class Menu
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int MenuId { get; set; }
        [Column]
        public string MenuName { get; set; }
        /// <summary>
        /// Menus form a tree only through ParentMenuId: a null value means no parent, and no
        /// association loads the parent menu.
        /// </summary>
        [Column]
        public int? ParentMenuId { get; set; }
        [Column]
        public string Link { get; set; }
        [Column]
        public int? SortOrder { get; set; }
        [Column]
        public string Type { get; set; }
        [Column]
        public string Desc { get; set; }
        [Column]
        public int? CommunityId { get; set; }
        [Column]
        public bool Active { get; set; }
    }

    [Table(Name = "HomeOwnerInformation")]
    public partial class HomeOwnerInformation
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int Id { get; set; }
        [Column]
        public int? CompanyId { get; set; }
        [Column]
        public int? CommunityId { get; set; }
        [Column]
        public string FullName { get; set; }
        [Column]
        public string Address { get; set; }
        [Column]
        public string LotNumber { get; set; }
        [Column]
        public string Phone { get; set; }
        [Column]
        public string Email { get; set; }
        [Column]
        public string Comment { get; set; }
    }

    [Table(Name = "Event")]
    public partial class Event
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int EventId { get; set; }
        [Column]
        public string Name { get; set; }
        [Column]
        public DateTime? EventDate { get; set; }
        [Column]
        public string EventType { get; set; }
        [Column]
        public bool Active { get; set; }
        [Column]
        public bool MustNotify { get; set; }
        [Column]
        public int? CommunityId { get; set; }
    }

    [Table(Name = "EventAttendant")]
    public partial class EventAttendant
    {
        /// <summary>
        /// Each attendant appears once per event, since the pair of ids is the key.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int EventId { get; set; }
        [Column(IsPrimaryKey = true)]
        public int AttendentUserId { get; set; }
    }

    [Table(Name = "EventPictureGallery")]
    public partial class EventPictureGallery
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert)]
        public int GalleryId { get; set; }
        /// <summary>
        /// The picture's event is a nullable id with no association to Event.
        /// </summary>
        [Column]
        public int? EventId { get; set; }
        [Column]
        public string ImagePath { get; set; }
        [Column]
        public string ThumbnailPath { get; set; }
        [Column]
        public string Caption { get; set; }
    }
}
