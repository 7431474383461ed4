using System;
using System.Drawing;

namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    public static class PhoebeGlobalImage
    {
        /// <summary>
        /// Draws the text near the bottom-right corner, its size following the picture's; with
        /// widthLimit it is made smaller until it fits the picture's width.
        /// </summary>
        public static void AddWaterMarkText(Graphics graphics, string text, int width, int height, bool widthLimit)
        {
            float fontSize = Math.Max(height / 12f, 6f);
            Font font = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Bold, GraphicsUnit.Pixel);
            SizeF textSize = graphics.MeasureString(text, font);
            if (widthLimit && textSize.Width > width)
            {
                font.Dispose();
                font = new Font(FontFamily.GenericSansSerif, fontSize * width / textSize.Width, FontStyle.Bold, GraphicsUnit.Pixel);
                textSize = graphics.MeasureString(text, font);
            }
            float x = width - textSize.Width - fontSize / 4;
            float y = height - textSize.Height - fontSize / 4;
            if (widthLimit && x < 0)
            {
                x = 0;
            }
            using (font)
            using (Brush shadowBrush = new SolidBrush(Color.FromArgb(160, Color.Black)))
            using (Brush textBrush = new SolidBrush(Color.FromArgb(200, Color.White)))
            {
                graphics.DrawString(text, font, shadowBrush, x + 1, y + 1);
                graphics.DrawString(text, font, textBrush, x, y);
            }
        }

        /// <summary>
        /// Draws the picture at imagePath in the bottom-right corner, scaled down to fit where it
        /// is larger than the picture.
        /// </summary>
        public static void AddWatermarkImage(Graphics graphics, string imagePath, int width, int height)
        {
            using (Image markImage = Image.FromFile(imagePath))
            {
                double scale = Math.Min(1.0, Math.Min((double)width / markImage.Width, (double)height / markImage.Height));
                int markWidth = Math.Max(1, (int)(markImage.Width * scale));
                int markHeight = Math.Max(1, (int)(markImage.Height * scale));
                graphics.DrawImage(markImage, new Rectangle(width - markWidth, height - markHeight, markWidth, markHeight));
            }
        }
    }
}
