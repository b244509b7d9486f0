/*
 * An OutItem subclass with a public Direction and empty, overridable OnInternalAcross and
 * OnExternalAcross hooks taking an Item.
 */
using UnityEngine;

namespace FruitGarden
{
    public class Bar : OutItem
    {

        public int  Direction;

        void Start()
        {

        }

        public virtual void OnInternalAcross(Item item)
        {

        }

        public virtual void OnExternalAcross(Item item)
        {

        }



    }
}
