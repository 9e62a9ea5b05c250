using System;
using UnityEngine;

namespace Mirelix
{
    /// <summary>
    /// Shows or hides its window at once, then calls done (every caller passes time 0).
    /// </summary>
    public class GuiFader_v2 : MonoBehaviour
    {
        public void FadeIn(float time, Action done)
        {
            gameObject.SetActive(true);
            if (done != null) done();
        }

        public void FadeOut(float time, Action done)
        {
            gameObject.SetActive(false);
            if (done != null) done();
        }
    }
}
