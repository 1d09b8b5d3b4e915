/*
 * Tests the shop, whose first opening sets its tutorial and shows prices only after loading, and
 * where only a paid pack adds feet and keeps them over a restart. The tutorial controller's steps
 * are tested through Step, a step that records whether it ran and can refuse bunny damage.
 * StartWithSteps installs a hook that builds three such steps into the tutorial container and
 * clears it after the start, so other tests get the normal tutorial.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTutorialTests : EngineTest
{
    [Fact]
    public void ShopShowsPricesOnceReadyAndAddsFeetOnlyForAPaidPack()
    {
        GameData data = StartGame().gameDataSerializer.GetData();
        int feet = data.feet;
        GameScenes.ShopButton.onClick.Invoke();
        Engine.Run(0.3f);
        Assert.True(GameScenes.Shop.IsShown());
        Assert.True(GameScenes.ShopTutorial.IsShown());
        // Opening the shop is recorded in the save data at once.
        Assert.True(data.openedShop);
        Assert.True(GameScenes.ShopLoading.IsShown());

        Engine.Run(0.5f);
        Assert.False(GameScenes.ShopLoading.IsShown());
        // Prices appear in buy-button order once loading ends.
        Assert.Equal(new[] { "$0.99", "$1.99", "$4.99", "$9.99" },
            GameScenes.ShopBuyButtons.Select(b => b.GetComponentInChildren<TMPro.TMP_Text>().text));

        // Without PayForTests the purchase ends after loading and adds no feet.
        GameScenes.ShopBuyButtons[3].onClick.Invoke();
        Assert.True(GameScenes.ShopLoading.IsShown());
        Engine.Run(1.1f);
        Assert.False(GameScenes.ShopLoading.IsShown());
        Assert.Equal(feet, data.feet);

        // PayForTests is static, so it is reset in finally to keep later tests from paying.
        AppStore.PayForTests = true;
        try
        {
            GameScenes.ShopBuyButtons[2].onClick.Invoke();
            Engine.Run(1.1f);
        }
        finally
        {
            AppStore.PayForTests = false;
        }
        // Pack 2 pays out 50 feet.
        Assert.Equal(feet + 50, data.feet);

        Engine.Reset();
        data = StartGame().gameDataSerializer.GetData();
        // After a reset and new start, the feet come back from the save, and the second shop
        // opening skips the tutorial.
        Assert.Equal(feet + 50, data.feet);
        GameScenes.ShopButton.onClick.Invoke();
        Engine.Run(0.3f);
        Assert.False(GameScenes.ShopTutorial.IsShown());
    }

    private class Step : TutorialStep
    {
        public bool ran, refuseDamage;
        public override void RunStep() { ran = true; }
        public void End() { EndStep(); }
        public override bool AllowDamageBunny() { return !refuseDamage; }
    }

    /// <summary>
    /// Reassigned by the hook on each start, so it always holds the steps of the latest game.
    /// </summary>
    private static Step[] steps;

    private static GameController StartWithSteps()
    {
        // Only the middle step refuses bunny damage.
        GameScenes.TutorialSteps = container => steps = new[] { NewStep(container, false), NewStep(container, true), NewStep(container, false) };
        try
        {
            return StartGame();
        }
        finally
        {
            // Cleared in finally so a failed start does not leave the hook in place.
            GameScenes.TutorialSteps = null;
        }
    }

    private static Step NewStep(Transform container, bool refuseDamage)
    {
        GameObject go = new GameObject("Step");
        go.transform.SetParent(container, false);
        Step step = go.AddComponent<Step>();
        step.refuseDamage = refuseDamage;
        return step;
    }

    private static int HeartsAfterAHit(GameController game)
    {
        // The first bunny collider is hit against the floor, and the hearts found one frame later
        // are counted.
        Collider2D part = game.currentBunny.colliders[0];
        Engine.Contact(part, GameScenes.Floor, ContactPhase.Enter, part.transform.position, new Vector2(0f, 300f));
        Engine.Frame();
        return Object.FindObjectsOfType<HeartItem>().Length;
    }

    [Fact]
    public void TutorialRunsStepsInOrderResumesAfterRestartGatesDamageAndSkipEndsIt()
    {
        GameController game = StartWithSteps();
        TutorialController tutorial = Singleton<TutorialController>.Instance;
        Assert.Same(steps[0], tutorial.CurrentStep);
        Assert.True(steps[0].ran);
        Assert.False(steps[1].ran);
        game.gameDataSerializer.GetData().hasCurrentBunny = true;
        // Ending step 0 runs step 1 at once.
        steps[0].End();
        Assert.Same(steps[1], tutorial.CurrentStep);
        Assert.True(steps[1].ran);

        Engine.Reset();
        // After a restart step 0 does not run again; the tutorial resumes at step 1.
        game = StartWithSteps();
        tutorial = Singleton<TutorialController>.Instance;
        Assert.False(steps[0].ran);
        Assert.Same(steps[1], tutorial.CurrentStep);
        Assert.True(game.IsOnTutorial());
        // Step 1 refuses damage, so the hit drops no hearts.
        Assert.Equal(0, HeartsAfterAHit(game));

        GameScenes.SettingsButton.onClick.Invoke();
        Engine.Run(0.3f);
        Assert.True(GameScenes.SkipTutorial.gameObject.activeSelf);
        // Skip, shown under settings during the tutorial, ends it, and the same hit now drops one
        // heart.
        GameScenes.SkipTutorial.onClick.Invoke();
        Assert.False(game.IsOnTutorial());
        Assert.Equal(1, HeartsAfterAHit(game));

        Engine.Reset();
        // A later start stays off the tutorial, and none of the new steps runs.
        Assert.False(StartWithSteps().IsOnTutorial());
        Assert.DoesNotContain(steps, step => step.ran);
    }
}
