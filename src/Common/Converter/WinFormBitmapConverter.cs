/*
 * Turns a System.Drawing Bitmap into a frozen WPF BitmapSource, in one direction only. Convert
 * writes the bitmap as PNG into a memory stream and rewinds it, then CreateBitmapSourceFromBitmap
 * decodes it. A value that is not a Bitmap, or any exception along the way, gives null.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Drawing;
using Shikalog.Common.Model;
using System.Windows.Controls;
using Shikalog.Common;
using Shikalog.Services;

namespace Shikalog.Common.Converter
{
    public class WinFormBitmapConverter : IValueConverter
    {
        /// <summary>
        /// Winのビットマップデータを、WPF用に変換
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Bitmap bitmap = value as Bitmap;

            if (null == bitmap)
            {
                return null;
            }
            try
            {
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    // Save leaves the position at the end of the written PNG, and the decoder has
                    // to start at its first byte.
                    stream.Seek(0, SeekOrigin.Begin);
                    return CreateBitmapSourceFromBitmap(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// ストリームからビットマップを作成する
        /// </summary>
        /// <param name="stream">入力ストリーム</param>
        /// <returns></returns>
        private static BitmapSource CreateBitmapSourceFromBitmap(Stream stream)
        {
            // OnLoad reads every pixel now, so the result stays valid after the using block
            // disposes the stream. Single throws unless there is exactly one frame, and Convert
            // catches that.
            WriteableBitmap writeableBitmap =
                new WriteableBitmap(
                    BitmapDecoder.Create(
                        stream,
                        System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
                        System.Windows.Media.Imaging.BitmapCacheOption.OnLoad)
                        .Frames
                        .Single()
                );
            // A frozen bitmap is read-only and can be used from threads other than the one that
            // created it.
            writeableBitmap.Freeze();
            return writeableBitmap;
        }

    }

}
