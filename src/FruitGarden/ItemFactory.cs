using System.Collections.Generic;
using UnityEngine;

namespace FruitGarden
{
    /// <summary>
    /// Makes board items from the item view and keeps released ones in a pool per item id.
    /// </summary>
    public class ItemFactory : MonoBehaviour
    {
        public static ItemFactory Instance { get; private set; }

        [SerializeField]
        private GameObject itemPrefab;

        private Dictionary<int, Stack<GameObject>> pool = new Dictionary<int, Stack<GameObject>>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Items on layer 0 of ItemInfo are bottom items, the rest coloured pieces.
        /// </summary>
        public Item Create(BaseItemData data)
        {
            Stack<GameObject> stack;
            GameObject go;
            if (pool.TryGetValue(data.id, out stack) && stack.Count > 0)
            {
                go = stack.Pop();
            }
            else
            {
                go = Instantiate(itemPrefab, transform);
                if (Data.ItemInfos[data.id].layer == 0) go.AddComponent<BottomItem>();
                else go.AddComponent<MiddleItem>();
            }
            Item item = go.GetComponent<Item>();
            item.baseData = data;
            go.name = SpriteName(data.id, data.color);
            go.GetComponent<SpriteRenderer>().sprite = GetItemSprite(data.id, data.color);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            return item;
        }

        public void Release(int id, GameObject go)
        {
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            if (!pool.ContainsKey(id)) pool[id] = new Stack<GameObject>();
            pool[id].Push(go);
        }

        public Sprite GetItemSprite(int id, int color)
        {
            return Resources.Load<Sprite>("Items/" + SpriteName(id, color));
        }

        /// <summary>
        /// Items with several sprites (one a colour) add the colour: "fruit_2".
        /// </summary>
        private string SpriteName(int id, int color)
        {
            ItemInfo info = Data.ItemInfos[id];
            return info.spriteCnt > 1 ? info.spriteName + "_" + color : info.spriteName;
        }
    }
}
