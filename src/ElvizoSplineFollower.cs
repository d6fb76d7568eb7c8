/*
 * Moves each follower transform smoothly toward a point on its matching closed spline, using one
 * shared parameter that advances with time and wraps at 1. Followers pair with splines by index,
 * and nothing moves unless both arrays have the same length. If the inspector spline is set, it
 * becomes the single entry at Start.
 */
using UnityEngine;

public class ElvizoSplineFollower : MonoBehaviour
{
	[SerializeField]
	private Transform[] followers;
	[SerializeField]
	private ElvizoClosedSpline splineToFollowInstant;
	private ElvizoClosedSpline[] closedSpline;
	[SerializeField]
	private float speed = 1f;
	[SerializeField]
	private float lerpSpeed = 0.1f;

	private float s;

	private void Start()
	{
		closedSpline = new ElvizoClosedSpline[0];
		if (splineToFollowInstant != null)
		{
			closedSpline = new ElvizoClosedSpline[1] { splineToFollowInstant };
		}
	}

	private void Update()
	{
		if (followers.Length == closedSpline.Length)
		{
			// With speed 1 the shared parameter goes from 0 to 1 in one second, then wraps back by
			// subtracting 1.
			s += Time.deltaTime * speed;
			if (s >= 1f)
			{
				s -= 1f;
			}
			for (int i = 0; i < followers.Length; i++)
			{
				// Lerping by lerpSpeed*deltaTime moves only part of the way each frame, so
				// followers trail the spline point instead of snapping to it.
				followers[i].position = Vector3.Lerp(followers[i].position, closedSpline[i].SplineAt(s), lerpSpeed * Time.deltaTime);
			}
		}
	}

    public ElvizoClosedSpline[] ElvizoClosedSplines
    {
        get
        {
            return closedSpline;
        }
        set
        {
			closedSpline = value;
        }
    }

	public float Speed
	{
		get
		{
			return speed;
		}
		set
		{
			speed = value;
		}
	}
}
