// Stand-in for Vectrosity (an outside line-drawing library that no registry serves): VectorLine
// draws nothing; Draw3D shows the segments it would draw as text.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous }

    public enum Joins { Weld }

    public class VectorLine
    {
        // The last line drawn, as text.
        public static string drawn;
        readonly string name;
        readonly List<Vector3> points;
        readonly float width;

        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            this.points = points;
            this.width = width;
        }

        // Continuous: one segment from each point to the next.
        public void Draw3D() => drawn = name + " " + string.Join(" - ", points) + " width " + width;
    }
}
