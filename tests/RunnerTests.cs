/*
 * Checks the runner scene: how the platform manager lays and recycles track segments, and how the
 * runner moves, tilts, shakes on landing and boosts. Track sorts the segments by z, so index 0 is
 * the one nearest the start.
 */
using System.Linq;
using Thinksquirrel.Utilities;
using UnityEngine;
using Xunit;

public class RunnerTests
{
    static Player Runner => Object.FindObjectOfType<Player>();

    static Segment[] Track() => Object.FindObjectsOfType<Segment>().OrderBy(s => s.transform.position.z).ToArray();

    [Fact]
    public void ThePlatformManagerLaysSegmentsWithinTheirSizesAndHeights_AndReplacesThePassedOnes()
    {
        using (var game = new Session(scene: Scenes.Runner))
        {
            game.Run(0.05f);
            var manager = Object.FindObjectOfType<PlatformManager>();
            var track = Track();
            Assert.Equal(manager.NumberOfObjects, track.Length);
            // end begins at the far edge of the start piece and moves to each segment's far edge
            // in turn, so start - end is the gap the manager left. The 0.001 margin absorbs float
            // error.
            float end = manager.StartPosition.z + manager.StartPiecePrefab.transform.localScale.z;
            for (int i = 0; i < track.Length; i++)
            {
                var s = track[i];
                var size = s.transform.localScale;
                Assert.InRange(size.z, s.MinSize.z, s.MaxSize.z);
                Assert.InRange(size.y, s.MinSize.y, s.MaxSize.y);
                float start = s.transform.position.z - size.z / 2;
                Assert.InRange(start - end, manager.MinGap.z - 0.001f, manager.MaxGap.z + 0.001f);
                end = start + size.z;
                // Each segment's bottom, its centre minus half its height, must fall within the
                // height range of the segment before it.
                if (i > 0)
                    Assert.InRange(s.transform.position.y - size.y / 2, track[i - 1].MinY - 0.001f, track[i - 1].MaxY + 0.001f);
            }

            // A kinematic runner can be set just past the first segment's recycle point without
            // falling.
            Runner.GetComponent<Rigidbody>().isKinematic = true;
            var first = track[0];
            Runner.transform.position = new Vector3(0, 5, first.transform.position.z + manager.RecycleOffset + 1);
            game.Run(0.1f);
            // The passed segment is destroyed and replaced, so the count holds, and the start
            // piece's collider is gone too.
            Assert.False(first);
            Assert.Equal(manager.NumberOfObjects, Track().Length);
            Assert.Null(GameObject.FindObjectsOfType<BoxCollider>().FirstOrDefault(b => b.name.StartsWith("StartPiece")));
        }
    }

    [Fact]
    public void TheRunnerRunsTiltsToTheGroundShakesAfterALongDropAndBoostsInTheAirUntilReleaseOrTimeOut()
    {
        using (var game = new Session(scene: Scenes.Runner))
        {
            game.Run(0.5f);
            var body = Runner.transform;
            // After half a second the runner is near z 3, and distanceTravelled trails its z by at
            // most 0.2.
            Assert.InRange(body.position.z, 2.5f, 3.5f);
            Assert.InRange(Player.distanceTravelled, body.position.z - 0.2f, body.position.z);
            // The tilted up vector must be brought back to within about 8 degrees of vertical (a
            // dot product above 0.99) in a second.
            body.up = new Vector3(0.4f, 1f, 0f);
            game.Run(1f);
            Assert.True(Vector3.Dot(body.up, Vector3.up) > 0.99f);

            int shakes = CameraShake.Shakes;
            // A drop from a height of 4 gives one camera shake on landing.
            body.position = new Vector3(0, 4f, 0);
            game.Run(1f);
            Assert.Equal(shakes + 1, CameraShake.Shakes);

            game.Move("tap");
            game.Run(0.05f);
            Assert.True(body.position.y > 0.6f);
            // Holding a touch in the air turns the boost on and widens the field of view past 70.
            // Releasing it brings the view back to 60.
            Input.SetTouch(true);
            game.Run(0.1f);
            Assert.True(Runner.boostOn.activeSelf);
            Assert.True(Camera.main.fieldOfView > 70f);
            Input.SetTouch(false);
            game.Run(0.4f);
            Assert.False(Runner.boostOn.activeSelf);
            Assert.Equal(60f, Camera.main.fieldOfView, 1);

            body.position = new Vector3(0, 0.5f, 0);
            game.Run(0.2f);
            game.Move("tap");
            // From high up, the boost switches itself off within 1.1 seconds even with the touch
            // still held.
            body.position = new Vector3(0, 9f, 0);
            Input.SetTouch(true);
            game.Run(0.5f);
            Assert.True(Runner.boostOn.activeSelf);
            game.Run(0.6f);
            Assert.False(Runner.boostOn.activeSelf);
            Input.SetTouch(false);

            // Landing while boosting ends the boost, even with the touch still held.
            body.position = new Vector3(0, 0.5f, 0);
            game.Run(0.2f);
            game.Move("tap");
            game.Run(0.3f);
            Input.SetTouch(true);
            game.Run(0.7f);
            Assert.False(Runner.boostOn.activeSelf);
            Assert.Equal(60f, Camera.main.fieldOfView, 1);
            Input.SetTouch(false);
        }
    }
}
