// Stands in for iTween, the tweening asset: each call adds an iTween component to its target that
// runs the tween over frames in Update (scaled time, or unscaled with "ignoretimescale") and then
// removes itself. Only the calls and keys the game uses: MoveTo, RotateTo, RotateBy, ValueTo,
// PunchPosition, PunchRotation, Stop, StopByName; keys position, x, y, z, rotation, from, to, time,
// delay, islocal, easetype, looptype, name, ignoretimescale, onupdate(target), oncomplete(target).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuart,
        easeOutBack,
        easeInExpo
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private enum Kind
    {
        Move,
        RotateTo,
        RotateBy,
        Value,
        PunchPosition,
        PunchRotation
    }

    private Kind kind;
    private Hashtable args;
    private string tweenName;
    private float time = 1f;
    private float delay;
    private float elapsed;
    private bool isLocal;
    private bool ignoreTimeScale;
    private bool begun;
    private bool stopped;
    private bool backward;
    private EaseType? easeType;
    private LoopType loopType = LoopType.none;

    private Vector3 from;
    private Vector3 to;
    // The punch offset currently applied, taken back off before the next one goes on.
    private Vector3 applied;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.RotateTo, args);
    }

    /// <summary>Amounts are whole turns: z 1 is one full turn.</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, Kind.RotateBy, args);
    }

    /// <summary>Sends onupdate the value between from and to each frame.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Value, args);
    }

    public static void PunchPosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.PunchPosition, Hash("amount", amount, "time", time));
    }

    /// <summary>Amounts in degrees.</summary>
    public static void PunchRotation(GameObject target, Hashtable args)
    {
        Launch(target, Kind.PunchRotation, args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Dispose();
        }
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.tweenName == name)
            {
                tween.Dispose();
            }
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.tweenName = args["name"] as string;
        if (args.Contains("time")) tween.time = Convert.ToSingle(args["time"]);
        if (args.Contains("delay")) tween.delay = Convert.ToSingle(args["delay"]);
        if (args.Contains("islocal")) tween.isLocal = (bool)args["islocal"];
        if (args.Contains("ignoretimescale")) tween.ignoreTimeScale = (bool)args["ignoretimescale"];
        if (args.Contains("easetype")) tween.easeType = (EaseType)args["easetype"];
        if (args.Contains("looptype")) tween.loopType = (LoopType)args["looptype"];
    }

    /// <summary>A punch stopped part-way takes its offset back off.</summary>
    private void Dispose()
    {
        stopped = true;
        if (kind == Kind.PunchPosition) transform.localPosition -= applied;
        if (kind == Kind.PunchRotation) transform.localEulerAngles -= applied;
        applied = Vector3.zero;
        Destroy(this);
    }

    /// <summary>Takes the start values once the delay is over; a newer move or rotation on the
    /// same object replaces a running one.</summary>
    private void Begin()
    {
        begun = true;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.begun && !other.stopped && other.SameChannel(kind))
            {
                other.Dispose();
            }
        }

        switch (kind)
        {
            case Kind.Move:
                from = isLocal ? transform.localPosition : transform.position;
                to = args.Contains("position") ? (Vector3)args["position"] : from;
                to = Axes(to);
                break;
            case Kind.RotateTo:
                from = isLocal ? transform.localEulerAngles : transform.eulerAngles;
                to = Axes(args.Contains("rotation") ? (Vector3)args["rotation"] : from);
                // The shorter way round on each axis.
                to = from + new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
                break;
            case Kind.RotateBy:
                from = isLocal ? transform.localEulerAngles : transform.eulerAngles;
                to = from + Axes(Vector3.zero) * 360f;
                break;
            case Kind.Value:
                from = new Vector3(Convert.ToSingle(args["from"]), 0, 0);
                to = new Vector3(Convert.ToSingle(args["to"]), 0, 0);
                break;
            default:
                to = args.Contains("amount") ? (Vector3)args["amount"] : Axes(Vector3.zero);
                break;
        }
    }

    private bool SameChannel(Kind other)
    {
        if (kind == Kind.Move) return other == Kind.Move;
        if (kind == Kind.RotateTo || kind == Kind.RotateBy) return other == Kind.RotateTo || other == Kind.RotateBy;
        return false;
    }

    private Vector3 Axes(Vector3 v)
    {
        if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    void Update()
    {
        if (stopped) return;

        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!begun)
        {
            delay -= dt;
            if (delay > 0) return;
            dt = -delay;
            Begin();
        }

        elapsed += dt;
        float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(backward ? 1f - p : p);
        if (p < 1f) return;

        // One leg done: a loop starts over, a ping-pong turns round, and oncomplete goes each time.
        if (loopType == LoopType.none)
        {
            Dispose();
        }
        else
        {
            elapsed = 0;
            if (loopType == LoopType.pingPong) backward = !backward;
        }

        if (args.Contains("oncomplete"))
        {
            GameObject receiver = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            receiver.SendMessage((string)args["oncomplete"]);
        }
    }

    private void Apply(float p)
    {
        if (kind == Kind.PunchPosition || kind == Kind.PunchRotation)
        {
            // Three swings that die away, back to nothing at the end.
            Vector3 offset = to * (Mathf.Sin(p * Mathf.PI * 6f) * (1f - p));
            if (kind == Kind.PunchPosition)
                transform.localPosition += offset - applied;
            else
                transform.localEulerAngles += offset - applied;
            applied = offset;
            return;
        }

        Vector3 value = from + (to - from) * Ease(p);
        switch (kind)
        {
            case Kind.Move:
                if (isLocal) transform.localPosition = value;
                else transform.position = value;
                break;
            case Kind.Value:
                if (args.Contains("onupdate"))
                {
                    GameObject receiver = args.Contains("onupdatetarget") ? (GameObject)args["onupdatetarget"] : gameObject;
                    receiver.SendMessage((string)args["onupdate"], value.x);
                }
                break;
            default:
                if (isLocal) transform.localEulerAngles = value;
                else transform.eulerAngles = value;
                break;
        }
    }

    private float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuart:
                return 1f - (float)Math.Pow(1f - t, 4);
            case EaseType.easeOutBack:
                // Overshoots a little past the end before settling on it.
                const float s = 1.70158f;
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.easeInExpo:
                return t <= 0f ? 0f : (float)Math.Pow(2, 10f * (t - 1f));
            default:
                // No easetype given: a fast start that slows into the end.
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10f * t);
        }
    }
}
