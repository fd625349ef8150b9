// Stand-in for the iTween tweening library, which can't be had here: a small working replacement
// with only the calls the game makes. A tween is a component on the target that moves it along a
// path, scales it or punches its scale over frames, then sends its "oncomplete" message.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, linear, spring, punch }

    private string _kind;
    private Hashtable _args;
    private float _elapsed, _delay, _duration = 1f, _length;
    private bool _begun;
    private Vector3 _from, _to;
    private Vector3[] _points;

    /// <summary>Pairs of name and value; names are not case sensitive.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Launch(target, "punch", Hash("amount", amount, "time", time));
    }

    private static void Launch(GameObject target, string kind, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._args = args;
        tween._delay = args.ContainsKey("delay") ? (float)args["delay"] : 0f;
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        if (_elapsed < _delay) return;
        if (!_begun) Begin();
        float p = _duration <= 0f ? 1f : Mathf.Clamp01((_elapsed - _delay) / _duration);
        Apply(Ease(p));
        if (p < 1f) return;
        Destroy(this);
        if (_args.ContainsKey("oncomplete")) SendMessage((string)_args["oncomplete"], SendMessageOptions.DontRequireReceiver);
    }

    private void Begin()
    {
        _begun = true;
        if (_args.ContainsKey("time")) _duration = (float)_args["time"];
        if (_kind == "move")
        {
            _points = new[] { transform.position }.Concat((Vector3[])_args["path"]).ToArray();
            for (int i = 1; i < _points.Length; i++) _length += Vector3.Distance(_points[i - 1], _points[i]);
            if (_args.ContainsKey("speed")) _duration = _length / (float)_args["speed"];
            return;
        }
        _from = transform.localScale;
        _to = (Vector3)_args[_kind == "scale" ? "scale" : "amount"];
    }

    private float Ease(float t)
    {
        // With no easetype the tween is linear, and spring and punch also fall through to linear
        // here, unlike the iTween library, which defaults to easeOutExpo and gives spring and
        // punch their own curves.
        var ease = _args.ContainsKey("easetype") ? (EaseType)_args["easetype"] : EaseType.linear;
        if (ease == EaseType.easeInQuad) return t * t;
        if (ease == EaseType.easeOutQuad) return 1f - (1f - t) * (1f - t);
        if (ease == EaseType.easeInOutQuad) return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        return t;
    }

    private void Apply(float e)
    {
        if (_kind == "scale") transform.localScale = Vector3.LerpUnclamped(_from, _to, e);
        else if (_kind == "punch") transform.localScale = e >= 1f ? _from : _from + _to * (Mathf.Sin(e * Mathf.PI * 4f) * (1f - e));
        else
        {
            float left = e * _length;
            for (int i = 1; i < _points.Length; i++)
            {
                float d = Vector3.Distance(_points[i - 1], _points[i]);
                if (left <= d || i == _points.Length - 1)
                {
                    transform.position = Vector3.Lerp(_points[i - 1], _points[i], d > 0f ? left / d : 1f);
                    return;
                }
                left -= d;
            }
        }
    }
}
