using UnityEngine;
using UnityEngine.EventSystems;

namespace FruitGarden
{
    /// <summary>
    /// One cell of the board: a bottom item under a coloured piece; clicks go to LevelManager.
    /// </summary>
    public class Square : MonoBehaviour, IPointerClickHandler
    {
        public int row;
        public int col;
        public ItemRandomCreator creator;   // draws the pieces that come in here

        [SerializeField]
        private GameObject mask;

        public bool Interactable { get; set; }
        public Item MiddleItem { get; set; }
        public BottomItem BottomItem { get; set; }

        /// <summary>
        /// Puts the square on the "Guide" layer, drawn by the guide camera above the mask.
        /// </summary>
        public void DoGuide()
        {
            SetLayer(LayerMask.NameToLayer("Guide"));
        }

        public void ResetGuide()
        {
            SetLayer(LayerMask.NameToLayer("Default"));
        }

        public void UpdateMask()
        {
            mask.SetActive(MiddleItem != null);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            LevelManager.Instance.OnSquareClick(this);
        }

        private void SetLayer(int layer)
        {
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }
    }
}
