// Stand-in for the third-party iTween tween script: ScaleTo only, eased linearly.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, elapsed;

    // "time" (default 1 s) and the "x", "y", "z" target scale; a missing axis keeps its scale.
    // Scale is always local here, as "isLocal" asks.
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        Vector3 s = target.transform.localScale;
        tween.from = s;
        tween.to = new Vector3(Arg(args, "x", s.x), Arg(args, "y", s.y), Arg(args, "z", s.z));
        tween.time = Arg(args, "time", 1);
    }

    static float Arg(Hashtable args, string key, float fallback) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
        transform.localScale = Vector3.Lerp(from, to, t);
        if (t >= 1)
        {
            Destroy(this);
        }
    }
}
