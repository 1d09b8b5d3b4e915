/*
 * Drives the game with simulated taps, mouse drags and touches, and checks how the room, the bunny
 * and the camera respond. Screen turns a world point on the z = 0 plane into screen pixels through
 * the main camera. Touch sets the fingers on the engine and runs it for the given seconds. Calling
 * Touch with no fingers ends a gesture. Each test builds its own game through StartGame.
 */
using UnityEngine;
using Xunit;

public class InputTests : EngineTest
{
    private static Vector2 Screen(float x, float y)
    {
        return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
    }

    /// <summary>
    /// Every finger given here stays down for the whole run.
    /// </summary>
    private static void Touch(float seconds, params Vector2[] fingers)
    {
        Engine.SetTouches(fingers);
        Engine.Run(seconds);
    }

    [Fact]
    public void TapsReachTheRoomsToys()
    {
        StartGame();
        // Each toy is tapped at its world position. After half a second the drawer has moved from
        // x = -3 (its start, as the UI test shows) to -2, the door has turned to 90 degrees, and
        // each animator has fired exactly one trigger.
        Tap(GameScenes.Drawer.transform.position);
        Tap(GameScenes.Door.transform.position);
        Tap(GameScenes.Letter.transform.position);
        Tap(GameScenes.ZombieArm.transform.position);
        Engine.Run(0.5f);

        Assert.Equal(new Vector3(-2f, 6f, 0f), GameScenes.Drawer.transform.localPosition);
        Assert.Equal(90f, GameScenes.Door.transform.localEulerAngles.z, 3);
        Assert.Equal(new[] { "highlight" }, GameScenes.Letter.GetComponent<Animator>().Triggers);
        Assert.Equal(new[] { "clicked" }, GameScenes.ZombieArm.GetComponent<Animator>().Triggers);
        Assert.Contains(GameScenes.Audio.GetComponents<AudioSource>()[2].OneShots, o => o.clip.name == AudioManager.CLICK);
    }

    [Fact]
    public void ALimbIsDraggedTheBunnyGoesLimpAndRightsItselfWhenLetGo()
    {
        GameController game = StartGame();
        game.ReviveBunnyFromPrefab(GameScenes.Bunnies[0]);
        Bunny bunny = game.currentBunny;
        Transform arm = bunny.parts[1].transform;

        // The press lands on the arm itself so that the drag picks up that limb. The spine is then
        // tilted to -60 degrees by hand, so the test can watch it swing back after the release.
        Engine.SetMouse(true, Screen(arm.position.x, arm.position.y));
        Engine.Frame();
        bunny.spine.transform.rotation = Quaternion.Euler(0f, 0f, -60f);
        Engine.SetMouse(true, Screen(2f, -2f));
        Engine.Run(1f);
        Assert.True(Vector2.Distance(arm.position, new Vector2(2f, -2f)) < 0.01f);
        // While the arm is held, part 0 is free, joint 0 has its limits off and the spine is not
        // turning.
        Assert.Equal((true, false, 0f), (bunny.parts[0].isFree, bunny.joints[0].useLimits, bunny.spine.Body().angularVelocity));

        Engine.SetMouse(false, Screen(2f, -2f));
        Engine.Run(0.05f);
        Assert.Equal((false, true), (bunny.parts[0].isFree, bunny.joints[0].useLimits));
        // The spine turns counter-clockwise, back from its -60 degree tilt.
        Assert.True(bunny.spine.Body().angularVelocity > 0f);
    }

    [Fact]
    public void ADragOnNothingPansTheCameraAndTwoFingersZoomIt()
    {
        StartGame();
        Vector2 finger = Screen(0f, 2.5f);
        Touch(0.1f, finger);
        // The finger moves 2 world units to the left, so the camera pans about 2 units to the
        // right, which is why x falls in the range 1.9 to 2.
        Touch(1f, Screen(-2f, 2.5f));
        Assert.InRange(Camera.main.transform.position.x, 1.9f, 2f);

        // The second finger starts 300 pixels above the first. It then moves 20 pixels further
        // away, and the spread settles the orthographic size near 8.
        Vector2 second = finger + new Vector2(0f, 300f);
        Touch(0.1f, finger, second);
        Touch(1f, finger, second + new Vector2(0f, 20f));
        Touch(0.1f);
        Assert.InRange(Camera.main.orthographicSize, 7.9f, 8.1f);
        Assert.Equal(16f, GameScenes.Room.limits.ceiling.position.y, 1);
    }

    [Fact]
    public void ATapOverTheUIReachesNothingAndPansNothing()
    {
        StartGame();
        // With the pointer over the UI, the drawer stays at its starting (-3, 6) and the camera
        // stays at its default (0, 0, -10).
        Engine.PointerOverUI = true;
        Tap(GameScenes.Drawer.transform.position);
        Touch(0.1f, Screen(0f, 2.5f));
        Touch(1f, Screen(-2f, 2.5f));
        Touch(0.1f);

        Assert.Equal(new Vector3(-3f, 6f, 0f), GameScenes.Drawer.transform.localPosition);
        Assert.Equal(new Vector3(0f, 0f, -10f), Camera.main.transform.position);
    }

    [Fact]
    public void ThePanStopsAtTheRoomsEdgesAndZoomingOutRecentresTheView()
    {
        StartGame();
        Camera cam = Camera.main;
        Vector2 finger = Screen(0f, 2.5f);
        // For the first 60 frames the finger moves 20 pixels left and down on each frame, then it
        // holds still for 30 frames. On every frame the right edge (x + size × aspect) must stay
        // within 10 and the top edge within 12.
        for (int i = 0; i < 90; i++)
        {
            Engine.SetTouches(finger - new Vector2(20f, 20f) * Mathf.Min(i, 60));
            Engine.Frame();
            Assert.True(cam.transform.position.x + cam.orthographicSize * cam.aspect <= 10f && cam.transform.position.y + cam.orthographicSize <= 12f);
        }
        Assert.InRange(cam.transform.position.x + cam.orthographicSize * cam.aspect, 9.95f, 10f);

        // The fingers pinch from 400 pixels apart to 40. The zoom-out recentres the camera on the
        // origin with a half-width of exactly 10.
        Touch(0.1f, finger, finger + new Vector2(0f, 400f));
        Touch(3f, finger, finger + new Vector2(0f, 40f));
        Assert.True(((Vector2)cam.transform.position).magnitude < 0.01f);
        Assert.Equal(10f, cam.orthographicSize * cam.aspect, 2);
    }
}
