using System;
using System.Collections;
using UnityEngine;

namespace Mirelix
{
    /// <summary>
    /// Shows or hides its window: at once for time 0, else after time seconds; then calls done.
    /// </summary>
    public class GuiFader_v2 : MonoBehaviour
    {
        public void FadeIn(float time, Action done)
        {
            gameObject.SetActive(true);
            if (time > 0f) StartCoroutine(Wait(time, done));
            else if (done != null) done();
        }

        public void FadeOut(float time, Action done)
        {
            if (time > 0f && gameObject.activeInHierarchy)
            {
                StartCoroutine(Wait(time, () => { gameObject.SetActive(false); if (done != null) done(); }));
                return;
            }
            gameObject.SetActive(false);
            if (done != null) done();
        }

        IEnumerator Wait(float time, Action done)
        {
            yield return new WaitForSeconds(time);
            if (done != null) done();
        }
    }
}
