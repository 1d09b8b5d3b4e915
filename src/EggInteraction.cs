using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the inputs for the chocolate egg interaction
/// </summary>
public class EggInteraction : Interaction
{
    [SerializeField] CrackStep[] steps;
    [SerializeField] GameObject eggGO;
    [SerializeField] GameObject eggPiecesGO;
    [SerializeField] ParticleSystem explosionPS;

    [Serializable]
    class CrackStep
    {
        public GameObject eggCrack;
        public GameObject eggPiece;
        public void SetActive(bool active)
        {
            eggCrack.SetActive(active);
            eggPiece.SetActive(active);
        }
    }

    AudioManager audioManager;
    GameController gameController;

    public Action onEggInteractionFinished;

    public static Vector3 EggFinalPosition = new Vector3(0.0f, -7.65f, 0.0f) ;

    private bool inputEnabled;
    int currentStep = -1;

    bool alive;

    void Start()
    {
        audioManager = Singleton<AudioManager>.Instance;
    }

    /// <summary>
    /// Sets up and places the egg only when not alive; calling again while alive just reactivates
    /// it without resetting cracks or position.
    /// </summary>
    public void Spawn( Vector2 position )
    {
        // If egg wasn't created yet set it up
        if( !alive )
        {
            alive = true;
            if( gameController == null )
                gameController = Singleton<GameController>.Instance;
            gameController.bunniesController.SetBackpackEggVisible( false );

            transform.position = position;
            Reset();
        }

        gameObject.SetActive( true );                

        // If egg isn't in position already, add a spawn animation
        if( transform.position != EggFinalPosition )
        {
            // iTween calls FinishedMovingAnimation by name on completion, so renaming it leaves
            // input disabled.
            iTween.MoveTo( gameObject, iTween.Hash( "delay", 1.0f, "time", 0.8f, 
                "position", EggFinalPosition, "oncomplete", "FinishedMovingAnimation", "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            FinishedMovingAnimation();
        }
        
    }

    public void Hide()
    {
        gameObject.SetActive(false);       
    }

    /// <summary>
    /// Enable inputs after spawing is finished
    /// </summary>
    void FinishedMovingAnimation()
    {
        inputEnabled = true;
    }

    public override void OnInputDown()
    {
        // With four steps, taps are accepted while currentStep is -1 to 2, revealing indices 0 to
        // 3; this also keeps currentStep++ inside the array.
        if (currentStep > steps.Length-2 || !inputEnabled ) // It needs an extra step to control the last crack state
            return;

        currentStep++;
        steps[currentStep].SetActive(true);

        // Stopping first keeps rapid taps from stacking punch rotations on the egg.
        iTween.Stop(eggGO);
        iTween.PunchRotation( eggGO , iTween.Hash( "time", 0.4f, "z", 40.0f) );
        
        // If it is the last crack, play the explosion ps after the cracking sound
        if (currentStep == steps.Length-1)
        {
            StartCoroutine( PlayPSAndContinue() );
        }
        else
        {
            audioManager.PlaySFXClip(AudioManager.EGG_CRACK, true, 1f);
        }

    }
    IEnumerator PlayPSAndContinue()
    {            
        AudioClip eggCrackingAudioClip = audioManager.FindSFX(AudioManager.EGG_CRACKING);
        audioManager.PlaySFXClip( eggCrackingAudioClip );
        // The burst waits for the whole cracking clip before the particles play.
        yield return new WaitForSeconds(eggCrackingAudioClip.length);
        explosionPS.Play();
        yield return new WaitForSeconds(0.1f);
        eggGO.SetActive(false);
        eggPiecesGO.SetActive(false);
        yield return new WaitForSeconds(1.0f);
        gameController.bunniesController.SetBackpackEggVisible(true);

        gameObject.SetActive(false);     
        // Trigger a finish on the interaction   
        alive = false;
        // alive is cleared before the callback so a handler can Spawn a fresh egg.
        if (onEggInteractionFinished != null)
        {
            onEggInteractionFinished();
        }
    }

    /// <summary>
    /// Visible state of the egg for reinstantiation
    /// </summary>
    void Reset()
    {
        // -1 means no crack is shown; the first tap reveals step 0.
        currentStep = -1;
        inputEnabled = false;
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(false);
        }
        eggGO.SetActive(true);
        eggPiecesGO.SetActive(true);
    }




}
