using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs of the game's content: the kill feed's icons and the closed splines the cameras follow.
    /// </summary>
    public class ContentTests
    {
        /// <summary>
        /// Kill feed: in a self-hosted race a kill event of the local player shows an entry
        /// with the player's name and the icon the catalogue of kill-event icons gives its type. The
        /// project's server does not relay kill events (README), so the event is handed to the feed
        /// as the network's receipt of one would.
        /// </summary>
        [Fact]
        public void KillFeedShowsEventIcon()
        {
            TestGame.StartLocalGame();
            TestGame.Input("click GUIPlayerlist.ButtonReadyClick");
            Assert.True(TestGame.RunUntil(() => Network.Inst.State == GameState.GAME, 15));

            TestGame.Input("click KillEventsManager.AddEvent 0 SAW");
            TestGame.Input("click KillEventsManager.AddEvent 0 IN_WATER");

            KillEventElement[] elements = Object.FindObjectsOfType<KillEventElement>();
            Assert.Equal(new[] { "SAW", "IN_WATER" }, elements.Select(e => e.GetComponentInChildren<SpriteRenderer>().sprite.name).ToArray());
            Assert.All(elements, e => Assert.Equal(Network.Inst.GetPlayer(0).playername, e.Playername));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Spline: a follower moving along a closed spline through four child points on a
        /// circle stays near that circle, in its plane, and passes each child point.
        /// </summary>
        [Fact]
        public void SplineFollowerRunsThroughChildPoints()
        {
            TestGame.StartToMainMenu();
            ElvizoClosedSpline spline = new GameObject("Spline").AddComponent<ElvizoClosedSpline>();
            Vector3[] points = { new Vector3(10, 0, 0), new Vector3(0, 0, 10), new Vector3(-10, 0, 0), new Vector3(0, 0, -10) };
            foreach (Vector3 point in points)
            {
                Transform child = new GameObject("Point").transform;
                child.parent = spline.transform;
                child.position = point;
            }
            Transform follower = new GameObject("Follower").transform;
            ElvizoSplineFollower splineFollower = new GameObject("SplineFollower").AddComponent<ElvizoSplineFollower>();
            setField(splineFollower, "followers", new[] { follower });
            setField(splineFollower, "splineToFollowInstant", spline);
            setField(splineFollower, "lerpSpeed", 1f / Host.Program.FrameStep);
            splineFollower.Speed = 0.5f;

            float[] closest = { float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue };
            for (int frame = 0; frame < 66; frame++)
            {
                TestGame.Frames(Host.Program.FrameStep);
                Vector3 position = follower.position;
                Assert.InRange(new Vector2(position.x, position.z).magnitude, 8.5f, 10.01f);
                Assert.Equal(0f, position.y, 3);
                for (int i = 0; i < points.Length; i++)
                {
                    closest[i] = Mathf.Min(closest[i], Vector3.Distance(position, points[i]));
                }
            }
            Assert.All(closest, distance => Assert.True(distance < 0.5f, "closest " + distance));
        }

        /// <summary>
        /// Sets a serialized field as the scene file does.
        /// </summary>
        private static void setField(Object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
