using PribeZa.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chapter of 40 levels on the home page; its chapter is its sibling order. Its button opens
/// the level grid of the chapter.
/// </summary>
public class BigLevel : MonoBehaviour
{
    const int LEVEL_COUNT = 40;

    Button button;
    Text starsText;
    GameObject lockObj;

    int Chapter
    {
        get { return transform.GetSiblingIndex(); }
    }

    void Awake()
    {
        button = transform.Find("Button").GetComponent<Button>();
        starsText = transform.Find("Stars/Text").GetComponent<Text>();
        lockObj = transform.Find("Lock").gameObject;
        button.onClick.AddListener(OnClick);
    }

    public void Refresh()
    {
        int stars = InitScript.GetStarCountByChapter(Chapter, LEVEL_COUNT);
        starsText.text = stars + "/" + LEVEL_COUNT * 3;
        bool locked = Chapter * LEVEL_COUNT + 1 > InitScript.GetCurrentLevel();
        lockObj.SetActive(locked);
        button.interactable = !locked;
    }

    void OnClick()
    {
        GlobalDelegate.OnButtonClick();
        SmallLevelPage.iBigLevel = Chapter;
        TTUIPage.ClosePage<GameMainPage>();
        TTUIPage.ShowPage<SmallLevelPage>();
    }
}
