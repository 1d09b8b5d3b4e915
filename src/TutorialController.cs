using UnityEngine;

/// <summary>
/// Runs the scene's tutorial steps in order from the saved step until the tutorial is completed.
/// </summary>
public class TutorialController : Singleton<TutorialController>
{
	[SerializeField]
	private TutorialStep[] steps = new TutorialStep[0];
	[SerializeField]
	private TutorialArrow arrow = null;

	private GameController gameController;
	private TutorialStep currentStep;

	public TutorialArrow Arrow
	{
		get { return arrow; }
	}

	/// <summary>
	/// The step that runs now; null when none does.
	/// </summary>
	public TutorialStep CurrentStep
	{
		get { return currentStep; }
	}

	public bool IsRunning
	{
		get { return currentStep != null; }
	}

	void Start()
	{
		gameController = Singleton<GameController>.Instance;
		GameData data = gameController.gameDataSerializer.GetData();
		if (!data.tutorialCompleted && data.tutorialStep < steps.Length)
		{
			RunStep(data.tutorialStep);
		}
	}

	void RunStep(int index)
	{
		currentStep = steps[index];
		currentStep.onEnd = OnStepEnd;
		currentStep.Init();
		currentStep.RunStep();
	}

	/// <summary>
	/// Saves the next step and runs it; after the last one the tutorial is completed.
	/// </summary>
	void OnStepEnd()
	{
		currentStep.onEnd = null;
		currentStep = null;

		GameData data = gameController.gameDataSerializer.GetData();
		data.tutorialStep++;
		if (data.tutorialStep >= steps.Length)
		{
			data.tutorialCompleted = true;
		}
		gameController.gameDataSerializer.Save();

		if (!data.tutorialCompleted)
		{
			RunStep(data.tutorialStep);
		}
	}

	/// <summary>
	/// Force-ends the current step and marks the tutorial completed for good.
	/// </summary>
	public void Skip()
	{
		if (currentStep != null)
		{
			TutorialStep step = currentStep;
			step.onEnd = null;
			currentStep = null;
			step.ForceEnd();
		}

		GameData data = Singleton<GameController>.Instance.gameDataSerializer.GetData();
		data.tutorialCompleted = true;
		Singleton<GameController>.Instance.gameDataSerializer.Save();
	}
}
