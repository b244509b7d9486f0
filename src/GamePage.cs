/*
 * Base for the game's pages; onHide fades a frame's CanvasGroup out before calling the callback,
 * or calls it at once without one.
 */
using System;
using DG.Tweening;
using FruitGarden;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.UI;

public class GamePage : TTUIPage
{
    public GamePage(UIType type, UIMode mod, UICollider col) : base(type, mod, col) { }

    protected void onHide(RectTransform frame, Action callback)
    {
        var canvasGroup = frame.GetComponent<CanvasGroup>();

        if (canvasGroup != null)
            canvasGroup.DOFade(0, HIDE_TIME).OnComplete(() =>
            {
                if (callback != null)
                    callback();

                // Alpha is reset after the callback so the frame is visible when shown again.
                canvasGroup.alpha = 1;
            });
        else if (callback != null)
            callback();
    }
}
