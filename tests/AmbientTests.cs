/*
 * Checks the ambient pieces and small UI panels one at a time, each built by hand instead of
 * loaded from a scene. Each test makes an inactive object, adds the component under test with Make
 * so that its serialized fields are set before the object runs, then activates it. It then drives
 * time with Engine.Frame or Engine.Run and asserts on positions, colours, texts and active flags.
 * The base class resets the engine for every test, so nothing carries over between tests.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// EyeMovement is left out: it needs Singleton<GameController>'s main scene.
public class AmbientTests : EngineTest
{
    /// <summary>
    /// Starting inactive lets Make set the fields first, as a scene file would, before the caller
    /// switches the object on.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The new object is named after T and parented with worldPositionStays false, so its local
    /// position starts at the parent's origin.
    /// </summary>
    private static T Child<T>(GameObject parent) where T : Component
    {
        T child = new GameObject(typeof(T).Name).AddComponent<T>();
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    [Fact]
    public void CloudsDriftAndWrapToTheOtherEdge()
    {
        GameObject go = Inactive("Clouds");
        Transform cloud = Child<SpriteRenderer>(go).transform;
        cloud.localPosition = new Vector3(13.5f, 0, 0);
        // Starting at x 13.5 and moving 2 per second, a plain drift would reach 15.5 after one
        // second; the assertion expects it to have reappeared near -12.5 on the other side
        // instead.
        Make<CloudsMovement>(go, "clouds", new[] { new CloudSprite { transform = cloud, horizontalSpeed = 2f, target = new Vector3(20f, 0, 0) } });
        go.SetActive(true);
        Engine.Run(1f);

        Assert.InRange(cloud.localPosition.x, -12.6f, -12.4f);
    }

    [Fact]
    public void MoonSwingsOverAMinuteThenStartsAgainAndItsShineStaysVisible()
    {
        GameObject go = Inactive("Moon");
        SpriteRenderer shine = new GameObject("Shine").AddComponent<SpriteRenderer>();
        shine.color = new Color(1f, 1f, 1f, 0f);
        Make<MoonMovement>(go, "shineSpriteRenderer", shine);
        go.SetActive(true);
        Engine.Run(30f, 0.1f);
        // After 30 s the swing is back within half a degree of zero, and the shine has been raised
        // from alpha 0 to at least 0.4.
        Assert.InRange(Mathf.DeltaAngle(0f, go.transform.localEulerAngles.z), -0.5f, 0.5f);
        Assert.InRange(shine.color.a, 0.4f, 1f);

        Engine.Run(31f, 0.1f);
        // At 61 s in all, the angle is 29 to 32 degrees, so the swing has started over instead of
        // stopping after its minute.
        Assert.InRange(Mathf.DeltaAngle(0f, go.transform.localEulerAngles.z), 29f, 32f);
    }

    [Fact]
    public void SoftFlickerVariesTheLightWithinItsRange()
    {
        GameObject go = Inactive("Lamp");
        Light lamp = go.AddComponent<Light>();
        Make<SoftFlicker>(go);
        go.SetActive(true);
        Engine.Frame();
        float first = lamp.intensity;
        Engine.Run(0.5f);

        // Both readings must lie in 0.25 to 0.5 and differ, so a light that never changes, or one
        // that leaves the range, fails.
        Assert.InRange(first, 0.25f, 0.5f);
        Assert.InRange(lamp.intensity, 0.25f, 0.5f);
        Assert.NotEqual(first, lamp.intensity);
    }

    [Fact]
    public void DialogBoxFollowsItsTargetAndHidesWhenItsTimeIsUp()
    {
        GameObject go = Inactive("DialogBox");
        TMP_Text text = Child<TextMeshProUGUI>(go);
        Animator anim = go.AddComponent<Animator>();
        // The hide clip lasts 0.3 s and fires AfterHide at its end; the object only turns off when
        // that event runs.
        anim.AddState(new AnimationClip("Hide", 0.3f).AddEvent(0.3f, "AfterHide"), "hide");
        DialogBox box = Make<DialogBox>(go, "followSpeed", 5f, "text", text, "anim", anim);
        go.SetActive(true);
        // With no target shown, the box hides itself within 0.4 s: one hide trigger plus the 0.3 s
        // clip.
        Engine.Run(0.4f);
        Assert.False(go.activeSelf);
        Transform bunny = new GameObject("Bunny").transform;
        box.Show(bunny, "Ouch!", 1f);
        // The box is placed 3 units above the target at once, with no easing on the first
        // placement.
        Assert.Equal(new Vector3(0, 3, 0), go.transform.position);

        bunny.position = new Vector3(4, 0, 0);
        Engine.Run(0.5f);
        Assert.Equal("Ouch!", text.text);
        // With followSpeed 5, half a second of following moves x from 0 to somewhere between 3 and
        // 4, not all the way to the bunny's 4.
        Assert.InRange(go.transform.position.x, 3f, 4f);
        Assert.Single(anim.Triggers);

        // At 1.1 s after Show the 1 s time is up, so a second hide is triggered; the object stays
        // active until the 0.3 s clip ends.
        Engine.Run(0.6f);
        Assert.Equal(new[] { "hide", "hide" }, anim.Triggers);
        Assert.True(go.activeSelf);
        Engine.Run(0.3f);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void GenericDialogStartsHiddenShowsInsideAndHidesOutside()
    {
        GameObject go = Inactive("Dialog");
        RectTransform rect = go.AddComponent<RectTransform>();
        GenericDialog dialog = Make<GenericDialog>(go, "outside", new Vector2(0, -900), "inside", new Vector2(0, 100));
        go.SetActive(true);
        Engine.Frame();
        // After its first frame the dialog has switched itself off.
        Assert.False(go.activeSelf);

        dialog.Show();
        Engine.Frame();
        Assert.True(go.activeSelf);
        Assert.Equal(new Vector2(0, 100), rect.anchoredPosition);
        dialog.Hide();
        // Hide acts at once, without a frame: the object is off and already back at the outside
        // position.
        Assert.False(go.activeSelf);
        Assert.Equal(new Vector2(0, -900), rect.anchoredPosition);
    }

    [Fact]
    public void RoomsListClearsOldRowsWhenShownAndScalesOutWhenHidden()
    {
        GameObject go = Inactive("Rooms");
        ScrollRect scroll = Child<ScrollRect>(go);
        scroll.content = Child<RectTransform>(scroll.gameObject);
        // One stale row under the content before Show; Assert.Empty later enumerates the content
        // transform's children.
        Child<RoomListItem>(scroll.content.gameObject);
        RoomsController rooms = Make<RoomsController>(go, "rooms", scroll);
        go.SetActive(true);
        Engine.Frame();
        Assert.False(go.activeSelf);

        rooms.Show();
        Engine.Run(0.3f);
        Assert.Empty(scroll.content);
        Assert.Equal(Vector3.one, go.transform.localScale);
        rooms.Hide();
        Engine.Run(0.1f);
        Assert.True(go.transform.localScale.x < 1f);
        Engine.Run(0.2f);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void ValueNoticeSumsChangesAndHidesFiveSecondsAfterTheLast()
    {
        GameObject go = Inactive("FeetNotification");
        TMP_Text text = Child<TextMeshProUGUI>(go);
        InfoValueNotification notice = Make<InfoValueNotification>(go, "_addedText", text);
        go.SetActive(true);
        Engine.Frame();
        notice.NotifyChange(3, 13);
        Assert.Equal("+3", text.text);
        Engine.Run(1f);
        // Changes 1 s apart add up: +3 then +2 shows +5.
        notice.NotifyChange(2, 15);
        Assert.Equal("+5", text.text);

        Engine.Run(4.5f);
        // At 4.5 s after the last change the text still shows; at 5.1 s it is hidden, so each
        // change restarts the five seconds.
        Assert.True(text.gameObject.activeSelf);
        Engine.Run(0.6f);
        Assert.False(text.gameObject.activeSelf);
        notice.NotifyChange(-4, 11);
        // The first change after hiding starts a new sum, -4 and not +1.
        Assert.Equal("-4", text.text);

        // Turned off and on again while showing, the notice still hides in time and sums afresh.
        go.SetActive(false);
        go.SetActive(true);
        Engine.Run(5.1f);
        Assert.False(text.gameObject.activeSelf);
        notice.NotifyChange(1, 12);
        // Had the sum carried over, -4 + 1 would show -3.
        Assert.Equal("+1", text.text);
    }
}
