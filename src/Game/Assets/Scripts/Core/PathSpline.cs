/*
 * Moves a Transform along a Catmull-Rom spline; the first and last points only shape the curve,
 * and the path runs from the second point to the second-to-last. The constructor copies the points
 * and samples the curve once to get an approximate length. Place then advances the duration field
 * by speed divided by that length every frame. Interp and Velocity both overwrite currPt, which
 * PlaceLocal reads afterwards.
 */
using System;
using UnityEngine;

public class PathSpline
{
    public Vector3[] pts;
    public float duration;
    private int numSections;
    private int currPt;
    private float totalLength;

    public PathSpline(params Vector3[] pts)
    {
        //copy pts - dont use the original
        this.pts = new Vector3[pts.Length];
        Array.Copy(pts, this.pts, pts.Length);
        //set number of sections
        numSections = pts.Length - 3; //-2 ends, -1 because we look ahead
        //find path legth for speed calcs
        CalculateLength();
    }

    private void CalculateLength()
    {
        // Sums 30 chords between 31 samples, so totalLength comes out slightly below the true arc
        // length.
        for (float i = 1; i <= 30f; i++)
            totalLength += Vector3.Distance(Interp(i / 30f), Interp(((i - 1f)) / 30f));
    }
    private Vector3 Interp(float t)
    {
        // With three sections, t 0.5 gives section 1 with u 0.5, and t 1 clamps to section 2 with
        // u 1, which lands exactly on pts[4].
        currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        //t between knots
        float u = t * numSections - currPt;
        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];
        return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    private Vector3 Point(float ratio)
    {
        return Interp(ratio > 1 ? 1 : ratio);
    }

    public bool Place(Transform position, float speed)
    {
        return Place(position, speed, Vector3.up);
    }
    public bool Place(Transform position, float speed, Vector3 worldUp)
    {
        //update t variable
        duration += speed * 1f / totalLength * Time.deltaTime;
        float t = duration;
        //set new position
        position.position = Point(t);
        if (t <= 1f)
        {
            Quaternion q = Quaternion.LookRotation(Point(t + 0.01f) - position.position);
            // The turn rate scales with t, so at t 0 the rotation does not change, and it catches
            // up faster further along the path.
            position.rotation = Quaternion.Lerp(position.rotation, q, Time.deltaTime * (t * 10));
        }
        else
        {
            position.LookAt(Point(1f), worldUp);
            return false;
        }
        return true;
    }
    public void PlaceLocal(Transform position, Transform rotation, float speed)
    {
        PlaceLocal(position, rotation, speed, Vector3.up);
    }
    public void PlaceLocal(Transform position, Transform rotation, float speed, Vector3 worldUp)
    {
        // pts[currPt + 2] uses the currPt left by the last Interp or Velocity call.
        float t = speed / Vector3.Distance(position.position, pts[currPt + 2]);
        //set new position
        position.localPosition = Point(t);
        if (t <= 1f)
        {
            rotation.LookAt(rotation.parent.TransformPoint(Point(t + 0.001f)), worldUp);
        }
    }
    //Get the Velocity at a given point
    public Vector3 Velocity(float t)
    {
        currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        //t between knots
        float u = t * numSections - currPt;
        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        // This is the derivative with respect to u inside one section, not with respect to t.
        return 1.5f * (-a + 3f * b - 3f * c + d) * (u * u) + (2f * a - 5f * b + 4f * c - d) * u + .5f * c - .5f * a;
    }
}
