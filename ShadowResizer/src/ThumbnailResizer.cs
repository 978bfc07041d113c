/*
 * Makes a resized copy of an image file from the command line. Main checks that the source exists
 * and builds a default output path. ReadArguments then fills in the width, height and save path
 * from the remaining arguments, and Main checks their ranges and whether anything would change.
 * When only one dimension is given, the other is derived from the source's aspect ratio.
 * GetThumbnailImage produces the scaled image, the source bitmap is disposed, and the result is
 * saved. Each validation failure prints a message and the usage text, then returns without writing
 * a file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;

namespace ShadowResizer {
    class ThumbnailResizer {
        [STAThread]
        static void Main(string[] args) {
            if (args.Length < 1) {
                Console.WriteLine("not enough parameters!");
                ShowHelp();
                return;
            }

            string fullImagePath = args[0];

            if (!File.Exists(fullImagePath)) {
                Console.WriteLine("image file was not found: " + fullImagePath);
                ShowHelp();
                return;
            }

            int width = 0, height = 0;

            // The default output sits beside the source with "_thumb" before the extension, e.g.
            // C:\img\cat.jpg becomes C:\img\cat_thumb.jpg; -saveas replaces it.
            string saveAsPath = Path.Combine(Path.GetDirectoryName(fullImagePath), Path.GetFileNameWithoutExtension(fullImagePath) + "_thumb" + Path.GetExtension(fullImagePath));

            // An empty result means success; any other text is a -width or -height value that
            // failed to parse.
            string readErrorMessage = ReadArguments(args, ref width, ref height, ref saveAsPath);

            if (readErrorMessage.Length > 0) {              // error while reading arguments
                Console.WriteLine(readErrorMessage);
                ShowHelp();
                return;
            }

            // Zero means the dimension was not given, so both zero leaves nothing to do.
            if ((width == 0) && (height == 0)) {            // no resize done
                Console.WriteLine("no resize given!");
                ShowHelp();
                return;
            }
            // Negative values are rejected here; a width of 0 only reaches this check when a
            // nonzero height was given.
            if ((width < 0) || (width > 9999)) {
                Console.WriteLine("width out of range: " + width);
                ShowHelp();
                return;
            }
            if ((height < 0) || (height > 9999)) {
                Console.WriteLine("height out of range: " + height);
                ShowHelp();
                return;
            }


            // everything's ok until now... lets work

            Bitmap myBitmap = new Bitmap(fullImagePath);

            // オリジナルの画像から.NET側でサムネイルを作る処理
            if ((width == 0) || (myBitmap.Width == width))
                if ((height == 0) || (myBitmap.Height == height)) {
                    // Reached when each dimension is unspecified or already equals the source,
                    // e.g. -width=800 on an 800-pixel-wide image with no height.
                    Console.WriteLine("nothing to resize!");
                    ShowHelp();
                    return;
                }


            // we are using constrain proportions, means - aspect ratio
            if (width == 0) {
                // Height-only case: an 800x600 source with height 300 gives proportion 0.5 and
                // width 400; adding 0.5 before the int cast rounds to nearest instead of
                // truncating.
                double proportion = (double)height / myBitmap.Height;
                width = (int)(myBitmap.Width * proportion + 0.5);
            }
            if (height == 0)
            {
                // Width-only case: 800x600 with width 200 gives 0.25 and height 150. When both are
                // given, neither branch runs and the aspect ratio can change.
                double proportion = (double)width / myBitmap.Width;
                height = (int)(myBitmap.Height * proportion + 0.5);
            }


            // GetThumbnailImage requires this abort delegate; IntPtr.Zero is passed as its
            // callback data.
            Image.GetThumbnailImageAbort dummyCallBack = new Image.GetThumbnailImageAbort(ThumbnailCallback);
            Image thumbSrcImg = myBitmap.GetThumbnailImage(width, height, dummyCallBack, IntPtr.Zero);
            // RawFormat is captured before the bitmap is disposed so the save step can still use
            // it.
            ImageFormat sourceFormat = myBitmap.RawFormat;
            // Released first, so the source can also be the file saved to.
            myBitmap.Dispose();

            // A thumbnail keeping the source's extension keeps its format too; any other
            // extension gets the default format (PNG).
            if (Path.GetExtension(saveAsPath).ToLower() == Path.GetExtension(fullImagePath).ToLower())
                thumbSrcImg.Save(saveAsPath, sourceFormat);
            else
                thumbSrcImg.Save(saveAsPath);
            // Printed only after Save returns; an exception from Save ends the program before this
            // line.
            Console.WriteLine("success");
        }

        /// <summary>
        /// Not sure what this is used for, but GetThumbnailImage() requires to pass it.
        /// </summary>
        /// <returns>always false</returns>
        public static bool ThumbnailCallback() {
            // Returning false tells GetThumbnailImage not to abort.
            return false;
        }

        /// <summary>
        /// Scans from index 1 because args[0] is the image path. Options may come in any order,
        /// unrecognised ones are skipped, and a repeated option overwrites the earlier value.
        /// </summary>
        static String ReadArguments(string[] args, ref int width, ref int height, ref string saveAsPath) {
            for (int i = 1; i < args.Length; i++) {
                string[] widthParts;
                string[] heightParts;
                string[] saveAsParts;

                // Lowercasing makes the option names match regardless of case; the width and
                // height values are parsed from this copy, which leaves digits unchanged.
                string lowerCase = args[i].ToLower();
                if (lowerCase.StartsWith("-width=")) {      // width of thumbnail
                    widthParts = lowerCase.Split(new char[] { '=' });
                    try {
                        // "-width=" with nothing after it yields an empty part, so Parse throws
                        // and the error reports an empty value; non-numeric or overflowing text
                        // fails the same way.
                        width = int.Parse(widthParts[1]);
                    } catch {
                        return "invalid width: " + ((widthParts.Length > 1) ? widthParts[1] : "");
                    }
                } else if (lowerCase.StartsWith("-height=")) {      // height of thumbnail
                    heightParts = lowerCase.Split(new char[] { '=' });
                    try {
                        height = int.Parse(heightParts[1]);
                    } catch {
                        return "invalid height: " + ((heightParts.Length > 1) ? heightParts[1] : "");
                    }
                } else if (lowerCase.StartsWith("-saveas=")) {      // path and filename to save new image as
                    // The path is taken from the argument as given, split only at the first
                    // '=', so its case and any later '=' are kept.
                    saveAsParts = args[i].Split(new char[] { '=' }, 2);
                    // The prefix itself contains '=', so this split always gives two parts; an
                    // empty path after '=' is accepted as it stands.
                    if (saveAsParts.Length > 1)
                        saveAsPath = saveAsParts[1];

                }
            }
            // The empty string tells Main that every value parsed.
            return "";
        }

        static void ShowHelp() {
            Console.WriteLine("Usage:");
            // Uses the running process name so the usage line matches whatever the executable is
            // called.
            Console.WriteLine(Process.GetCurrentProcess().ProcessName +  " [full_image_path] [-width=width] [-height=height] [-saveas=path]");
            Console.WriteLine("full_image_path - the full path to the image to be resized.");
            Console.WriteLine("width - desired new width of the image.");
            Console.WriteLine("height - desired new height of the image.");
            Console.WriteLine("NOTE: it's highly recommended to give either width or height. resizing both might cause the image to be distorted!");
            Console.WriteLine("path - path to save the new image as.");
        }
    }
}
