/*
 * A board item whose Destroy sets the game state to DESTROYING, sends an ItemDestroy message and
 * records its data. It then scales to zero over DESTROY_TIME and releases itself back to
 * ItemFactory.
 */
using DG.Tweening;
using UnityEngine;

namespace FruitGarden
{
    public class BottomItem : Item
    {
        public override void Release()
        {
            // Clears the square's link only while it still points at this item, so a different
            // item assigned there stays in place.
            if(square != null && square.BottomItem == this )
            {
                square.BottomItem = null;
            }

            destroying = false ;
                ItemFactory.Instance.Release(baseData.id, gameObject);
        }
        public override void Destroy(bool es = true, float delay = 0)
        {
            // The destroying flag makes repeated calls do nothing until Release clears it again.
            if (destroying)
                return;
            destroying = true ;
            LevelManager.Instance.GameState = GameState.DESTROYING;

           AppFacade.Instance.SendMessageCommand("ItemDestroy", this);
            LevelManager.Instance.AddItemDestroyData(baseData); 
            transform.DOScale(Vector3.zero, DESTROY_TIME).OnComplete(() => {
                Release();
            });
        }

    
    }
}
