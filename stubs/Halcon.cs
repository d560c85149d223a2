// Stand-in for the HALCON/.NET image library (HalconDotNet), which is not available here:
// a blank image of a given size and XLD contours that compute and keep their points.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace HalconDotNet
{
    public class HObject
    {
    }

    public class HImage : HObject
    {
        public readonly int Width;
        public readonly int Height;

        public HImage(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>An XLD contour; each line holds points as (column, row).</summary>
    public class HXLDCont : HObject
    {
        internal readonly List<PointF[]> Lines = new List<PointF[]>();

        public void GenCrossContourXld(double row, double column, double size, double angle)
        {
            Lines.Clear();
            for (int i = 0; i < 2; i++)
            {
                double phi = angle + i * Math.PI / 2;
                double dr = size / 2 * Math.Sin(phi);
                double dc = size / 2 * Math.Cos(phi);
                Lines.Add(new[] { new PointF((float)(column - dc), (float)(row + dr)), new PointF((float)(column + dc), (float)(row - dr)) });
            }
        }

        /// <summary>Only the "positive" point order is used by the callers.</summary>
        public void GenCircleContourXld(double row, double column, double radius, double startPhi, double endPhi, string pointOrder, double resolution)
        {
            int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(endPhi - startPhi) * radius / resolution));
            var points = new PointF[n + 1];
            for (int i = 0; i <= n; i++)
            {
                double phi = startPhi + (endPhi - startPhi) * i / n;
                points[i] = new PointF((float)(column + radius * Math.Cos(phi)), (float)(row - radius * Math.Sin(phi)));
            }
            Lines.Clear();
            Lines.Add(points);
        }
    }
}
