/*
 * Tests CaptureGraphics in two ways. It writes an 8×8 bitmap to the temp folder under several file
 * names and reads back the format each file got. It also looks up image encoders by MIME type.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace ZalteVex.Framework.Tests
{
    public class CaptureGraphicsTests
    {
        /// <summary>
        /// The extension picks the format whatever its case (.BMP gives Bmp), and a name ending in
        /// a bare dot falls back to JPEG.
        /// </summary>
        [Theory]
        [InlineData("map.jpg", "Jpeg")]
        [InlineData("map.BMP", "Bmp")]
        [InlineData("map.png", "Png")]
        [InlineData("map.gif", "Gif")]
        [InlineData("map.", "Jpeg")]
        public void SaveBitmapWritesTheFormatThatTheExtensionNames(string name, string format)
        {
            string fileName = Path.Combine(Path.GetTempPath(), name);
            using (var bitmap = new Bitmap(8, 8))
            {
                Assert.True(CaptureGraphics.SaveBitmap(bitmap, fileName));
            }
            using (var image = Image.FromFile(fileName))
            {
                // Reads the static ImageFormat property named by the string, so "Gif" gives
                // ImageFormat.Gif, and compares Guids because the loaded image's RawFormat is a
                // separate object.
                Assert.Equal(((ImageFormat)typeof(ImageFormat).GetProperty(format).GetValue(null)).Guid, image.RawFormat.Guid);
            }
            File.Delete(fileName);
        }

        [Fact]
        public void GetEncoderInfoFindsTheEncoderOfAMimeType()
        {
            Assert.Equal(ImageFormat.Png.Guid, CaptureGraphics.GetEncoderInfo("image/png").FormatID);
            // An unknown MIME type gives null rather than throwing.
            Assert.Null(CaptureGraphics.GetEncoderInfo("image/none"));
        }
    }
}
