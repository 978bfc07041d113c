/*
 * Drives the document pages of the shared site as an administrator: the category tree, file
 * uploads with their stored URLs and sizes, renaming on file-name clashes, moving, deleting and
 * status changes, and the legislative document pages. Helpers post the forms and then read the
 * created rows back by name through the site database, so each test makes its names with Unique
 * before posting.
 */
using System.Linq;
using System.Net;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every class in the site collection receives the same Site instance through its constructor,
    /// and xUnit does not run tests of one collection in parallel.
    /// </summary>
    [Collection("site")]
    public class DocTests
    {
        private readonly Site _site;

        public DocTests(Site site)
        {
            _site = site;
        }

        private int Category(Browser admin, string name, int parent)
        {
            // A parent of 0 means a root: ParentDocCategoryId is sent empty with IsRoot true,
            // otherwise the parent id is sent with IsRoot false. The new id is then read back with
            // Single, which throws unless exactly one category carries the name.
            admin.Post("/DocCategory/Create", "Category", name, "Desc", "", "SortOrder", "1", "IsCommunityDoc", "true", "ParentDocCategoryId", parent == 0 ? "" : parent.ToString(),
                "IsRoot", parent == 0 ? "true" : "false", "IsRedirectToView", "true");
            using (var db = _site.Db()) return db.DocCategories.Single(c => c.Category == name).DocCategoryId;
        }

        private Page Upload(Browser admin, string name, int parent, int category, string content)
        {
            // The file name a&b?.txt contains characters that the stored name replaces with
            // underscores, as the URL asserts below expect; a category of 0 is sent as an empty
            // field.
            return admin.PostFiles("/Doc/Create", new[] { "Name", name, "Desc", "", "DocParentCategoryId", parent.ToString(), "DocCategoryId", category == 0 ? "" : category.ToString(),
                "Active", "true", "IsSaveNew", "false" }, new[] { "File", "a&b?.txt" }, Encoding.UTF8.GetBytes(content));
        }

        private MVCWeb.Models.Doc Doc(string name)
        {
            using (var db = _site.Db()) return db.Docs.Single(d => d.Name == name);
        }

        [Fact]
        public void CategoriesAreListedAsATree()
        {
            var admin = _site.Admin();
            string root = _site.Unique("Finance"), child = _site.Unique("Budgets");
            int rootId = Category(admin, root, 0);
            int childId = Category(admin, child, rootId);
            Assert.Contains("name=\"Category\" type=\"text\" value=\"" + child + "\"", admin.Get("/DocCategory/Edit/" + childId).Body);
            // A non-numeric SortOrder is expected to bring the edit form back, still showing the
            // entered name.
            Assert.Contains("name=\"Category\" type=\"text\" value=\"" + child + "\"", admin.Post("/DocCategory/Edit/" + childId, "Category", child, "Desc", "", "SortOrder", "first",
                "IsCommunityDoc", "true", "ParentDocCategoryId", rootId.ToString(), "IsRoot", "false").Body);
            string index = admin.Get("/DocCategory").Body;
            Assert.Contains("<td><b>" + root + "</b></td>", index);
            // The index shows root categories in bold and indents each child with a leading --.
            Assert.Contains("<td>-- " + child + "</td>", index);
            Assert.DoesNotContain("<b>Legislative Updates</b>", index);

            admin.Post("/DocCategory/ChangeStatus/" + rootId);
            using (var db = _site.Db()) Assert.True(db.DocCategories.Single(c => c.DocCategoryId == rootId).Active);
        }

        [Fact]
        public void UploadedDocumentsAreStoredListedNumberedAndMoved()
        {
            var admin = _site.Admin();
            int community = _site.CreateCommunity(admin, _site.Unique("Docs"), null, null);
            admin.SelectCommunity(community);
            int root = Category(admin, _site.Unique("Minutes"), 0), child = Category(admin, _site.Unique("Board"), root), other = Category(admin, _site.Unique("Other"), 0);
            string first = _site.Unique("First"), second = _site.Unique("Second");

            Assert.EndsWith("/Doc", Upload(admin, first, root, child, "first file").Location);
            var doc = Doc(first);
            // The stored URL is built from the community id, the category id, a Doc folder and the
            // cleaned file name, so community 3 with category 12 would end in /3/12/Doc/a_b_.txt.
            Assert.EndsWith("/" + community + "/" + child + "/Doc/a_b_.txt", doc.URLLink);
            Assert.Equal("first file", admin.Get(doc.URLLink).Body);
            // 10 is the UTF-8 byte count of first file.
            Assert.Equal(10, doc.Size);
            Assert.Contains(first, admin.Get("/Doc/IndexCommunityDoc").Body);
            Assert.Contains(first, admin.Get("/Doc/List?categoryId=" + root).Body);

            // The second upload has the same file name in the same category, so it is stored as
            // a_b_1.txt and the first file keeps its contents.
            Upload(admin, second, root, child, "second file");
            Assert.EndsWith("/Doc/a_b_1.txt", Doc(second).URLLink);
            Assert.Equal("first file", admin.Get(doc.URLLink).Body);
            admin.Post("/Doc/Delete/" + Doc(second).DocId);
            Assert.Equal(HttpStatusCode.NotFound, admin.Get(doc.URLLink.Replace("a_b_.txt", "a_b_1.txt")).Status);

            // Editing with a new file and another category moves the document: the old URL answers
            // 404 and the new URL serves the new contents.
            admin.PostFiles("/Doc/Edit/" + doc.DocId, new[] { "CommunityId", community.ToString(), "Name", first, "Desc", "moved", "ParentCategoryId", other.ToString(),
                "DocCategoryId", other.ToString(), "Active", "true", "IsRedirectToView", "true" }, new[] { "File", "new.txt" }, Encoding.UTF8.GetBytes("new file"));
            Assert.Equal(other, Doc(first).DocCategoryId);
            Assert.Equal(HttpStatusCode.NotFound, admin.Get(doc.URLLink).Status);
            Assert.Equal("new file", admin.Get(Doc(first).URLLink).Body);
            Assert.Contains(first, admin.Get("/Doc/List?categoryId=" + other).Body);

            admin.Post("/Doc/ChangeStatus/" + doc.DocId);
            Assert.False(Doc(first).Active);
        }

        [Fact]
        public void LegislativeDocumentsShowOnTheirPages()
        {
            var admin = _site.Admin();
            string name = _site.Unique("Law"), amendment = _site.Unique("Amendment");
            // Both laws upload the same file name, yet each URL must serve its own text, so the
            // second upload must not replace the first file.
            foreach (string law in new[] { name, amendment })
                admin.PostFiles("/Doc/CreateLegislativeDoc", new[] { "Name", law, "Desc", "", "Active", "true", "IsRedirectToView", "true" },
                    new[] { "File", "law&1.txt" }, Encoding.UTF8.GetBytes(law));
            Assert.Contains(name, admin.Get("/Doc/IndexOfLegislative").Body);
            // A new Browser is not logged on, so the public legislative page is checked as a
            // visitor.
            Assert.Contains(name, new Browser(_site).Get("/Home/LegislativeUpdates").Body);
            Assert.Equal(name, admin.Get(Doc(name).URLLink).Body);
            Assert.Equal(amendment, admin.Get(Doc(amendment).URLLink).Body);
        }
    }
}
