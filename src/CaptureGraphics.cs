/*
 * Copies pixels from a Graphics or from the screen into new bitmaps through GDI BitBlt, and writes
 * bitmaps to image files whose format follows the file extension. Each capture gets device
 * contexts for the source and for a fresh bitmap, copies between them, then releases both contexts
 * and disposes both Graphics objects. The string-returning SaveBitmap overloads ask for a path
 * through GetFileName, capture if needed, and hand off to SaveBitmap(bitmap, fileName); an empty
 * return means nothing was written.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalteVex.Framework
{
    public class CaptureGraphics
    {
        /// <summary>
        /// BitBlt copies a width-by-height block from the source context at (nXSrc, nYSrc) to the
        /// destination at (nXDest, nYDest), combined by dwRop, and returns false on failure.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        static extern bool BitBlt(
            IntPtr hdcDest, //目标DC  
            int nXDest,	// 目标 x 偏移  
            int nYDest,	// 目标 y 偏移  
            int nWidth,	// 目标 宽度  
            int nHeight,	// 目标 高度  				  
            IntPtr hdcSrc,	// 源DC  
            int nXSrc,	// 源x偏移  
            int nYSrc,	// 源y偏移  
            int dwRop	// 光栅的操作值  
        );

        /// <summary>
        /// Copies the top-left width-by-height area of the given Graphics into a new bitmap; that
        /// Graphics is disposed before returning, so callers must not use it afterwards.
        /// </summary>
        public static System.Drawing.Bitmap CaptureBitmap(System.Drawing.Graphics graphics, int width, int height)
        {
            Graphics gSrc = graphics;
            var bmap = new Bitmap(width, height);
            Graphics gDest = Graphics.FromImage(bmap);
            gDest.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            IntPtr hdcSrc = gSrc.GetHdc();
            IntPtr hdcDest = gDest.GetHdc();
            bool retval = BitBlt(hdcDest, 0, 0, bmap.Width, bmap.Height, hdcSrc, 0, 0, 13369376);
            gDest.ReleaseHdc(hdcDest);
            gSrc.ReleaseHdc(hdcSrc);
            gDest.Dispose();
            gSrc.Dispose();
            return bmap;
        }

        /// <summary>
        /// Width and height are edge differences, so left 100, top 50, right 500, bottom 350 gives
        /// a 400 by 300 bitmap copied from screen point (100, 50); equal or reversed edges give
        /// sizes the Bitmap constructor rejects with an exception.
        /// </summary>
        public static System.Drawing.Bitmap CaptureBitmap(int left, int top, int right, int bottom)
        {
            // A zero window handle gives a Graphics over the whole screen, used as the copy
            // source.
            Graphics gSrc = Graphics.FromHwnd(new IntPtr(0));
            int width = (right - left);
            int height = (bottom - top);
            var bmap = new Bitmap(width, height, gSrc);
            Graphics gDest = Graphics.FromImage(bmap);

            IntPtr hdcSrc = gSrc.GetHdc();
            IntPtr hdcDest = gDest.GetHdc();
            bool retval = BitBlt(hdcDest, 0, 0, bmap.Width, bmap.Height, hdcSrc, left, top, 13369376);
            gDest.ReleaseHdc(hdcDest);
            gSrc.ReleaseHdc(hdcSrc);
            gDest.Dispose();
            gSrc.Dispose();
            return bmap;
        }

        /// <summary>
        /// Shows a modal save dialog in the user's Pictures folder and returns the chosen path, or
        /// an empty string unless the dialog closes with OK.
        /// </summary>
        public static string GetFileName()
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            saveFileDialog1.Filter = "JPEG(*.jpg;*.jpeg)|*.jpg;*jpeg|BMP(*.bmp)|*.bmp|PNG(*.png)|*.png|GIF(*.gif)|*.gif";
            // FilterIndex counts from 1, so 3 preselects the PNG entry.
            saveFileDialog1.FilterIndex = 3;
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.CheckFileExists = false;
            saveFileDialog1.DefaultExt = ".png";
            saveFileDialog1.ValidateNames = true;
            saveFileDialog1.FileName = "Untitled";
            string fileName = "";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fileName = saveFileDialog1.FileName;
            }
            return fileName;
        }

        public static string SaveBitmap(System.Drawing.Bitmap bitmap)
        {
            string fileName = GetFileName();
            if (fileName != "")
            {
                if (!SaveBitmap(bitmap, fileName))
                {
                    fileName = "";
                }
            }
            return fileName;
        }

        public static bool SaveBitmap(System.Drawing.Bitmap bitmap, string fileName)
        {
            bool ret = true;
            // The suffix is the lowercased text after the last dot; with no dot LastIndexOf gives
            // -1, so the whole name becomes the suffix: "photo" falls to the default case, while
            // "a.PNG" yields "png".
            string file_suffix = fileName.Substring(fileName.LastIndexOf(".") + 1).ToLower();
            System.Drawing.Imaging.ImageFormat imgformat = null;
            // A name ending in a dot gives an empty suffix, which skips the switch and is saved as
            // JPEG by the fallback below.
            if (file_suffix != "")
            {
                switch (file_suffix)
                {
                    case "jpg":
                    case "jpeg":
                        imgformat = System.Drawing.Imaging.ImageFormat.Jpeg;
                        break;
                    case "bmp":
                        imgformat = System.Drawing.Imaging.ImageFormat.Bmp;
                        break;
                    case "png":
                        imgformat = System.Drawing.Imaging.ImageFormat.Png;
                        break;
                    case "gif":
                        imgformat = System.Drawing.Imaging.ImageFormat.Gif;
                        break;
                    default:
                        MessageBox.Show("只能存取为: jpg,bmp,gif 格式");
                        ret = false;
                        break;
                }
            }
            if (imgformat == null)
            {
                imgformat = System.Drawing.Imaging.ImageFormat.Jpeg;
            }
            if (ret)
            {
                // Any exception from Save is reported in a message box and turned into false.
                try
                {
                    bitmap.Save(fileName, imgformat);
                    string.Format("\"{0}\"{1}", fileName, "保存成功!");
                    return true;
                }
                catch
                {
                    MessageBox.Show(string.Format("\"{0}\"{1}", fileName, "保存失败!"), "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }else
            {
                return false;
            }
        }

        /// <summary>
        /// The path is chosen before the capture, which follows a 500 ms pause; on cancel no
        /// capture happens and the Graphics is left undisposed.
        /// </summary>
        public static string SaveBitmap(System.Drawing.Graphics graphics, int width, int height)
        {
            string fileName = GetFileName();
            if (fileName != "")
            {
                System.Threading.Thread.Sleep(500);
                if (!SaveBitmap(CaptureBitmap(graphics, width, height), fileName))
                {
                    fileName = "";
                }
            }
            return fileName;
        }

        public static string SaveBitmap(int left, int top, int right, int bottom)
        {
            string fileName = GetFileName();
            if (fileName != "")
            {
                System.Threading.Thread.Sleep(500);
                if (!SaveBitmap(CaptureBitmap(left, top, right, bottom), fileName))
                {
                    fileName = "";
                }
            }
            return fileName;
        }

        /// <summary>
        /// Linear search of the installed GDI+ encoders for an exact MimeType match such as
        /// "image/png"; returns null when none matches.
        /// </summary>
        public static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            System.Drawing.Imaging.ImageCodecInfo[] encoders;

            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; j++)
            {
                if (encoders[j].MimeType == mimeType)
                {
                    return encoders[j];
                }
            }
            return null;
        }
    }
}
