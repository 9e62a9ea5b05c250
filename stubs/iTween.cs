// Stand-in for iTween: PunchScale, a scale punch that dies away and ends at the scale it started from.
using System;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 start, amount;
    float time, elapsed;

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        if (target == null) return;
        iTween tween = target.AddComponent<iTween>();
        tween.start = target.transform.localScale;
        tween.amount = amount;
        tween.time = time;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = time > 0 ? Math.Min(elapsed / time, 1f) : 1f;
        transform.localScale = start + amount * (MathF.Sin(k * MathF.PI * 4f) * (1f - k));
        if (k >= 1f) Destroy(this);
    }
}
