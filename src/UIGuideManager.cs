using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Guides the player through a sequence of buttons: each step waits until its object exists,
/// then, with the finger on it, until its button is clicked, and then the next step starts.
/// </summary>
public class UIGuideManager : MonoBehaviour
{
    public class UIGuideInfo
    {
        public string[] sequence;
    }

    public static UIGuideManager main { get; private set; }

    public bool IsFinish { get; private set; }

    void Awake()
    {
        main = this;
        IsFinish = true;
    }

    public void Guide(UIGuideInfo info)
    {
        IsFinish = false;
        StartCoroutine(GuideSequence(info));
    }

    IEnumerator GuideSequence(UIGuideInfo info)
    {
        foreach (string path in info.sequence)
        {
            GameObject target = GameObject.Find(path);
            while (target == null)
            {
                yield return null;
                target = GameObject.Find(path);
            }

            bool clicked = false;
            UnityAction onClick = () => clicked = true;
            Button button = target.GetComponent<Button>();
            button.onClick.AddListener(onClick);
            GameObject finger = Instantiate(Resources.Load<GameObject>("Prefabs/Finger"), target.transform);
            while (!clicked)
            {
                yield return null;
            }
            button.onClick.RemoveListener(onClick);
            Destroy(finger);
        }
        IsFinish = true;
    }
}
