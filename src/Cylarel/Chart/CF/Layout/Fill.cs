/*
 * Holds the fill and border settings of a chart element as registered properties and turns them
 * into a brush for a given rectangle. With no gradient, GetBrush returns a solid brush of Color,
 * or a texture built from ImageFile when a file is named. Otherwise it paints a gradient from
 * Color toward GradientColor, pixel by pixel, into a bitmap and wraps that bitmap in a texture
 * brush. Each bitmap spans from the origin to the rectangle's far edge in every dimension it
 * covers, so pixel coordinates inside it match the rectangle's own coordinates. Subclasses reuse
 * these properties under their own XML element names through the second constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cylarel.Chart.CF.Layout
{
    public class Fill : BaseLayoutComponent
    {
        /// <summary>
        /// The two-argument constructor replaces this default after the chained constructor has
        /// registered all properties.
        /// </summary>
        protected string m_sXmlElementName = "fill";

        public Fill(BaseLayoutComponent oParent)
            : base(oParent)
        {
            // With these defaults, a fresh Fill yields a transparent solid brush: no gradient, no
            // image and a zero border width.
            this.RegisterProperty("Color", typeof(System.Drawing.Color), System.Drawing.Color.Transparent);
            this.RegisterProperty("BorderColor", typeof(System.Drawing.Color), System.Drawing.Color.Transparent);
            this.RegisterProperty("BorderWidth", typeof(int), 0);
            this.RegisterProperty("GradientType", typeof(GradientType), GradientType.None);
            this.RegisterProperty("GradientColor", typeof(System.Drawing.Color), System.Drawing.Color.White);
            this.RegisterProperty("ImageFile", typeof(string), string.Empty);
        }

        public Fill(BaseLayoutComponent oParent, string sXmlElementName)
            : this(oParent)
        {
            this.m_sXmlElementName = sXmlElementName;
        }

        internal override string XmlElementName
        {
            get { return m_sXmlElementName; }
        }

        public Color Color
        {
            get { return (Color)this.GetValue("Color"); }
            set { this.SetValue("Color", value); }
        }

        public Color BorderColor
        {
            get { return (Color)this.GetValue("BorderColor"); }
            set { this.SetValue("BorderColor", value); }
        }

        public int BorderWidth
        {
            get { return (int)this.GetValue("BorderWidth"); }
            set { this.SetValue("BorderWidth", value); }
        }

        public GradientType GradientType
        {
            get { return (GradientType)this.GetValue("GradientType"); }
            set { this.SetValue("GradientType", value); }
        }

        public Color GradientColor
        {
            get { return (Color)this.GetValue("GradientColor"); }
            set { this.SetValue("GradientColor", value); }
        }

        public string ImageFile
        {
            get { return (string)this.GetValue("ImageFile"); }
            set { this.SetValue("ImageFile", value); }
        }

        /// <summary>
        /// A new brush is created on every call and is not kept here, so disposing it is up to the
        /// caller. A gradient type the switch does not list leaves the bitmap null, and the method
        /// then returns null.
        /// </summary>
        public Brush GetBrush(Rectangle rc)
        {
            Brush brush = null;
            if (GradientType == GradientType.None)
            {
                if (string.IsNullOrEmpty(this.ImageFile))
                    brush = new SolidBrush(this.Color);
                else
                {
                    // The image is loaded from the file on every call, and any exception from
                    // loading it propagates to the caller.
                    Bitmap bmpBackground = new Bitmap(this.ImageFile);

                    // The image's top-left corner is drawn at rc.X, rc.Y in a bitmap that ends at
                    // the rectangle's far corner. The image is therefore cut off at the
                    // rectangle's right and bottom edges, and the strip left of and above the
                    // rectangle stays empty.
                    Bitmap bmpBrush = new Bitmap(rc.X + rc.Width, rc.Y + rc.Height);
                    Graphics graphics = Graphics.FromImage(bmpBrush);
                    graphics.DrawImage(bmpBackground, rc.X, rc.Y);
                    graphics.Dispose();
                    bmpBackground.Dispose();
                    brush = new TextureBrush(bmpBrush);
                    bmpBrush.Dispose();
                }
            }
            else
            {
                // Draw the gradient into a Bitmap
                Bitmap bmp = null;

                switch (GradientType)
                {
                    case GradientType.BackwardDiagonal:
                        // Horizontal and vertical variation
                        double dBD = ((double)rc.Width + (double)rc.Height);
                        // The step is the number of pixels per unit of channel change. When a
                        // channel is equal in both colors the divisor is zero, the step becomes
                        // infinity, dPosition/step is 0, and that channel stays constant.
                        double dstepBDr = dBD / (GradientColor.R - Color.R);
                        double dstepBDg = dBD / (GradientColor.G - Color.G);
                        double dstepBDb = dBD / (GradientColor.B - Color.B);

                        bmp = new Bitmap(rc.X + rc.Width, rc.Y + rc.Height);

                        // Example: width 100, height 100, red channel running from 0 to 200 gives
                        // a step of 200/200 = 1, so at dPosition=150 red is 150. Each result is clamped to
                        // the range 0..255.
                        for (int x = 0; x < rc.Width; x++)
                        {
                            for (int y = 0; y < rc.Height; y++)
                            {
                                // dPosition is 1 at the top-right pixel and Width + Height - 1 at
                                // the bottom-left one, so colors start near Color at the top-right
                                // and approach GradientColor toward the bottom-left. With a width
                                // of 100, the top-left pixel is already at position 100.
                                double dPosition = (double)rc.Width - (double)x + (double)y;
                                // When the end channel is lower than the start channel, the step
                                // is negative, so the channel falls as dPosition grows.
                                int nRed = Math.Max(Math.Min(Color.R + (int)(dPosition / dstepBDr), 255), 0);
                                int nGreen = Math.Max(Math.Min(Color.G + (int)(dPosition / dstepBDg), 255), 0);
                                int nBlue = Math.Max(Math.Min(Color.B + (int)(dPosition / dstepBDb), 255), 0);
                                Color pixelColor = Color.FromArgb(nRed, nGreen, nBlue);
                                bmp.SetPixel(rc.X + x, rc.Y + y, pixelColor);
                            }
                        }
                        break;
                    case GradientType.ForwardDiagonal:
                        // Horizontal and vertical variation
                        double dFD = ((double)rc.Width + (double)rc.Height);
                        double dstepFDr = dFD / (GradientColor.R - Color.R);
                        double dstepFDg = dFD / (GradientColor.G - Color.G);
                        double dstepFDb = dFD / (GradientColor.B - Color.B);

                        bmp = new Bitmap(rc.X + rc.Width, rc.Y + rc.Height);

                        for (int x = 0; x < rc.Width; x++)
                        {
                            for (int y = 0; y < rc.Height; y++)
                            {
                                // dPosition runs from 0 at the top-left pixel to Width + Height -
                                // 2 at the bottom-right one. Example: for a 100x100 rectangle with
                                // red going from 0 to 200, the step is 1, so pixel (50, 30) gets
                                // red 80.
                                double dPosition = (double)x + (double)y;
                                int nRed = Math.Max(Math.Min(Color.R + (int)(dPosition / dstepFDr), 255), 0);
                                int nGreen = Math.Max(Math.Min(Color.G + (int)(dPosition / dstepFDg), 255), 0);
                                int nBlue = Math.Max(Math.Min(Color.B + (int)(dPosition / dstepFDb), 255), 0);
                                Color pixelColor = Color.FromArgb(nRed, nGreen, nBlue);
                                bmp.SetPixel(rc.X + x, rc.Y + y, pixelColor);
                            }
                        }
                        break;
                    case GradientType.Horizontal:
                        // Example: a width of 200 with blue going from 255 to 55 gives a step of
                        // 200 / -200 = -1, so at x = 50 blue is 255 - 50 = 205.
                        double dstepR = (double)rc.Width / (GradientColor.R - Color.R);
                        double dstepG = (double)rc.Width / (GradientColor.G - Color.G);
                        double dstepB = (double)rc.Width / (GradientColor.B - Color.B);

                        // Only a single row is painted. A texture brush tiles its image by
                        // default, so every row of the rectangle repeats it.
                        bmp = new Bitmap(rc.X + rc.Width, 1);

                        for (int x = 0; x < rc.Width; x++)
                        {
                            int nRed = Math.Max(Math.Min(Color.R + (int)(x / dstepR), 255), 0);
                            int nGreen = Math.Max(Math.Min(Color.G + (int)(x / dstepG), 255), 0);
                            int nBlue = Math.Max(Math.Min(Color.B + (int)(x / dstepB), 255), 0);
                            Color pixelColor = Color.FromArgb(nRed, nGreen, nBlue);
                            bmp.SetPixel(rc.X + x, 0, pixelColor);
                        }
                        break;
                    case GradientType.Vertical:
                        double dstepVR = (double)rc.Height / (GradientColor.R - Color.R);
                        double dstepVG = (double)rc.Height / (GradientColor.G - Color.G);
                        double dstepVB = (double)rc.Height / (GradientColor.B - Color.B);

                        // Only a single column is painted, at x = 0, and the tiling of the texture
                        // brush repeats it across the width.
                        bmp = new Bitmap(1, rc.Y + rc.Height);

                        for (int y = 0; y < rc.Height; y++)
                        {
                            int nRed = Math.Max(Math.Min(Color.R + (int)(y / dstepVR), 255), 0);
                            int nGreen = Math.Max(Math.Min(Color.G + (int)(y / dstepVG), 255), 0);
                            int nBlue = Math.Max(Math.Min(Color.B + (int)(y / dstepVB), 255), 0);
                            Color pixelColor = Color.FromArgb(nRed, nGreen, nBlue);
                            bmp.SetPixel(0, rc.Y + y, pixelColor);
                        }
                        break;
                    case GradientType.CylinderHorizontal:
                        // The step is halved so the channel reaches GradientColor at the middle.
                        // Example: a width of 100 with red going from 0 to 100 gives a step of
                        // 0.5, so x = 50 has red 100.
                        double dForwardStepR = (double)rc.Width / (GradientColor.R - Color.R) / 2;
                        double dForwardStepG = (double)rc.Width / (GradientColor.G - Color.G) / 2;
                        double dForwardStepB = (double)rc.Width / (GradientColor.B - Color.B) / 2;

                        bmp = new Bitmap(rc.X + rc.Width, 1);

                        // Each color is written at x and at its mirror Width - 1 - x, so both
                        // edges get Color and the center gets GradientColor. The middle pixels are
                        // written twice, and the later write remains.
                        for (int x = 0; x < rc.Width / 2 + 1; x++)
                        {
                            int nRed = Math.Max(Math.Min(Color.R + (int)(x / dForwardStepR), 255), 0);
                            int nGreen = Math.Max(Math.Min(Color.G + (int)(x / dForwardStepG), 255), 0);
                            int nBlue = Math.Max(Math.Min(Color.B + (int)(x / dForwardStepB), 255), 0);
                            Color pixelColor = Color.FromArgb(nRed, nGreen, nBlue);
                            bmp.SetPixel(rc.X + x, 0, pixelColor);
                            bmp.SetPixel(rc.X + rc.Width - x - 1, 0, pixelColor);
                        }
                        break;
                    case GradientType.CylinderVertical:
                        double dForwardStepVR = (double)rc.Height / (GradientColor.R - Color.R) / 2;
                        double dForwardStepVG = (double)rc.Height / (GradientColor.G - Color.G) / 2;
                        double dForwardStepVB = (double)rc.Height / (GradientColor.B - Color.B) / 2;

                        bmp = new Bitmap(1, rc.Y + rc.Height);

                        // Same mirroring as the horizontal cylinder, along y in a single column,
                        // with Color at the top and bottom and GradientColor at the center.
                        for (int y = 0; y < rc.Height / 2 + 1; y++)
                        {
                            int nRed = Math.Max(Math.Min(Color.R + (int)(y / dForwardStepVR), 255), 0);
                            int nGreen = Math.Max(Math.Min(Color.G + (int)(y / dForwardStepVG), 255), 0);
                            int nBlue = Math.Max(Math.Min(Color.B + (int)(y / dForwardStepVB), 255), 0);
                            Color pixelColor = Color.FromArgb(nRed, nGreen, nBlue);
                            bmp.SetPixel(0, rc.Y + y, pixelColor);
                            bmp.SetPixel(0, rc.Y + rc.Height - y - 1, pixelColor);
                        }
                        break;
                }

                // The bitmap is null only when the gradient type matched no case above; the brush
                // then stays null.
                if (bmp != null)
                {
                    // Create a brush
                    brush = new TextureBrush(bmp);
                    bmp.Dispose();
                }
            }
            return brush;
        }
    }
}
