// Stand-in for the iTween tweening library: a component added to the tweened object that moves,
// scales or interpolates a value over game time (Time.deltaTime, or unscaled time when
// "ignoretimescale" is passed), with easing, delay, "time" or "speed", loops, "name", and
// "onupdate"/"oncomplete" messages sent by name with SendMessage (no receiver required).
// Hash keys are read without regard to letter case ("easetype" and "easeType" both work).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// This is only part of iTween's ease list; names the library has, such as spring or
    /// easeInOutQuart, make Enum.Parse in Setup throw ArgumentException here.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeOutBack, easeOutBounce
    }

    public enum LoopType { none, loop, pingPong }

    private enum Kind { Move, Scale, Value }

    public string _name = "";

    private Kind kind;
    private Hashtable args;
    /// <summary>
    /// Starts at linear, while iTween defaults to easeOutExpo, so tweens that pass no easetype move
    /// differently here.
    /// </summary>
    private EaseType easeType = EaseType.linear;
    private LoopType loopType = LoopType.none;
    private float delay;
    private float duration = 1f;
    private float speed;
    private bool useSpeed;
    private bool isLocal;
    private bool ignoreTimeScale;
    private bool running;
    private bool stopped;
    private float elapsed;
    private object from;
    private object to;

    // ---- building the argument table ----

    /// Pairs of key and value into a table; keys are kept lower-case.
    public static Hashtable Hash(params object[] args)
    {
        // For an odd count, iTween logs an error and returns null; this stub throws instead.
        if (args.Length % 2 != 0)
        {
            throw new ArgumentException("iTween.Hash needs key and value pairs, got an odd count: " + args.Length);
        }
        Hashtable table = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            table[Key(args[i])] = args[i + 1];
        }
        return table;
    }

    private static string Key(object key)
    {
        return key.ToString().ToLowerInvariant();
    }

    // ---- starting and stopping ----

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    /// Stops every tween in the scene.
    public static void Stop()
    {
        foreach (iTween tween in FindObjectsOfType<iTween>())
        {
            tween.Halt();
        }
    }

    /// Stops every tween running with this "name".
    public static void StopByName(string name)
    {
        foreach (iTween tween in FindObjectsOfType<iTween>())
        {
            if (tween._name == name)
            {
                tween.Halt();
            }
        }
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target), "iTween: no object to tween");
        }
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry e in args)
        {
            clean[Key(e.Key)] = e.Value;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(kind, clean);
    }

    private void Setup(Kind kind, Hashtable args)
    {
        this.kind = kind;
        this.args = args;
        _name = args.ContainsKey("name") ? (string)args["name"] : "";
        delay = GetFloat("delay", 0f);
        isLocal = GetBool("islocal", false);
        ignoreTimeScale = GetBool("ignoretimescale", false);
        if (args.ContainsKey("easetype"))
        {
            object e = args["easetype"];
            easeType = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
        }
        if (args.ContainsKey("looptype"))
        {
            object l = args["looptype"];
            loopType = l is LoopType ? (LoopType)l : (LoopType)Enum.Parse(typeof(LoopType), l.ToString(), true);
        }
        if (args.ContainsKey("speed") && !args.ContainsKey("time"))
        {
            useSpeed = true;
            speed = GetFloat("speed", 1f);
        }
        else
        {
            duration = GetFloat("time", 1f);
        }
    }

    private void Halt()
    {
        if (stopped)
        {
            return;
        }
        stopped = true;
        Destroy(this);
    }

    // ---- running ----

    private void Update()
    {
        if (stopped)
        {
            return;
        }
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!running)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return;
            }
            dt = -delay;
            Begin();
        }
        elapsed += dt;
        float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
        Apply(Evaluate(easeType, t));
        if (stopped || t < 1f)
        {
            return;
        }
        switch (loopType)
        {
            case LoopType.loop:
                elapsed = 0f;
                break;
            case LoopType.pingPong:
                object swap = from;
                from = to;
                to = swap;
                elapsed = 0f;
                break;
            default:
                stopped = true;
                Destroy(this);
                Send("oncomplete", "oncompletetarget", "oncompleteparams", null);
                break;
        }
    }

    /// Reads the start values when the delay is over, and stops older tweens of the same kind on
    /// this object so the newest one wins.
    private void Begin()
    {
        running = true;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.kind == kind && other.running && !other.stopped)
            {
                other.Halt();
            }
        }
        switch (kind)
        {
            case Kind.Move:
                from = isLocal ? transform.localPosition : transform.position;
                // Only the "position" key is read; iTween also accepts separate "x", "y" and "z"
                // values, which here leave position null and make the cast in TargetPosition
                // throw.
                to = TargetPosition();
                break;
            case Kind.Scale:
                from = transform.localScale;
                // Likewise, only "scale" is read; iTween's "x", "y", "z" form makes this cast
                // throw here.
                to = args["scale"] is Transform ts ? ts.localScale : (Vector3)args["scale"];
                break;
            case Kind.Value:
                // iTween's ValueTo logs an error and does not start without "from", "to" and
                // "onupdate"; here a missing from or to is read as null, which Convert.ToSingle in
                // Lerp turns into 0.
                from = args["from"];
                to = args["to"];
                break;
        }
        if (useSpeed)
        {
            float distance = Distance(from, to);
            duration = speed > 0f ? distance / speed : 0f;
        }
    }

    private Vector3 TargetPosition()
    {
        object p = args["position"];
        if (p is Transform t)
        {
            return isLocal ? t.localPosition : t.position;
        }
        if (p is GameObject g)
        {
            return isLocal ? g.transform.localPosition : g.transform.position;
        }
        return (Vector3)p;
    }

    private void Apply(float e)
    {
        object value = Lerp(from, to, e);
        switch (kind)
        {
            case Kind.Move:
                if (isLocal)
                {
                    transform.localPosition = (Vector3)value;
                }
                else
                {
                    transform.position = (Vector3)value;
                }
                break;
            case Kind.Scale:
                transform.localScale = (Vector3)value;
                break;
        }
        Send("onupdate", "onupdatetarget", "onupdateparams", kind == Kind.Value ? value : null);
    }

    /// Sends the message named under `key` to its target (this object by default). ValueTo sends
    /// the current value; otherwise the "...params" entry, if any, goes along.
    private void Send(string key, string targetKey, string paramsKey, object value)
    {
        if (!args.ContainsKey(key) || args[key] == null)
        {
            return;
        }
        GameObject target = args.ContainsKey(targetKey) && args[targetKey] is GameObject g ? g : gameObject;
        if (target == null)
        {
            return;
        }
        object arg = value ?? (args.ContainsKey(paramsKey) ? args[paramsKey] : null);
        if (arg != null)
        {
            target.SendMessage((string)args[key], arg, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage((string)args[key], SendMessageOptions.DontRequireReceiver);
        }
    }

    // ---- values ----

    private static object Lerp(object a, object b, float t)
    {
        switch (a)
        {
            case Vector3 va:
                return va + ((Vector3)b - va) * t;
            case Vector2 v2:
                return v2 + ((Vector2)b - v2) * t;
            case Color ca:
                Color cb = (Color)b;
                return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
            default:
                // Rect values, which iTween's ValueTo supports, are not handled and fall through
                // to here, where Convert.ToSingle throws.
                float fa = Convert.ToSingle(a);
                return fa + (Convert.ToSingle(b) - fa) * t;
        }
    }

    private static float Distance(object a, object b)
    {
        switch (a)
        {
            case Vector3 va:
                return ((Vector3)b - va).magnitude;
            case Vector2 v2:
                return ((Vector2)b - v2).magnitude;
            case Color:
                return 1f;
            default:
                return Math.Abs(Convert.ToSingle(b) - Convert.ToSingle(a));
        }
    }

    private float GetFloat(string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private bool GetBool(string key, bool fallback)
    {
        return args.ContainsKey(key) ? Convert.ToBoolean(args[key]) : fallback;
    }

    /// The eased fraction for t in 0..1.
    private static float Evaluate(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                float u = t - 1f;
                return 1f + u * u * ((s + 1f) * u + s);
            case EaseType.easeOutBounce: return Bounce(t);
            default: return t;
        }
    }

    private static float Bounce(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
