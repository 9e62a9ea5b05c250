/*
 * Contract for pop-up windows: opening and closing through handler callbacks, toggling control
 * activity, querying visibility and refreshing.
 */
using System;
using UnityEngine;

namespace Mirelix
{
    public interface IPopUp
    {
        void CloseWindow();
        void CloseHandler();
        void OpenHandler();
        void SetControlActivity(bool activity);
        bool IsShowed();
        GameObject getGameObject();
        void PopUpInit(Action<GameObject> openDel, Action<GameObject> closeDel);
        void RefreshWindow();
    }
}
