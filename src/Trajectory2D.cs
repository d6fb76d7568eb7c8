/*
 * Computes the launch velocity that carries a point from start to target in a given time under
 * gravity, and samples the path into Iterations points. Without drag, the velocity comes from the
 * ballistic equations and the points from the exact formula. With drag, that velocity is refined
 * by repeatedly simulating the stepped path and correcting it by the miss distance. calculate must
 * run before getImpulse or getPoints return anything.
 */
using UnityEngine;

public class Trajectory2D
{
    public int Iterations
    {
        get
        {
            return iterations;
        }
        set
        {
            iterations = value;
        }
    }

    public float Drag
    {
        get
        {
            return drag;
        }
        set
        {
            drag = value;
        }
    }

    public float TargetAccuracy
    {
        get;
        set;
    } = 0.1f;

    public int MaxCalculateIterations
    {
        get;
        set;
    } = 50;


    private Vector2 start, target;

    private int iterations = 100;

    private float drag;

    private float time;

    private float gravity = 9.81f;
    private float halfGravity = 4.905f;

    private float deltaTGravity;
    private float deltaTDrag;
    private float deltaT;

    private Vector2 Kp = new Vector2(1, 1);

    private Vector2[] points;
    private Vector2 startImpulse;

    public Trajectory2D(Vector2 startPos, Vector2 target, float time)
    {
        // Gravity is stored as a positive downward magnitude taken from Physics.gravity.y, so the
        // initial field values are replaced.
        this.gravity = -Physics.gravity.y;
        this.halfGravity = this.gravity / 2.0f;
        this.start = startPos;
        this.target = target;
        this.time = time;
    }

    public Vector2 getImpulse()
    {
        return startImpulse;
    }

    public Vector2[] getPoints()
    {
        return points;
    }

    public void calculate()
    {
        deltaT = time / iterations;
        // This is the per-step velocity damping factor, clamped to 0..1. For example, drag 0.5
        // over 2 s in 100 steps gives deltaT 0.02 and a factor of 0.99.
        deltaTDrag = Mathf.Clamp01(1 - drag * deltaT);
        deltaTGravity = gravity * deltaT;

        calculateStartImpulse();

        points = new Vector2[iterations];

        if (Drag < 0.001f)
        {
            for (int i = 0; i < iterations; i++)
            {
                // Point i is at time deltaT * i, so the first point is the start and the last is
                // one step before the flight time.
                points[i] = calculateTimeStep(deltaT * i);
            }
        }
        else
        {
            Vector2 velocity = startImpulse;
            Vector2 position = start;

            for (int i = 0; i < iterations; i++)
            {
                points[i] = calculateTimeStepWithDrag(ref velocity, ref position);
            }
        }
    }

    private void calculateStartImpulse()
    {
        float vx = (target.x - start.x) / time;
        // This solves y = y0 + vy t - g t² / 2 for vy. For example, start (0, 0), target (10, 0),
        // time 2 and gravity 9.81 give vx 5 and vy 9.81.
        float vy = (target.y - start.y) / time + halfGravity * time;

        startImpulse = new Vector3(vx, vy);

        if (Drag > 0.001f)
        {
            calculateStartImpulseWithDrag();
        }
    }

    private void calculateStartImpulseWithDrag()
    {
        Vector2 end = calculateEndPoint();

        for (int i = 0; i < MaxCalculateIterations; i++)
        {
            Vector2 delta = target - end;

            if (delta.magnitude < TargetAccuracy)
            {
                break;
            }


            // This is a proportional correction: the miss divided by the flight time is added with
            // gain Kp. It repeats until the simulated end is within TargetAccuracy or
            // MaxCalculateIterations is reached.
            startImpulse = startImpulse + Kp * delta / time;
            end = calculateEndPoint();
        }
    }

    private Vector2 calculateEndPoint()
    {
        Vector2 velocity = startImpulse;
        Vector2 position = start;
        for (int i = 0; i < iterations; i++)
        {
            calculateTimeStepWithDrag(ref velocity, ref position);
        }

        return position;
    }

    private Vector2 calculateTimeStep(float time)
    {
        float x = start.x + startImpulse.x * time;
        float y = start.y + startImpulse.y * time - halfGravity * Mathf.Pow(time, 2);

        return new Vector2(x, y);
    }

    private Vector2 calculateTimeStepWithDrag(ref Vector2 velocity, ref Vector2 position)
    {
        // Each step applies gravity, then drag, to the velocity, and then moves the position by
        // it. The first returned point is therefore already one step past the start, unlike the
        // no-drag path.
        velocity.y = velocity.y - deltaTGravity;
        velocity = velocity * deltaTDrag;
        position = position + velocity * deltaT;

        return position;
    }
}
