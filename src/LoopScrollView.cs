using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list view: one item object per data element under the scroll rect's content, copied from the
/// item prefab; spare items are hidden.
/// </summary>
public class LoopScrollView : MonoBehaviour
{
    public interface UILoopItem
    {
        void OnUpdate(int index, GameObject item, object userdata);
        void OnIndex();
    }

    [SerializeField]
    GameObject itemPrefab;

    List<GameObject> items = new List<GameObject>();

    public void Data(IList data)
    {
        Transform content = GetComponent<ScrollRect>().content;
        for (int i = 0; i < data.Count; i++)
        {
            if (i == items.Count)
            {
                items.Add(Instantiate(itemPrefab, content));
            }
            GameObject item = items[i];
            item.SetActive(true);
            item.GetComponent<UILoopItem>().OnUpdate(i, item, data[i]);
        }
        for (int i = data.Count; i < items.Count; i++)
        {
            items[i].SetActive(false);
        }
    }
}
