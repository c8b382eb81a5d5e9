// Stand-in for the Shapes package's Polyline and Rectangle components, written from the scripts' calls: they hold data and draw nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Shapes
{
    public struct PolylinePoint
    {
        public Vector3 point;
        public Color color;

        public PolylinePoint(Vector3 point, Color color) { this.point = point; this.color = color; }
    }

    public class Polyline : MonoBehaviour
    {
        public List<PolylinePoint> points = new List<PolylinePoint>();

        /// <summary>Set when the points change, so the (absent) mesh would be rebuilt.</summary>
        public bool meshOutOfDate;

        public int Count => points.Count;

        /// <summary>Adds a white point.</summary>
        public void AddPoint(Vector3 point) { AddPoint(point, Color.white); }

        public void AddPoint(Vector3 point, Color color)
        {
            points.Add(new PolylinePoint(point, color));
            meshOutOfDate = true;
        }
    }

    public class Rectangle : MonoBehaviour { }
}
