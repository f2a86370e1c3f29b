using UnityEngine;

public static class RectExtensions {
    /// <summary>
    /// These are bit flags; a point can carry one horizontal and one vertical flag at once, e.g.
    /// LEFT|TOP = 9.
    /// </summary>
    private const int INSIDE = 0; // 0000
    private const int LEFT = 1;   // 0001
    private const int RIGHT = 2;  // 0010
    private const int BOTTOM = 4; // 0100
    private const int TOP = 8;    // 1000

    /// <summary>
    /// Cohen-Sutherland line clipping algorithm
    /// </summary>
    public static bool ClipLine(this Rect rect, ref Vector2 p0, ref Vector2 p1) {
        int outcode0 = ComputeOutCode(rect, p0.x, p0.y);
        int outcode1 = ComputeOutCode(rect, p1.x, p1.y);
        bool accept = false;

        // Caps the passes at ten; if the codes have not settled by then, the result is false.
        for (int i = 0; i < 10; i++) {
            if ((outcode0 | outcode1) == 0) {
                // Bitwise OR is 0. Trivially accept and get out of loop
                accept = true;
                break;
            } else if ((outcode0 & outcode1) != 0) {
                // Bitwise AND is not 0. (implies both end points are in the same region outside the window). Reject and get out of loop
                break;
            }

            // failed both tests, so calculate the line segment to clip
            // from an outside point to an intersection with clip edge
            float x = 0;
            float y = 0;

            // At least one endpoint is outside the clip rectangle; pick it.
            int outcodeOut = outcode0 != 0 ? outcode0 : outcode1;

            // Now find the intersection point;
            // use formulas y = y0 + slope * (x - x0), x = x0 + (1/slope) * (y - y0)
            if ((outcodeOut & TOP) != 0) {           // point is above the clip rectangle
                // The AND test passed, so the other endpoint lacks this bit; p1.y differs from
                // p0.y and the divisor is nonzero. The same holds for each branch below.
                x = p0.x + (p1.x - p0.x) * (rect.yMax - p0.y) / (p1.y - p0.y);
                y = rect.yMax;
            } else if ((outcodeOut & BOTTOM) != 0) { // point is below the clip rectangle
                x = p0.x + (p1.x - p0.x) * (rect.yMin - p0.y) / (p1.y - p0.y);
                y = rect.yMin;
            } else if ((outcodeOut & RIGHT) != 0) {  // point is to the right of clip rectangle
                y = p0.y + (p1.y - p0.y) * (rect.xMax - p0.x) / (p1.x - p0.x);
                x = rect.xMax;
            } else if ((outcodeOut & LEFT) != 0) {   // point is to the left of clip rectangle
                y = p0.y + (p1.y - p0.y) * (rect.xMin - p0.x) / (p1.x - p0.x);
                x = rect.xMin;
            }

            // Now we move outside point to intersection point to clip
            // and get ready for next pass.
            if (outcodeOut == outcode0) {
                p0.x = x;
                p0.y = y;
                outcode0 = ComputeOutCode(rect, p0.x, p0.y);
            } else {
                p1.x = x;
                p1.y = y;
                outcode1 = ComputeOutCode(rect, p1.x, p1.y);
            }
        }

        return accept;
    }

    /// <summary>
    /// Returns the nearest point on the rectangle's edge, even for points inside it.
    /// </summary>
    public static Vector2 ClosestPointOnBounds(this Rect rect, Vector2 p) {
        if (p.x < rect.xMin) {
            return new Vector2(rect.xMin, Mathf.Clamp(p.y, rect.yMin, rect.yMax));
        }
        if (p.x > rect.xMax) {
            return new Vector2(rect.xMax, Mathf.Clamp(p.y, rect.yMin, rect.yMax));
        }
        if (p.y < rect.yMin) {
            return new Vector2(p.x, rect.yMin);
        }
        if (p.y > rect.yMax) {
            return new Vector2(p.x, rect.yMax);
        }
        // Snaps each axis to its nearer edge. For rect (0,0,10,4) and p (3,1), this gives x = 0
        // and y = 0, so diff = (-3,-1) and the result is (3,0).
        float x = rect.xMin + Mathf.Round((p.x - rect.xMin) / rect.width) * rect.width;
        float y = rect.yMin + Mathf.Round((p.y - rect.yMin) / rect.height) * rect.height;
        Vector2 diff = new Vector2(x, y) - p;
        // On a tie, the point moves to the horizontal edge.
        if (Mathf.Abs(diff.x) < Mathf.Abs(diff.y)) {
            return new Vector2(p.x + diff.x, p.y);
        } else {
            return new Vector2(p.x, p.y + diff.y);
        }
    }

    /// <summary>
    /// Points exactly on an edge count as inside.
    /// </summary>
    private static int ComputeOutCode(Rect rect, float x, float y) {
        int code = INSIDE;          // initialised as being inside of clip window

        if (x < rect.xMin)           // to the left of clip window
            code |= LEFT;
        else if (x > rect.xMax)      // to the right of clip window
            code |= RIGHT;
        // Tested independently of x, so points near corners get two bits.
        if (y < rect.yMin)           // below the clip window
            code |= BOTTOM;
        else if (y > rect.yMax)      // above the clip window
            code |= TOP;
        return code;
    }
}
