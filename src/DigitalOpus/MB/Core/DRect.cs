/*
 * Holds a rectangle as a double-precision origin and size, converts it to and from Unity's float
 * Rect and Vector2 types, compares rectangles field by field and tests whether one lies inside
 * another, with shared edges counting as inside.
 */
using System;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public struct DRect
    {
        /// <summary>
        /// The origin is the x, y corner and the opposite corner is x + width, y + height; min, max
        /// and Encloses all rely on this.
        /// </summary>
        public double x, y, width, height;

        public DRect(Rect r)
        {
            x = r.x;
            y = r.y;
            width = r.width;
            height = r.height;
        }

        public DRect(Vector2 o, Vector2 s)
        {
            x = o.x;
            y = o.y;
            width = s.x;
            height = s.y;
        }

        public DRect(float xx, float yy, float w, float h)
        {
            x = xx;
            y = yy;
            width = w;
            height = h;
        }

        public DRect(double xx, double yy, double w, double h)
        {
            x = xx;
            y = yy;
            width = w;
            height = h;
        }

        /// <summary>
        /// Each double is narrowed to float, so values that need more than float precision are
        /// rounded.
        /// </summary>
        public Rect GetRect()
        {
            return new Rect((float) x, (float) y, (float) width, (float) height);
        }

        public Vector2 min => new Vector2((float) x, (float) y);

        public Vector2 max => new Vector2((float) (x + width), (float) (y + height));

        public Vector2 size => new Vector2((float) width, (float) height);

        public override bool Equals(object obj)
        {
            // obj is unboxed directly, so it must be a boxed DRect; any other argument makes the
            // cast throw.
            DRect r = (DRect) obj;
            return r.x == x && r.y == y && r.width == width && r.height == height;
        }

        public static bool operator ==(DRect a, DRect b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(DRect a, DRect b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return string.Format("(x={0},y={1},w={2},h={3})", x.ToString("F5"), y.ToString("F5"), width.ToString("F5"),
                height.ToString("F5"));
        }

        /// <summary>
        /// Both corners of the argument are checked inclusively against this rectangle: for this
        /// (0,0,10,10), (5,5,5,5) fits because its far corner 10,10 lies on the edge, while
        /// (5,5,6,5) does not.
        /// </summary>
        public bool Encloses(DRect smallToTestIfFits)
        {
            double x1 = smallToTestIfFits.x;
            double y1 = smallToTestIfFits.y;
            double x2 = smallToTestIfFits.x + smallToTestIfFits.width;
            double y2 = smallToTestIfFits.y + smallToTestIfFits.height;
            double minX = x;
            double minY = y;
            double maxX = x + width;
            double maxY = y + height;
            return minX <= x1 && x1 <= maxX && minX <= x2 && x2 <= maxX && minY <= y1 && y1 <= maxY && minY <= y2 &&
                   y2 <= maxY;
        }

        public override int GetHashCode()
        {
            return (x.GetHashCode() ^ y.GetHashCode()) ^ (width.GetHashCode() ^ height.GetHashCode());
        }
    }
}
