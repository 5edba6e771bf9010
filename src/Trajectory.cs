/*
 * Builds and draws one Vectrosity 3D line, width 2, from this object's starting position to five
 * units along world forward.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class Trajectory : MonoBehaviour {

    private VectorLine myLine;
    private List<Vector3> linePoints = new List<Vector3>();
    private Texture lineTexture;

    // Use this for initialization
    void Start() {
        linePoints.Add(transform.position);
        linePoints.Add(transform.position + Vector3.forward * 5);
        myLine = new VectorLine("Line", linePoints, lineTexture, 2.0f, LineType.Continuous, Joins.Weld);
        myLine.Draw3D();
    }
}
