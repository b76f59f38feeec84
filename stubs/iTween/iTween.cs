// Stands in for the iTween plug-in: the tweens the game starts, run each Update over game time.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeInCubic, easeOutCubic, easeInOutCubic, easeInExpo, easeOutExpo, easeInBack, easeOutBack, easeOutElastic }
    public enum LoopType { none, pingPong }

    private static GameObject cameraFade;

    private Hashtable args;
    private string type;
    private float time, delay, wait, runningTime, percentage;
    private EaseType easeType;
    private LoopType loopType;
    private bool started, reverse, stopped;
    private float[] from, to, cur, last;
    private Vector3[] path;
    private Type valueKind;
    private AudioSource audioSource;

    // ------------------------------
    // Tweens
    // ------------------------------

    public static Hashtable Hash(params object[] _args)
    {
        Hashtable hash = new Hashtable(_args.Length / 2);
        // An odd number of arguments silently loses the last one here, whereas iTween logs an
        // error and returns null.
        for (int i = 0; i + 1 < _args.Length; i += 2) hash[_args[i]] = _args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject _target, Hashtable _args) { Launch(_target, Clean(_args), "value"); }

    public static void MoveTo(GameObject _target, Hashtable _args) { Launch(_target, Clean(_args), "move"); }

    public static void ScaleTo(GameObject _target, Hashtable _args) { Launch(_target, Clean(_args), "scale"); }

    public static void RotateTo(GameObject _target, Hashtable _args) { Launch(_target, Clean(_args), "rotate"); }

    public static void RotateAdd(GameObject _target, Hashtable _args) { Launch(_target, Clean(_args), "rotateadd"); }

    public static void ScaleFrom(GameObject _target, Hashtable _args)
    {
        _args = Clean(_args);
        Vector3 scale = _target.transform.localScale;
        _target.transform.localScale = Axes(_args, "scale", scale);
        _args["scale"] = scale;
        Launch(_target, _args, "scale");
    }

    public static void ColorTo(GameObject _target, Color _color, float _time)
    {
        ColorTo(_target, Hash("color", _color, "time", _time));
    }

    public static void ColorTo(GameObject _target, Hashtable _args)
    {
        _args = Clean(_args);
        // Children are always tweened too; an includechildren argument set to false is ignored,
        // unlike iTween, which then leaves the children alone.
        foreach (Transform child in _target.transform) ColorTo(child.gameObject, ChildArgs(_args));
        Launch(_target, _args, "color");
    }

    public static void ColorFrom(GameObject _target, Hashtable _args)
    {
        _args = Clean(_args);
        foreach (Transform child in _target.transform) ColorFrom(child.gameObject, ChildArgs(_args));
        Color color;
        if (GetColor(_target, out color))
        {
            SetColor(_target, ColorArgs(_args, color));
            _args["color"] = color;
        }
        Launch(_target, _args, "color");
    }

    public static void AudioTo(GameObject _target, Hashtable _args)
    {
        _args = Clean(_args);
        if (!_args.ContainsKey("easetype")) _args["easetype"] = EaseType.linear;
        Launch(_target, _args, "audio");
    }

    public static void Stop(GameObject _target)
    {
        foreach (iTween tween in _target.GetComponents<iTween>()) tween.Dispose();
    }

    public static void Stop(GameObject _target, bool _includechildren)
    {
        Stop(_target);
        if (_includechildren) foreach (Transform child in _target.transform) Stop(child.gameObject, true);
    }

    // the camera fade has no picture here: its object only times the fade
    public static GameObject CameraFadeAdd()
    {
        if (cameraFade == null) cameraFade = new GameObject("iTween Camera Fade");
        return cameraFade;
    }

    public static void CameraFadeFrom(float _amount, float _time)
    {
        if (cameraFade != null) ValueTo(cameraFade, Hash("from", _amount, "to", 0f, "time", _time));
    }

    // ------------------------------
    // Behaviour
    // ------------------------------

    void Update()
    {
        if (args == null) { Destroy(this); return; }    // a copy made by Instantiate has nothing to run
        if (stopped) return;
        // Always scaled game time: an ignoretimescale argument has no effect here, unlike iTween,
        // which then runs on real time.
        float dt = Time.deltaTime;
        if (wait > 0f) { wait -= dt; return; }
        if (!started)
        {
            started = true;
            ConflictCheck();
            if (stopped) return;
            Generate();
        }
        if (reverse ? percentage > 0f : percentage < 1f)
        {
            Apply();
            CallBack("onupdate", type == "value" ? Value() : null);
            runningTime += dt;
            float part = time > 0f ? runningTime / time : 1f;
            percentage = reverse ? 1f - part : part;
        }
        else Complete();
    }

    // ------------------------------
    // Running
    // ------------------------------

    static void Launch(GameObject _target, Hashtable _args, string _type)
    {
        iTween tween = _target.AddComponent<iTween>();
        tween.args = _args;
        tween.type = _type;
        // Only time sets the length; a speed argument is ignored, unlike iTween, which derives the
        // duration from speed and distance.
        tween.time = _args.ContainsKey("time") ? Num(_args["time"]) : 1f;
        tween.delay = tween.wait = _args.ContainsKey("delay") ? Num(_args["delay"]) : 0f;
        tween.easeType = _args["easetype"] is EaseType ease ? ease : EaseType.easeOutExpo;
        tween.loopType = _args["looptype"] is LoopType loop ? loop : LoopType.none;
    }

    // a running tween of the same kind gives way to a new one, unless both are the same
    void ConflictCheck()
    {
        if (type == "value") return;
        foreach (iTween item in GetComponents<iTween>())
        {
            if (item == this || item.stopped || !item.started || item.type != type) continue;
            if (SameArgs(item.args, args)) { Dispose(); return; }
            item.Dispose();
        }
    }

    void Generate()
    {
        Transform tr = transform;
        switch (type)
        {
            case "value":
                valueKind = args["from"] == null ? typeof(float) : args["from"].GetType();
                Set(Floats(args["from"]), Floats(args["to"]));
                break;
            case "move":
                // Moves in world space only: islocal, orienttopath and looktarget are ignored,
                // unlike iTween, which honours them.
                Vector3 pos = tr.position;
                if (args["path"] != null) { MakePath(pos); Set(new float[1], new float[] { 1f }); }
                else Set(Floats(pos), Floats(Axes(args, "position", pos)));
                break;
            case "scale":
                Set(Floats(tr.localScale), Floats(Axes(args, "scale", tr.localScale)));
                break;
            case "rotate":
                Vector3 angles = tr.eulerAngles;
                Vector3 end = Axes(args, "rotation", angles);
                Set(Floats(angles), Floats(new Vector3(Clerp(angles.x, end.x), Clerp(angles.y, end.y), Clerp(angles.z, end.z))));
                break;
            case "rotateadd":
                Set(new float[3], Floats(args["amount"] is Vector3 amount ? amount : Axes(args, "", Vector3.zero)));
                break;
            case "color":
                Color color;
                GetColor(gameObject, out color);
                Set(Floats(color), Floats(ColorArgs(args, color)));
                break;
            case "audio":
                audioSource = args["audiosource"] as AudioSource;
                if (audioSource == null) audioSource = GetComponent<AudioSource>();
                float volume = audioSource != null ? audioSource.volume : 0f;
                // Only volume is tweened; a pitch argument is ignored, unlike iTween's AudioTo,
                // which tweens pitch as well.
                Set(new float[] { volume }, new float[] { args.ContainsKey("volume") ? Num(args["volume"]) : volume });
                break;
        }
    }

    void Set(float[] _from, float[] _to)
    {
        from = _from;
        to = _to;
        cur = new float[_from.Length];
        last = new float[_from.Length];
    }

    void Apply()
    {
        float e = Ease(easeType, percentage);
        for (int i = 0; i < cur.Length; i++) cur[i] = from[i] + (to[i] - from[i]) * e;
        Transform tr = transform;
        switch (type)
        {
            case "move":
                tr.position = path != null ? Interp(cur[0]) : Vec(cur);
                break;
            case "scale":
                tr.localScale = Vec(cur);
                break;
            case "rotate":
                tr.rotation = Quaternion.Euler(Vec(cur));
                break;
            case "rotateadd":
                tr.Rotate(Vec(cur) - Vec(last));
                Array.Copy(cur, last, cur.Length);
                break;
            case "color":
                SetColor(gameObject, new Color(cur[0], cur[1], cur[2], cur[3]));
                break;
            case "audio":
                if (audioSource != null) audioSource.volume = cur[0];
                break;
        }
    }

    void Complete()
    {
        percentage = percentage > 0.5f ? 1f : 0f;
        Apply();
        if (type == "value") CallBack("onupdate", Value());
        if (loopType == LoopType.none) Dispose();
        else
        {
            reverse = !reverse;
            runningTime = 0f;
            wait = delay;
        }
        CallBack("oncomplete", args["oncompleteparams"]);
    }

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }

    // a callback is a method name sent to its target (or this object), or a delegate
    void CallBack(string _kind, object _value)
    {
        // Only onupdate and oncomplete ever reach here; onstart and its target and params are
        // ignored, unlike iTween, which calls onstart when the tween begins.
        object callback = args[_kind];
        if (callback == null || args.ContainsKey("ischild")) return;
        if (callback is Delegate action) { Invoke(action, _value); return; }
        object named = args[_kind + "target"];
        GameObject target = named == null ? gameObject : named as GameObject;
        if (target != null) target.SendMessage(callback.ToString(), _value, SendMessageOptions.DontRequireReceiver);
    }

    static void Invoke(Delegate _action, object _value)
    {
        ParameterInfo[] pars = _action.GetType().GetMethod("Invoke").GetParameters();
        object[] values = new object[pars.Length];
        if (pars.Length > 0) values[0] = Convert(_value, pars[0].ParameterType);
        try { _action.DynamicInvoke(values); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }

    static object Convert(object _value, Type _type)
    {
        if (_value != null && _type.IsInstanceOfType(_value)) return _value;
        if (_value is IConvertible && typeof(IConvertible).IsAssignableFrom(_type)) return System.Convert.ChangeType(_value, _type);
        return _type.IsValueType ? Activator.CreateInstance(_type) : null;
    }

    object Value()
    {
        if (valueKind == typeof(Vector2)) return new Vector2(cur[0], cur[1]);
        if (valueKind == typeof(Vector3)) return Vec(cur);
        if (valueKind == typeof(Color)) return new Color(cur[0], cur[1], cur[2], cur[3]);
        if (valueKind == typeof(Rect)) return new Rect(cur[0], cur[1], cur[2], cur[3]);
        return cur[0];
    }

    // ------------------------------
    // Helpers
    // ------------------------------

    // keys in lower case, int and double values as float, as the plug-in does
    static Hashtable Clean(Hashtable _args)
    {
        Hashtable clean = new Hashtable(_args.Count);
        foreach (DictionaryEntry item in _args)
        {
            object value = item.Value;
            if (value is int || value is double) value = System.Convert.ToSingle(value);
            clean[item.Key.ToString().ToLower()] = value;
        }
        return clean;
    }

    static float Num(object _value) { return System.Convert.ToSingle(_value); }

    static bool SameArgs(Hashtable _a, Hashtable _b)
    {
        if (_a.Count != _b.Count) return false;
        foreach (DictionaryEntry item in _b) if (!_a.ContainsKey(item.Key) || !Equals(_a[item.Key], item.Value)) return false;
        return true;
    }

    // the vector under _key, else _base with the x, y, z given
    static Vector3 Axes(Hashtable _args, string _key, Vector3 _base)
    {
        if (_args[_key] is Vector3 v) return v;
        if (_args[_key] is Vector2 v2) return v2;
        if (_args.ContainsKey("x")) _base.x = Num(_args["x"]);
        if (_args.ContainsKey("y")) _base.y = Num(_args["y"]);
        if (_args.ContainsKey("z")) _base.z = Num(_args["z"]);
        return _base;
    }

    static Color ColorArgs(Hashtable _args, Color _base)
    {
        if (_args["color"] is Color c) return c;
        if (_args.ContainsKey("r")) _base.r = Num(_args["r"]);
        if (_args.ContainsKey("g")) _base.g = Num(_args["g"]);
        if (_args.ContainsKey("b")) _base.b = Num(_args["b"]);
        if (_args.ContainsKey("a")) _base.a = Num(_args["a"]);
        return _base;
    }

    static Hashtable ChildArgs(Hashtable _args)
    {
        Hashtable copy = (Hashtable)_args.Clone();
        copy["ischild"] = true;
        return copy;
    }

    // the colour iTween tweens: a renderer's material colour, else a UI graphic's colour
    static bool GetColor(GameObject _target, out Color _color)
    {
        Renderer re = _target.GetComponent<Renderer>();
        Graphic gr = _target.GetComponent<Graphic>();
        _color = re != null ? re.material.color : gr != null ? gr.color : Color.white;
        return re != null || gr != null;
    }

    static void SetColor(GameObject _target, Color _color)
    {
        Renderer re = _target.GetComponent<Renderer>();
        if (re != null) { re.material.color = _color; return; }
        Graphic gr = _target.GetComponent<Graphic>();
        if (gr != null) gr.color = _color;
    }

    static float[] Floats(object _value)
    {
        if (_value is Vector2 v2) return new float[] { v2.x, v2.y };
        if (_value is Vector3 v3) return new float[] { v3.x, v3.y, v3.z };
        if (_value is Color c) return new float[] { c.r, c.g, c.b, c.a };
        if (_value is Rect r) return new float[] { r.x, r.y, r.width, r.height };
        return new float[] { _value == null ? 0f : Num(_value) };
    }

    static Vector3 Vec(float[] _f) { return new Vector3(_f[0], _f[1], _f[2]); }

    // the shortest turn from _start to _end, in degrees
    static float Clerp(float _start, float _end)
    {
        float diff = _end - _start;
        if (diff < -180f) return _start + diff + 360f;
        if (diff > 180f) return _start + diff - 360f;
        return _end;
    }

    // a Catmull-Rom spline through the current place and the path's points
    void MakePath(Vector3 _pos)
    {
        Vector3[] points = (Vector3[])args["path"];
        // The current position joins the path whenever it differs from the first point; a
        // movetopath argument of false is ignored, unlike iTween, where false leaves the current
        // position out of the path.
        bool plot = points[0] != _pos;
        int offset = plot ? 2 : 1;
        path = new Vector3[points.Length + offset + 1];
        if (plot) path[1] = _pos;
        Array.Copy(points, 0, path, offset, points.Length);
        int last = path.Length - 1;
        path[0] = path[1] + (path[1] - path[2]);
        path[last] = path[last - 1] + (path[last - 1] - path[last - 2]);
    }

    Vector3 Interp(float _t)
    {
        int sections = path.Length - 3;
        int p = Math.Max(0, Math.Min((int)Math.Floor(_t * sections), sections - 1));
        float u = _t * sections - p;
        Vector3 a = path[p], b = path[p + 1], c = path[p + 2], d = path[p + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    // share of the way done at _t (0..1) for each ease
    static float Ease(EaseType _ease, float _t)
    {
        if (_t <= 0f || _t >= 1f) return _t <= 0f ? 0f : 1f;
        switch (_ease)
        {
            case EaseType.easeInSine: return 1f - (float)Math.Cos(_t * Math.PI / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(_t * Math.PI / 2);
            case EaseType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * _t) - 1f);
            case EaseType.easeInCubic: return _t * _t * _t;
            case EaseType.easeOutCubic: _t -= 1f; return _t * _t * _t + 1f;
            case EaseType.easeInOutCubic:
                _t *= 2f;
                if (_t < 1f) return 0.5f * _t * _t * _t;
                _t -= 2f;
                return 0.5f * (_t * _t * _t + 2f);
            case EaseType.easeInExpo: return (float)Math.Pow(2, 10 * (_t - 1));
            case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * _t);
            case EaseType.easeInBack: return _t * _t * (2.70158f * _t - 1.70158f);
            case EaseType.easeOutBack: _t -= 1f; return _t * _t * (2.70158f * _t + 1.70158f) + 1f;
            case EaseType.easeOutElastic: return (float)(Math.Pow(2, -10 * _t) * Math.Sin((_t - 0.075) * 2 * Math.PI / 0.3)) + 1f;
            default: return _t;
        }
    }
}
