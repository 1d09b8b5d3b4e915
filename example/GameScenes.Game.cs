/*
 * Builds the main scene's egg speed-up dialog and a separate debug canvas, and keeps each in a
 * static field so code outside this class can reach it. The ray prefab is made first because the
 * dialog's rayPrefab field takes it. The debug canvas is made through Root, so it stays inactive
 * until the main scene's closing Activate call switches it on with the rest.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The main scene's egg speed-up panel, with the button that opens it (its close button is made with
/// the other popups'), and the debug panel.
/// </summary>
public static partial class GameScenes
{
    public static EggSpeedupPanel Speedup;
    public static DebugUIController DebugUI;
    public static AudioMixer Mixer;

    private static void BuildGameParts(Transform ui)
    {
        GameObject ray = Prefab("Ray", typeof(SpriteRenderer));
        // The ray flies at half scale on both axes. Feet use 0.6 for the same field, so rays look
        // slightly smaller in flight.
        RayItem rayPrefab = Add<RayItem>(ray, ("_trans", ray.transform), ("flyingScale", Vector2.one * 0.5f));

        Speedup = Dialog<EggSpeedupPanel>(ui, "EggSpeedupPanel");
        Transform p = Speedup.transform;
        // The two time buttons sit 250 pixels either side of the centre on one row, and Finish
        // sits alone 200 pixels below them.
        Button half = At(Btn(p, "HalfAnHour"), -250f, -300f), full = At(Btn(p, "OneHour"), 250f, -300f), finish = At(Btn(p, "Finish"), 0f, -500f);
        // The one-hour option costs twice the half-hour one, 10 against 5. Each button has its own
        // Cost text as a child, which the panel receives separately.
        Set(Speedup, ("_halfBonusCost", 5), ("_fullBonusCost", 10), ("_heartsText", Text(p, "Hearts")), ("_heartsProgressBar", Bar(p, "HeartsBar")),
            ("_halfAnHourButtonCostText", Text(half.transform, "Cost")), ("_oneHourButtonCostText", Text(full.transform, "Cost")),
            ("_halfAnHourButton", half), ("_oneHourButton", full), ("_finishButton", finish), ("_finishCostText", Text(finish.transform, "Cost")),
            ("rayPrefab", rayPrefab));
        Btn(ui, "EggSpeedupButton").onClick.AddListener(Speedup.Show);

        GameObject debugGO = Root("DebugCanvas", typeof(RectTransform), typeof(Canvas));
        GameObject panel = Panel(debugGO.transform, "DebugPanel");
        DebugUI = Add<DebugUIController>(debugGO, ("panelGO", panel));
        Btn(debugGO.transform, "Toggle").onClick.AddListener(DebugUI.TogglePanel);
        Btn(panel.transform, "ResetItems").onClick.AddListener(DebugUI.DEBUGResetItems);
        Btn(panel.transform, "ResetBunnies").onClick.AddListener(DebugUI.DEBUGResetBunnies);
        Btn(panel.transform, "ResetRooms").onClick.AddListener(DebugUI.DEBUGResetRooms);
        Btn(panel.transform, "ResetTutorial").onClick.AddListener(DebugUI.DEBUGResetTutorial);
        // Every press adds a fixed 100 feet, because the amount is captured in the lambda rather
        // than read from any field.
        Btn(panel.transform, "AddFeet").onClick.AddListener(() => DebugUI.DEBUGAddFeet(100));
    }
}
