using System.IO;
using JobseekerApp.ServiceInterfaces;
using Android.Graphics;
using Android.Media;

namespace JobseekerApp.Droid.Service
{
    public class ImageService : IImageService
    {
        #region IImageService implementation

        /// <summary>
        /// Returns JPEG bytes of the file after it is downsampled and rotated upright from its EXIF
        /// tag.
        /// </summary>
        public byte[] LoadAndResize (string fileName, int width, int height)
        {
            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            // With InJustDecodeBounds set, only the size is read into options and no pixels are
            // loaded.
            BitmapFactory.DecodeFile(fileName, options);

            SetSampleSize(options, width, height);
          
            var bitmap = BitmapFactory.DecodeFile(fileName, options);

            var matrix = new Matrix();
            ExifInterface exif = new ExifInterface (fileName);
            var orientation = exif.GetAttributeInt (ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal);

            var rotationAngle = 0;
            switch (orientation) {
            case (int)Android.Media.Orientation.Rotate90:
                rotationAngle = 90;
                break;
            case (int)Android.Media.Orientation.Rotate180:
                rotationAngle = 180;
                break;
            case (int)Android.Media.Orientation.Rotate270:
                rotationAngle = 270;
                break;
            }

            // Orientations other than 90, 180 and 270 (such as mirrored ones) leave the angle at
            // 0.
            matrix.PreRotate (rotationAngle);

            bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
            matrix.Dispose ();
            matrix = null;

            using (MemoryStream stream = new MemoryStream())
            {
                // Quality 100 keeps the full JPEG quality, so the bytes are larger than a lower
                // setting would give.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                return stream.ToArray();
            }

        }

        /// <summary>
        /// Returns JPEG bytes of the image in the stream after it is downsampled, as LoadAndResize does; a stream
        /// has no file for its EXIF tag, so no rotation is applied.
        /// </summary>
        public byte[] ResizeImage (Stream imageStream, int width, int height)
        {
            byte[] imageBytes;
            using (var copy = new MemoryStream())
            {
                // The stream is read twice, once for the bounds and once for the pixels.
                imageStream.CopyTo(copy);
                imageBytes = copy.ToArray();
            }

            var options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            BitmapFactory.DecodeStream(new MemoryStream(imageBytes), null, options);

            SetSampleSize(options, width, height);

            var bitmap = BitmapFactory.DecodeStream(new MemoryStream(imageBytes), null, options);

            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                return stream.ToArray();
            }
        }
        #endregion

        /// <summary>
        /// From the size that a bounds-only decode read into options, sets the sample size of the
        /// full decode that follows.
        /// </summary>
        static void SetSampleSize(BitmapFactory.Options options, int width, int height)
        {
            var outHeight = options.OutHeight;
            var outWidth = options.OutWidth;
            var sampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                // The ratio comes from the shorter side against its matching target, e.g. a
                // 4000x3000 photo with a 1000x1000 target gives 3000/1000 = 3. Integer division
                // can give 0, which BitmapFactory treats as 1.
                sampleSize = outWidth > outHeight ? outHeight / height : outWidth / width;
            }

            options.InSampleSize = sampleSize;
            options.InJustDecodeBounds = false;
        }
    }
}
