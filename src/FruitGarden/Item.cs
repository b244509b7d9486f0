using DG.Tweening;
using UnityEngine;

namespace FruitGarden
{
    /// <summary>
    /// A board item on a square; the factory makes and pools it.
    /// </summary>
    public class Item : MonoBehaviour
    {
        public static string[] COLOR = { "red", "orange", "yellow", "green", "blue", "purple" };
        public const float DESTROY_TIME = 0.2f;

        public Square square;
        public BaseItemData baseData;
        protected bool destroying;

        /// <summary>
        /// Counts the item, scales it out and gives it back to the factory.
        /// </summary>
        public virtual void Destroy(bool es = true, float delay = 0)
        {
            if (destroying)
            {
                return;
            }
            destroying = true;
            StopTips();
            LevelManager.Instance.AddItemDestroyData(baseData);
            transform.DOScale(Vector3.zero, DESTROY_TIME).OnComplete(() => { Release(); });
        }

        public virtual void Release()
        {
            if (square != null && square.MiddleItem == this)
            {
                square.MiddleItem = null;
            }
            square = null;
            destroying = false;
            ItemFactory.Instance.Release(baseData.id, gameObject);
        }

        public virtual void ShowTips()
        {
        }

        public virtual void StopTips()
        {
        }
    }
}
