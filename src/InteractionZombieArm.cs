/*
 * An arm that plays a clicked animation with a bite sound when tapped, and claps with a
 * one-particle burst when a zombie fist weapon enters its trigger.
 */
using UnityEngine;

public class InteractionZombieArm : Interaction
{
    [SerializeField] private Animator animator;
    [SerializeField] private ParticleSystem highFivePS;
    private AudioManager audioManager;

    void Start()
    {
        audioManager = Singleton<AudioManager>.Instance;
    }

    public override void OnInputDown()
    {
        animator.SetTrigger("clicked");
        audioManager.PlaySFXClip(AudioManager.MONSTER_BITE, true, 1f);
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "WeaponZombieFist")
        {
            audioManager.PlaySFXClip(AudioManager.CLAP, true, 1f);
            // Each fist contact spawns a single particle.
            highFivePS.Emit(1);
        }
    }
}
