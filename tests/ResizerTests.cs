/*
 * Runs the ThumbnailResizer program under mono on generated images and checks both its output text
 * and the thumbnails it writes. The resize and image-making helpers are shared by the success
 * cases and the error cases.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace Tests
{
    public class ResizerTests
    {
        private static readonly string Exe = Path.Combine(Repo.Root, "ShadowResizer/src/bin/ThumbnailResizer.exe");

        private static string Resize(params string[] arguments)
        {
            // The program path is wrapped in single quotes, as the -saveas argument is below, so a
            // path reaches the program as one argument.
            return Repo.Run("mono", "'" + Exe + "' " + string.Join(" ", arguments));
        }

        private static string Image(int width, int height, string name = "photo.png")
        {
            string path = Path.Combine(Repo.TempDir(), name);
            // The extension picks the format: .jpg writes a JPEG, any other name a PNG.
            File.WriteAllBytes(path, name.EndsWith(".jpg") ? Repo.Jpeg(width, height) : Repo.Png(width, height));
            return path;
        }

        [Fact]
        public void WidthWritesAThumbnailBesideTheImageInProportionAndFormat()
        {
            string image = Image(800, 600, "photo.jpg");
            // Width 200 on an 800 by 600 image keeps the ratio, 600 times 200 divided by 800
            // giving 150; the result is written as photo_thumb.jpg beside the source, in JPEG
            // format.
            Assert.Contains("success", Resize(image, "-width=200"));
            using (var thumb = new Bitmap(Path.Combine(Path.GetDirectoryName(image), "photo_thumb.jpg")))
            {
                Assert.Equal(new Size(200, 150), thumb.Size);
                Assert.Equal(ImageFormat.Jpeg, thumb.RawFormat);
            }
        }

        [Fact]
        public void HeightWithSaveAsKeepsThePathAsGiven()
        {
            string image = Image(800, 600);
            string target = Path.Combine(Path.GetDirectoryName(image), "Out", "My=1.png");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // Height 300 gives width 800 times 300 divided by 600, which is 400, and the file is
            // written exactly at the given path, the = in its name included.
            Assert.Contains("success", Resize(image, "-height=300", "'-saveas=" + target + "'"));
            using (var thumb = new Bitmap(target))
            {
                Assert.Equal(new Size(400, 300), thumb.Size);
            }
        }

        [Fact]
        public void BadCallsAreReported()
        {
            string image = Image(80, 60);
            Assert.Contains("not enough parameters!", Resize());
            Assert.Contains("image file was not found: /nowhere.png", Resize("/nowhere.png", "-width=10"));
            Assert.Contains("invalid width: abc", Resize(image, "-width=abc"));
            Assert.Contains("invalid height: ", Resize(image, "-height="));
            Assert.Contains("no resize given!", Resize(image));
            Assert.Contains("width out of range: 10000", Resize(image, "-width=10000"));
            Assert.Contains("height out of range: -5", Resize(image, "-height=-5"));
            // A width and height equal to the 80 by 60 source are refused, and no photo_thumb.png
            // is left behind.
            Assert.Contains("nothing to resize!", Resize(image, "-width=80", "-height=60"));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(image), "photo_thumb.png")));
        }
    }
}
