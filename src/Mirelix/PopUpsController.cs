/*
 * Base behaviour for a pop-up that fades in and out through the required GuiFader_v2. OpenHandler
 * refreshes the content and fades in, then enables the buttons, marks the window shown and calls
 * the open delegate. CloseWindow disables the buttons first and fades out, then CloseHandler
 * clears the flag and calls the close delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Mirelix
{
    [RequireComponent(typeof(GuiFader_v2))]
    public class PopUpsController : MonoBehaviour, IPopUp
    {
        /// <summary>
        /// Set true only once the fade-in completes and false only once the fade-out completes, so
        /// during a fade it keeps its previous value.
        /// </summary>
        bool showed = false;

        Action<GameObject> openD;
        Action<GameObject> closeD;

        #region IPopUp implementation

        public void CloseWindow()
        {
            SetControlActivity(false);
            GetComponent<GuiFader_v2>().FadeOut(0.0f, () => { CloseHandler(); });
        }

        public void CloseHandler()
        {
            showed = false;
            if (closeD != null) closeD(gameObject);
        }

        public void OpenHandler()
        {
            RefreshWindow();
            GetComponent<GuiFader_v2>().FadeIn(0.0f, () =>
           {
               SetControlActivity(true);
               showed = true;
               if (openD != null) openD(gameObject);
           });
        }

        public void SetControlActivity(bool activity)
        {
            // Called without arguments, GetComponentsInChildren skips inactive children, so
            // buttons under disabled objects keep their state.
            Button[] bts = GetComponentsInChildren<Button>();
            for (int i = 0; i < bts.Length; i++)
            {
                bts[i].interactable = activity;
            }
        }

        public bool IsShowed()
        {
            return showed;
        }

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void PopUpInit(Action<GameObject> openDel, Action<GameObject> closeDel)
        {
            // A null argument becomes a no-op delegate; until PopUpInit runs both fields are null,
            // which the handlers' null checks cover.
            if (openDel != null) openD = openDel; else openD = (GameObject gameObject) => { };
            if (closeDel != null) closeD = closeDel; else closeD = (GameObject gameObject) => { };
        }

        public virtual void RefreshWindow() { }
        #endregion
    }
}
