/*
 * Solves a 3D launch by reducing it to Trajectory2D in the vertical plane through start and
 * target, with horizontal distance as the 2D x axis and height as y. calculate runs the 2D solver
 * and maps its impulse and points back along the horizontal direction.
 */
using UnityEngine;

public class Trajectory3D
{
    public int Iterations
    {
        get
        {
            return trajectory2D.Iterations;
        }
        set
        {
            trajectory2D.Iterations = value;
        }
    }

    public float Drag
    {
        get
        {
            return trajectory2D.Drag;
        }
        set
        {
            trajectory2D.Drag = value;
        }
    }

    private Vector3 start;
    private Vector3 target;

    private Vector3 direction2D;

    private Trajectory2D trajectory2D;

    private Vector3 startImpulse;
    private Vector3[] points;

    public Vector3 getImpulse()
    {
        return startImpulse;
    }

    public Vector3[] getPoints()
    {
        return points;
    }

    public Trajectory3D(Vector3 start, Vector3 target, float flightTime)
    {

        this.start = start;
        this.target = target;

        direction2D = target - start;
        // Zeroing y before normalizing gives a horizontal unit direction. If start and target
        // share x and z, the direction stays zero and every point lies straight above start.
        direction2D.y = 0;
        float magnitude = direction2D.magnitude;

        direction2D.Normalize();


        trajectory2D = new Trajectory2D(new Vector2(0, start.y), new Vector2(magnitude, target.y), flightTime);
    }

    public void calculate()
    {
        trajectory2D.calculate();

        Vector2[] trajectoryPoints = trajectory2D.getPoints();

        Vector2 startImpulse2D = trajectory2D.getImpulse();

        startImpulse = direction2D * startImpulse2D.x;
        startImpulse.y = startImpulse2D.y;

        points = new Vector3[trajectoryPoints.Length];
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 point = start + direction2D * trajectoryPoints[i].x;
            // Height is taken directly from the 2D y, which began at start.y, so it is an absolute
            // height rather than an offset.
            point.y = trajectoryPoints[i].y;

            points[i] = point;
        }
    }
}
