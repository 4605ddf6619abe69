/*
 * Makes a grayscale copy of a bitmap by drawing the original onto a new bitmap of the same size
 * through a ColorMatrix that sets every colour channel to one weighted sum of red, green and blue,
 * keeping alpha.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace CrossCutting.Extensions
{
    public static class BitmapExtension
    {
        public static Bitmap ToGrayscale(this Bitmap original)
        {
            // Create a blank grayscale image
            Bitmap grayscaleImage = new Bitmap(original.Width, original.Height);

            using (Graphics g = Graphics.FromImage(grayscaleImage))
            {
                // Define grayscale mapping using ColorMatrix
                ColorMatrix grayscaleMatrix = new ColorMatrix(new float[][]
                {
                            new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
                            new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
                            new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
                            new float[] { 0, 0, 0, 1, 0 },
                            new float[] { 0, 0, 0, 0, 1 }
                });

                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetColorMatrix(grayscaleMatrix);
                    // Both source and destination cover the full image in pixels, so nothing is
                    // scaled. For example, a pixel (200,100,50) becomes 0.3·200 + 0.59·100 +
                    // 0.11·50 = 124.5 in each channel.
                    g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
                }
            }

            // The caller owns the returned bitmap and is responsible for disposing it.
            return grayscaleImage;
        }
    }
}
