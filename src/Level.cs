/*
 * Drives one level button in a scrolling level map. It shows the level number, a lock or boss
 * badge and up to three stars, and on click asks the app to start that level. Awake caches the
 * child objects by path, so it must run before Refresh or the bigLevel setter. OnUpdate, called by
 * the loop scroll view, sets the level from the item index and calls Refresh, which works from
 * m_Level alone. The bigLevel setter instead derives the level from m_Level, pageNum and the new
 * bigLevel. LevelDebugMode shows every level unlocked in Refresh and skips the lock and star
 * update in the setter.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour, LoopScrollView.UILoopItem, System.IComparable<Level>
{
    /// <summary>
    /// Levels per page; RealLevel adds this once per page and adds 48 per bigLevel.
    /// </summary>
    public const int LEVEL_NUM = 16;

    [SerializeField]
    private int m_bigLevel;

    public int pageNum;

    [SerializeField]
    private int m_Level;

    private Button button;

    private Text numberText;

    [SerializeField]
    private Image levelObj;//关卡渲染物体

    private GameObject lockObj;

    private GameObject bossObj;

    private GameObject[] starObjs;

    private CanvasGroup canGroup;

    private Animation animation;

    public LevelPage father;

    private bool m_HideLevelOnLock;

    private Tween tweenDoFade;   

    /// <summary>
    /// Locked levels in this list show the boss badge instead of the lock.
    /// </summary>
    private List<int> BossLevelList = new List<int>() { 10,20,25,30,39,50,60,70,84,100,112
        ,121,136,148,162,174,180,186,192,200};

    public int index
    {
        get;
        private set;
    }

    public int level
    {
        get
        {
            return m_Level ;
        }
        set
        {
            m_Level = value;
        }
    }

    public bool IsLock
    {
        get
        {
            // Locked when past the current level from InitScript; this uses RealLevel, while
            // Refresh decides the lock from m_Level alone.
            return RealLevel > InitScript.GetCurrentLevel();
        }
    }

    public int RealLevel
    {
        get
        {
            // Example: m_Level 3, pageNum 1, bigLevel 2 gives 3 + 16 + 96 = 115.
            return m_Level + pageNum * LEVEL_NUM + m_bigLevel * 48;
        }
    }

    public int bigLevel
    {
        get
        {
            return m_bigLevel;
        }
        set
        {
            // Computed with the incoming value before it is stored, using the current m_Level and
            // pageNum.
            int realLevel = m_Level + pageNum * LEVEL_NUM + value * 48;
            numberText.text = realLevel.ToString();
            m_bigLevel = value;
            if (!LuaFramework.AppConst.LevelDebugMode)
            {
                if (realLevel > InitScript.GetCurrentLevel())
                {
                    if (BossLevelList.Contains(realLevel))
                    {
                        bossObj.SetActive(true);
                        lockObj.SetActive(false);
                    }
                    else
                    {
                        lockObj.SetActive(true);
                        bossObj.SetActive(false);
                    }
                    button.interactable = false;
                    // Each starObjs entry is the show child of a starN object, so two parents up
                    // is the Stars container, which is hidden as a whole for locked levels.
                    starObjs[0].transform.parent.parent.gameObject.SetActive(false);
                }
                else
                {
                    lockObj.SetActive(false);
                    bossObj.SetActive(false);
                    button.interactable = true;
                    starObjs[0].transform.parent.parent.gameObject.SetActive(true);
                }
                // Star n is shown when the count exceeds n - 1. Example: a count of 2 shows the
                // first two stars and hides the third. The first three entries must exist.
                int starCount = InitScript.GetStarCount(realLevel);
                bool active = starCount > 0 ? true : false;
                starObjs[0].SetActive(active);
                active = starCount > 1 ? true : false;
                starObjs[1].SetActive(active);
                active = starCount > 2 ? true : false;
                starObjs[2].SetActive(active);
            }
        }
    }

    private void Awake()
    {
        numberText = transform.Find("level/number").GetComponent<Text>();
        lockObj = transform.Find("level/lock").gameObject;
        bossObj = transform.Find("level/boss").gameObject;
        button = transform.Find("level").GetComponent<Button>();
        button.onClick.AddListener(OnButtonClick);
        canGroup = GetComponent<CanvasGroup>();
        animation = GetComponent<Animation>();
        // The tween is kept paused and not auto-killed, so the same 0.2 second fade to full
        // opacity can be replayed instead of being discarded by DOTween once it completes.
        tweenDoFade = canGroup.DOFade(1, 0.2f);
        tweenDoFade.Pause();
        tweenDoFade.SetAutoKill(false);
        Transform starTF = transform.Find("level/Stars");
        starObjs = new GameObject[starTF.childCount];
        for(int i = 0; i < starTF.childCount; i++)
        {
            // Child i of Stars is looked up by name as star(i + 1)/show.
            starObjs[i] = starTF.Find("star" + (i + 1) + "/show").gameObject;
        }

        // Expects a LevelPage two levels up the hierarchy; without one, clicks are never blocked.
        father = transform.parent.parent.GetComponent<LevelPage>();
    }

    private void OnButtonClick()
    {
        // Clicks are ignored while the page is tweening.
        if (father != null && father.Tweening)
        {
            return;
        }
        GlobalDelegate.OnButtonClick();
        // Sends RealLevel, with its page and bigLevel offsets, not the displayed number.
        AppFacade.Instance.SendMessageCommand("StartGame", RealLevel);
    }

    public void Refresh()
    {
        // Shows the level within a block of 40: 41 shows 1, 40 and 80 show 40, and 0 shows 0.
        int refLevel = m_Level % 40;
        if (refLevel == 0 && m_Level != 0) refLevel = 40;
        numberText.text = refLevel.ToString();
        if (!LuaFramework.AppConst.LevelDebugMode)
        {
            if (m_Level > InitScript.GetCurrentLevel())
            {
                if (BossLevelList.Contains(m_Level))
                {
                    bossObj.SetActive(true);
                    lockObj.SetActive(false);
                }
                else
                {
                    lockObj.SetActive(true);
                    bossObj.SetActive(false);
                }
                // Locked levels also hide the level image itself.
                levelObj.enabled = false;
                button.interactable = false;
                starObjs[0].transform.parent.parent.gameObject.SetActive(false);
            }
            else
            {
                levelObj.enabled = true;
                lockObj.SetActive(false);
                bossObj.SetActive(false);
                button.interactable = true;
                starObjs[0].transform.parent.parent.gameObject.SetActive(true);
            }
            int starCount = InitScript.GetStarCount(m_Level);
            bool active = starCount > 0 ? true : false;
            starObjs[0].SetActive(active);
            active = starCount > 1 ? true : false;
            starObjs[1].SetActive(active);
            active = starCount > 2 ? true : false;
            starObjs[2].SetActive(active);
        } else
        {
            // In debug mode the level is always unlocked, but the stars still follow the saved
            // counts.
            levelObj.enabled = true;
            lockObj.SetActive(false);
            bossObj.SetActive(false);
            button.interactable = true;
            int starCount = InitScript.GetStarCount(m_Level);
            bool active = starCount > 0 ? true : false;
            starObjs[0].SetActive(active);
            active = starCount > 1 ? true : false;
            starObjs[1].SetActive(active);
            active = starCount > 2 ? true : false;
            starObjs[2].SetActive(active);
        }
    }

    public void OnUpdate(int index, GameObject item, object userdata)
    {
        this.index = index;
        // The view's index is zero-based, while levels are one-based.
        m_Level = index + 1;
        Refresh();
    }

    public void DoFade021()
    {
        // Plays the default clip of the cached Animation component.
        animation.Play();
    }

    public void SetAlpha(float value)
    {
        // Does nothing when no CanvasGroup has been cached, as before Awake.
        if(canGroup == null)
        {
            return;
        }
        canGroup.alpha = value;
    }

    public int CompareTo(Level other)
    {
        // Orders by m_Level ascending; it returns 1 only when this level is higher, and -1
        // otherwise, equal levels included.
        if (this.m_Level > other.m_Level)
        {
            return 1;
        }
        return -1;
    }

    public void OnIndex()
    {
        
    }
}
