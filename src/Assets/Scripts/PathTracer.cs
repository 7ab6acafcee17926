/*
 * Describes a path as a chain of points, each with an orientation, and measures progress by
 * distance travelled. GetIndexPart finds the segment holding a distance, GetPosition interpolates
 * inside it, and GetOrientation returns the orientation of that segment's start point. Segment
 * lengths are recomputed on every call.
 */
using UnityEngine;

public class PathTracer {

    public struct Point {
        public Vector2 point;
        public Vector2 orientation;

        public Point(Vector2 point, Vector2 orientation) {
            this.point = point;
            this.orientation = orientation;
        }
    }

    public Point[] points;

    public PathTracer(Point[] points) {
        this.points = points;
    }

    public Vector2 GetPosition(float advancement) {
        int currentIndexPath = GetIndexPart(advancement);
        // At or past the end, the last segment is used; Mathf.Lerp clamps the ratio to 1, so the
        // position stays on the final point.
        if (currentIndexPath == points.Length - 1) { // final point
            currentIndexPath -= 1;
        }

        Point before = points[currentIndexPath];
        Point after = points[currentIndexPath + 1];

        float beforeDistance = GetCumulatedDistanceUntil(currentIndexPath);
        float afterDistance = GetCumulatedDistanceUntil(currentIndexPath + 1);

        // Example: the straight path (0, 0.4) to (1, 0.4) at advancement 0.25 gives index 0, ratio
        // 0.25 and position (0.25, 0.4).
        float ratio = (advancement - beforeDistance) / (afterDistance - beforeDistance);
        Vector2 result = new Vector2(Mathf.Lerp(before.point.x, after.point.x, ratio), Mathf.Lerp(before.point.y, after.point.y, ratio));

        return result;
    }

    public Vector2 GetOrientation(float advancement) {
        int currentIndexPath = GetIndexPart(advancement);
        return points[currentIndexPath].orientation;
    }

    int GetIndexPart(float advancement) {
        float cumulatedDistance = 0;
        for (int i = 0; i < points.Length - 1; i ++) {
            cumulatedDistance += GetDistancePart(i);
            if (advancement < cumulatedDistance)
                return i;
        }
        return points.Length - 1;
    }

    public float GetDistancePart(int i) {
        return (Vector2.Distance(points[i].point, points[i + 1].point));
    }

    /// <summary>
    /// Sum of segment lengths before point i; 0 for i = 0.
    /// </summary>
    public float GetCumulatedDistanceUntil(int i) {
        float result = 0;
        for (int j = 0; j < points.Length - 1; j ++) {
            if (j >= i)
                break;
            result += GetDistancePart(j);
        }
        return result;
    }

    public float GetDistance() {
        return GetCumulatedDistanceUntil(points.Length - 1);
    }
}
