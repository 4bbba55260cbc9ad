using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Scales the editors' forms, controls and images to the display resolution; 96 DPI is scale 1.
    /// </summary>
    internal static class HighDpiHelper
    {
        const float BaseDpi = 96F;

        /// <summary>The control's display scale: its DPI over 96.</summary>
        public static float GetDpiScale(Control control)
        {
            using (Graphics g = control.CreateGraphics())
                return g.DpiX / BaseDpi;
        }

        public static bool CloseToOne(float factor) => Math.Abs(factor - 1F) < 0.01F;

        /// <summary>Scales the form and its controls by the display scale, unless it is 1.</summary>
        public static void ScaleByDpi(Control control)
        {
            float scale = GetDpiScale(control);
            if (!CloseToOne(scale))
                control.Scale(new SizeF(scale, scale));
        }

        /// <summary>Undoes on a page the scaling its form applied, for pages the form adds after it scaled.</summary>
        public static void ReverseScale(Form form, Control page)
        {
            float scale = GetDpiScale(form);
            if (!CloseToOne(scale))
                page.Scale(new SizeF(1F / scale, 1F / scale));
        }

        /// <summary>Scales the images of the control's buttons, and of its children's, to the display scale.</summary>
        public static void AdjustControlImagesDpiScale(Control control)
        {
            foreach (Control child in control.Controls)
            {
                if (child is ButtonBase button)
                    AdjustButtonImageDpiScale(button);
                AdjustControlImagesDpiScale(child);
            }
        }

        public static void AdjustButtonImageDpiScale(ButtonBase button)
        {
            float scale = GetDpiScale(button);
            if (button.Image == null || CloseToOne(scale))
                return;
            Image image = button.Image;
            button.Image = CenterScaleImage(image, (int)Math.Round(image.Width * scale), (int)Math.Round(image.Height * scale), scale);
        }

        /// <summary>The image scaled by the factor and centred on a canvas of the given size.</summary>
        public static Image CenterScaleImage(Image image, int width, int height, float scale)
        {
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                int w = (int)Math.Round(image.Width * scale);
                int h = (int)Math.Round(image.Height * scale);
                g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
            }
            return result;
        }
    }
}
