/*
 * Celebrates finding a bunny. Show levels the bunny up and saves it first, then reads the new
 * level to choose between a first-discovery view and a "found another" view. A first discovery
 * fills in level, hearts and feet straight away and logs an event through FacebookManager; a
 * repeat find runs a coroutine that counts each stat up from the previous level's value. A
 * BunnyCamera renders the bunny while the panel is open. After hiding, the camera is turned off
 * and GameController revives the bunny. The glow image spins for the panel's whole life.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewBunnyPanel : PopupDialog
{
	[SerializeField]
	private TMP_Text bunnywithName;

	[SerializeField]
	private Image bunnyTypeImage;

	[SerializeField]
	private GameObject glowGO;

	[SerializeField]
	private ParticleSystem starParticleSystem;
	
	[SerializeField]
	private TMP_Text title;
	[SerializeField]
	private TMP_Text heartsText;
	[SerializeField]
	private Color defaultHeartsTextColor;

	[SerializeField]
	private TMP_Text levelText;
	[SerializeField]
	private Color defaultLevelTextColor;

	[SerializeField]
	private TMP_Text feetText;
	[SerializeField]
	private Color defaultFeetTextColor;

	[SerializeField]
	private ParticleSystem newAttributesPS;
	[SerializeField]
	private Color newAttributesTextColor;

	[SerializeField]
	private GameObject closeButtonGO, shareButtonGO;

	[SerializeField]
	private BunnyCamera bunnyCamera;

	[SerializeField]
	private RectTransform bunnyImageTrans;

	private Coroutine levelUpCoroutine;

	private Bunny newBunnyPrefab;

	// hack
	private GameController gameController;

	protected override void OnStart()
	{
		// iTween's RotateBy amounts are full turns, so this spins the glow one turn every 4
		// seconds, forever.
		iTween.RotateBy(glowGO, iTween.Hash("z", 1f, "time", 4f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
	}

	public void Show(Bunny bunnyPrefab)
	{
		newBunnyPrefab = bunnyPrefab;

		gameController = Singleton<GameController>.Instance;
		// The level-up and save must come before the level checks below, because a level of 1
		// after levelling is how a first find is recognised.
		gameController.LevelUpBunny(newBunnyPrefab);
		gameController.SaveCurrentBunny(newBunnyPrefab);

		bunnywithName.text = bunnyPrefab.fullName;
		bunnyTypeImage.color = gameController.GetColorForBunny(newBunnyPrefab);

		// Colors and scales are reset here because BeforeHide can stop the animation partway
		// through, leaving a text highlighted and enlarged.
		levelText.color = defaultLevelTextColor;
		levelText.rectTransform.localScale = Vector2.one;

		heartsText.color = defaultHeartsTextColor;
		heartsText.rectTransform.localScale = Vector2.one;

		feetText.color = defaultFeetTextColor;
		feetText.rectTransform.localScale = Vector2.one;

		bunnyCamera.TurnOn(newBunnyPrefab, bunnyImageTrans);

		Show();
		Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.NEW_BUNNY, false, 1f);

		if (gameController.bunniesData.GetLevel(newBunnyPrefab) == 1)
		{
			title.text = "You discovered";

			heartsText.text = gameController.GetTotalHeartsFromBunny(newBunnyPrefab, -1).ToString();
			levelText.text = gameController.bunniesData.GetLevel(newBunnyPrefab).ToString();
			feetText.text = gameController.GetFeetRewardFromBunny(newBunnyPrefab, -1).ToString();

			Singleton<FacebookManager>.Instance.Log("fb_new_bunnywith", 1f,
				new System.Collections.Generic.Dictionary<string, object>() { { "fb_bunnywith", newBunnyPrefab.fullName } });
		}
		else
		{
			title.text = "You found another";

			int level = gameController.bunniesData.GetLevel(newBunnyPrefab);
			// For a bunny now at level 3, the animation starts from the level-2 values and ends at
			// the level-3 values.
			int initHearts = gameController.GetTotalHeartsFromBunny(newBunnyPrefab, level - 1);
			int targetHearts = gameController.GetTotalHeartsFromBunny(newBunnyPrefab, level);
			int initFeet = gameController.GetFeetRewardFromBunny(newBunnyPrefab, level - 1);
			int targetFeet = gameController.GetFeetRewardFromBunny(newBunnyPrefab, level);

			// animate
			levelUpCoroutine = StartCoroutine(DoLevelUpAnimation(level - 1, level,
				initHearts, targetHearts,
				initFeet, targetFeet));
		}
	}

	/// <summary>
	/// Runs for about 5 seconds, one step after another: a 1 s wait, the level highlighted for 1 s,
	/// then hearts and feet each counting up over 2 s. newAttributesPS moves to whichever text is
	/// changing.
	/// </summary>
	private IEnumerator DoLevelUpAnimation(int initLevel, int targetLevel,
		int initHearts, int targetHearts,
		int initFeet, int targetFeet)
	{
		heartsText.text = initHearts.ToString();
		levelText.text = initLevel.ToString();
		feetText.text = initFeet.ToString();

		yield return new WaitForSeconds(1f);

		// animate level
		levelText.color = newAttributesTextColor;
		levelText.rectTransform.localScale = Vector2.one * 1.2f;

		newAttributesPS.transform.position = levelText.transform.position;
		newAttributesPS.Play();

		levelText.text = targetLevel.ToString();

		yield return new WaitForSeconds(1f);
		newAttributesPS.Stop();
		levelText.color = defaultLevelTextColor;
		levelText.rectTransform.localScale = Vector2.one;

		// animate hearts
		heartsText.color = newAttributesTextColor;
		heartsText.rectTransform.localScale = Vector2.one * 1.2f;

		newAttributesPS.transform.position = heartsText.transform.position;
		newAttributesPS.Play();

		float time = 2f;
		float elapsedTime = 0f;
		while (elapsedTime < time)
		{
			elapsedTime += Time.unscaledDeltaTime;
			// Lerp clamps t to 1, so the last frame cannot overshoot. For example, going from 10
			// to 20 hearts, the text reads 15 at 1 s.
			heartsText.text = Mathf.Round(Mathf.Lerp(initHearts, targetHearts, elapsedTime / time)).ToString();
			yield return null;
		}
		heartsText.text = targetHearts.ToString();

		newAttributesPS.Stop();
		heartsText.color = defaultHeartsTextColor;
		heartsText.rectTransform.localScale = Vector2.one;

		// animate feet
		feetText.color = newAttributesTextColor;
		feetText.rectTransform.localScale = Vector2.one * 1.2f;

		newAttributesPS.transform.position = feetText.transform.position;
		newAttributesPS.Play();

		time = 2f;
		elapsedTime = 0f;
		while (elapsedTime < time)
		{
			elapsedTime += Time.unscaledDeltaTime;
			feetText.text = Mathf.Round(Mathf.Lerp(initFeet, targetFeet, elapsedTime / time)).ToString();
			yield return null;
		}
		feetText.text = targetFeet.ToString();

		newAttributesPS.Stop();
		feetText.color = defaultFeetTextColor;
		feetText.rectTransform.localScale = Vector2.one;
	}

	public void OnPressedShare()
	{
		string findText = "I've found a";
		string bunnyResultText = string.Format("Found myself a Bunnywith {0}!", newBunnyPrefab.fullName);

		gameController.bunnywithShareController.ShareImageForBunnywith(newBunnyPrefab, bunnyResultText, findText);

		// facebook log
		if (newBunnyPrefab != null)
		{
			Singleton<FacebookManager>.Instance.Log("fb_click_share_bunnywith", 1f,
				new System.Collections.Generic.Dictionary<string, object>() { { "fb_bunnywith", newBunnyPrefab.fullName } });
		}
	}

	protected override void BeforeHide()
	{
		// Stops the count-up so it does not keep writing text while the panel hides.
		if (levelUpCoroutine != null)
			StopCoroutine(levelUpCoroutine);
		newAttributesPS.Stop();
	}

	protected override void AfterHide()
	{
		bunnyCamera.TurnOff();
		// Runs only after the hide completes, so the revive through GameController happens once
		// the panel is gone.
		gameController.ReviveBunnyFromPrefab(newBunnyPrefab);
	}

	public void SetActionButtonsVisible(bool visible)
	{
		closeButtonGO.SetActive(visible);
		shareButtonGO.SetActive(visible);
	}
}
