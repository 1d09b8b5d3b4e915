using UnityEngine;

/// <summary>
/// The room's touch toys: a drawer that slides, a door that swings, a letter that lights up and
/// a zombie arm that bites and, a trigger, gives a fist its high five.
/// </summary>
public static partial class GameScenes
{
    public static MoveOnTouch Drawer;
    public static TurnOnTouch Door;
    public static LetterInteraction Letter;
    public static InteractionZombieArm ZombieArm;

    private static void BuildTouchToys(Transform room)
    {
        Drawer = Add<MoveOnTouch>(Toy(room, "Drawer", new Vector2(-3f, 6f)), ("soundEffect", AudioManager.CLICK), ("moveDelta", new Vector2(1f, 0f)));
        Door = Add<TurnOnTouch>(Toy(room, "Door", new Vector2(3f, 6f)), ("turnAngle", 90f));
        GameObject letter = Toy(room, "Letter", new Vector2(-3f, 2f), typeof(Animator));
        Letter = Add<LetterInteraction>(letter, ("letterID", 3), ("animator", letter.GetComponent<Animator>()));
        GameObject arm = Toy(room, "ZombieArm", new Vector2(3f, 2f), typeof(Animator));
        Col(arm).isTrigger = true;
        ZombieArm = Add<InteractionZombieArm>(arm, ("animator", arm.GetComponent<Animator>()),
            ("highFivePS", Child(arm.transform, "HighFive", typeof(ParticleSystem)).GetComponent<ParticleSystem>()));
    }

    private static GameObject Toy(Transform room, string name, Vector2 position, params System.Type[] components)
    {
        GameObject go = With(Child(room, name, typeof(SpriteRenderer), typeof(BoxCollider2D)), components);
        go.transform.localPosition = position;
        return go;
    }
}
