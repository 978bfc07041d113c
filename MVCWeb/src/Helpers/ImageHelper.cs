using System.Drawing;
using System.Drawing.Drawing2D;

namespace MVCWeb.Helpers
{
    public class ImageHelper
    {
        /// <summary>
        /// Returns a new image sized by option: NoResize keeps the size, FixedWidthHeight takes
        /// width x height, MaintainAspectWidth takes width and scales the height to match, and
        /// MaintainAspectHeight takes height and scales the width.
        /// </summary>
        public static Image ResizeImage(Image image, int width, int height, ImageResizeOption option)
        {
            int newWidth = width;
            int newHeight = height;

            switch (option)
            {
                case ImageResizeOption.NoResize:
                    newWidth = image.Width;
                    newHeight = image.Height;
                    break;
                case ImageResizeOption.MaintainAspectWidth:
                    newHeight = (int)(image.Height * (double)width / image.Width + 0.5);
                    break;
                case ImageResizeOption.MaintainAspectHeight:
                    newWidth = (int)(image.Width * (double)height / image.Height + 0.5);
                    break;
            }

            Bitmap result = new Bitmap(newWidth, newHeight);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, newWidth, newHeight);
            }
            return result;
        }
    }
}
