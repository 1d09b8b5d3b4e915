using UnityEngine;

/// <summary>
/// A bullet that explodes, once, when it hits or when something forces it to.
/// </summary>
public class Bomb : DestroyOnHit
{
    private bool exploded;

    void Awake()
    {
        // Dropped rather than shot, a bomb has no shooter to tell of its hit.
        OnHit = delegate { };
    }

    protected override void Hit(bool isPlayer, GameObject target, Collision2D coll, bool forced = false, bool silent = false)
    {
        // Both sides of a contact can set it off in the same step; the bomb goes off only once.
        if (exploded) return;

        exploded = true;
        Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.BOMB, true, 1f);

        base.Hit(isPlayer, target, coll, forced, silent);
    }

    public void ForceExplode(GameObject target)
    {
        ForceHit(target);
    }
}
