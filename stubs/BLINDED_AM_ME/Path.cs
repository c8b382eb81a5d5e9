// Stand-in for the BLINDED_AM_ME path tool, written from the scripts' calls: a polyline through world-space points, walked by distance.
using System.Collections.Generic;
using UnityEngine;

namespace BLINDED_AM_ME
{
    public class Path_Point
    {
        public Vector3 point;

        public Path_Point(Vector3 point) { this.point = point; }
    }

    /// <summary>The straight segments between points, in order; the points are world positions.</summary>
    public class Path_Data
    {
        public List<Vector3> points = new List<Vector3>();

        public float TotalDistance
        {
            get
            {
                float total = 0f;
                for (int i = 0; i < points.Count - 1; i++)
                    total += Vector3.Distance(points[i], points[i + 1]);
                return total;
            }
        }

        /// <summary>The first point, or zero for an empty path.</summary>
        public Vector3 GetFirstPoint() => points.Count > 0 ? points[0] : Vector3.zero;

        /// <summary>The point that far along the path, clamped to its ends; fast changes nothing.</summary>
        public Path_Point GetPathPoint(float distance, bool fast = false)
        {
            if (points.Count == 0) return new Path_Point(Vector3.zero);
            if (distance <= 0f) return new Path_Point(points[0]);
            for (int i = 0; i < points.Count - 1; i++)
            {
                float length = Vector3.Distance(points[i], points[i + 1]);
                if (distance <= length && length > 0f)
                    return new Path_Point(Vector3.Lerp(points[i], points[i + 1], distance / length));
                distance -= length;
            }
            return new Path_Point(points[points.Count - 1]);
        }
    }

    /// <summary>The component holding a path; the host sets points.</summary>
    public class Path_Comp : MonoBehaviour
    {
        public List<Vector3> points = new List<Vector3>();

        private readonly Path_Data _path = new Path_Data();

        /// <summary>The path through the current points.</summary>
        public Path_Data path
        {
            get
            {
                _path.points = points ?? new List<Vector3>();
                return _path;
            }
        }

        public float TotalDistance => path.TotalDistance;

        public Path_Point GetPathPoint(float distance) => path.GetPathPoint(distance, false);
    }
}
