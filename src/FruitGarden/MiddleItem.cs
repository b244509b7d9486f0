using DG.Tweening;
using UnityEngine;

namespace FruitGarden
{
    /// <summary>
    /// The coloured piece; the guide makes it pulse as a hint.
    /// </summary>
    public class MiddleItem : Item
    {
        Tweener tips;

        public override void ShowTips()
        {
            StopTips();
            tips = transform.DOScale(Vector3.one * 1.2f, 0.5f).SetLoops(-1);
        }

        public override void StopTips()
        {
            if (tips == null)
            {
                return;
            }
            tips.Kill();
            tips = null;
            transform.localScale = Vector3.one;
        }
    }
}
