// Stand-in for the iTween animation library: Hash, and ScaleTo that scales over the given time.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float duration, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var s = target.transform.localScale;
        // Only x, y, z and time are read; real iTween also honors keys such as delay and easetype.
        float Get(string k, float d) => args.ContainsKey(k) ? System.Convert.ToSingle(args[k]) : d;
        var tween = target.AddComponent<iTween>();
        tween.from = s;
        tween.to = new Vector3(Get("x", s.x), Get("y", s.y), Get("z", s.z));
        tween.duration = Get("time", 1);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.localScale = Vector3.Lerp(from, to, duration > 0 ? elapsed / duration : 1);
        if (elapsed >= duration) Destroy(this);
    }
}
