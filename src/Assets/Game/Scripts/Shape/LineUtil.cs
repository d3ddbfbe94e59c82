/*
 * Reports whether segment p1–p2 crosses segment p3–p4. Pairs whose x or y ranges do not overlap
 * are rejected first. Cross products then find where the segments meet along each one, and a
 * crossing needs both positions within the segment, endpoints included.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Shape {
    public class LineUtil {
        public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4) {
            float l1_x1 = p1.x;
            float l1_y1 = p1.y;
            float l1_x2 = p2.x;
            float l1_y2 = p2.y;

            float l2_x1 = p3.x;
            float l2_y1 = p3.y;
            float l2_x2 = p4.x;
            float l2_y2 = p4.y;

            float xMin1, xMax1, yMin1, yMax1;
            // Orders the first segment's x values so the range test below works whichever way it
            // points.
            if (l1_x2-l1_x1 < 0) {
                xMax1 = l1_x1;
                xMin1 = l1_x2;
            } else {
                xMax1 = l1_x2;
                xMin1 = l1_x1;
            }

            // Rejects the pair when the second segment's x span lies wholly outside the first's.
            if (l2_x2-l2_x1 > 0) {
                if (xMax1 < l2_x1 || l2_x2 < xMin1)
                    return false;
            } else {
                if (xMax1 < l2_x2 || l2_x1 < xMin1)
                    return false;
            }

            if (l1_y2-l1_y1 < 0) {
                yMax1 = l1_y1;
                yMin1 = l1_y2;
            } else {
                yMax1 = l1_y2;
                yMin1 = l1_y1;
            }

            if (l2_y2-l2_y1 > 0) {
                if (yMax1 < l2_y1 || l2_y2 < yMin1)
                    return false;
            } else {
                if (yMax1 < l2_y2 || l2_y1 < yMin1)
                    return false;
            }

            float x = l1_x1 - l2_x1;
            float A1 = l2_y1 - l2_y2;
            float B1 = l2_x2 - l2_x1;
            float y = l1_y1 - l2_y1;
            float A2 = l1_x2 - l1_x1;
            float B2 = l1_y2 - l1_y1;

            float A3 = A1 * x + B1 * y;
            // A4 is the cross product of the two direction vectors. A3/A4 is the crossing position
            // along p1–p2 and B3/A4 the position along p3–p4. Checking each numerator against 0
            // and A4 with A4's sign tests the 0–1 range without dividing.
            float A4 = -B1 * B2 - A1 * A2;



            if (A4 > 0) {
                if (A3 < 0 || A3 > A4)
                    return false;
            } else {
                if (A3 > 0 || A3 < A4)
                    return false;
            }

            float B3 = A2 * y - B2 * x;
            if (A4 > 0) {
                if (B3 < 0 || B3 > A4)
                    return false;
            } else {
                if (B3 > 0 || B3 < A4)
                    return false;
            }

            // A zero cross product means parallel or collinear segments, which are reported as not
            // crossing.
            if (A4 == 0)
                return false;

            return true;
        }

        private static bool same_sign(float a, float b) {
            return a * b >= 0;
        }
    }
}
