/*
 * Pages live in one static table keyed by class name. ShowPage<T> creates a page on first request.
 * On first show it instantiates the view from delegateSyncLoadUI under a root object named after
 * its UIType and calls Awake once; every show then calls Active and Refresh. A HideOther page
 * deactivates and records the active Normal pages when it becomes active. Its Hide reactivates the
 * recorded ones that were not hidden on their own in between. ClosePage only calls Hide, and a
 * page never shown has nothing to close.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PribeZa.UI
{
    public enum UIType
    {
        Normal,
        Fixed,
        PopUp,
    }

    public enum UIMode
    {
        DoNothing,
        HideOther,
    }

    public enum UICollider
    {
        None,
        Normal,
    }

    /// <summary>
    /// Base of every page: one instance per page class, its view loaded from "UI/<class name>" on
    /// first show and put under the root object of its UIType.
    /// </summary>
    public abstract class TTUIPage : IView
    {
        public const float HIDE_TIME = 0.2f;
        public const float TWEEN_SPEED = 0.3f;

        /// <summary>
        /// Must be set before the first ShowPage; it gets a path such as "UI/GiftPage", and a
        /// result that is not a GameObject leaves the prefab null.
        /// </summary>
        public static Func<string, Object> delegateSyncLoadUI;

        static Dictionary<string, TTUIPage> m_allPages = new Dictionary<string, TTUIPage>();
        public static Dictionary<string, TTUIPage> allPages { get { return m_allPages; } }

        public UIType type;
        public UIMode mode;
        public GameObject gameObject;
        public Transform transform;
        protected string[] m_MessageList;

        /// <summary>
        /// Stays true while a HideOther page has deactivated this one, unlike activeSelf; Hide
        /// reads it to decide what to restore.
        /// </summary>
        bool shown;
        // Normal pages that a HideOther page hid, shown again when it hides.
        List<TTUIPage> hiddenPages = new List<TTUIPage>();

        public TTUIPage(UIType type, UIMode mod, UICollider col)
        {
            this.type = type;
            this.mode = mod;
        }

        public virtual void Awake(GameObject go) { }

        public virtual void Refresh() { }

        public virtual void OnMessage(IMessage message) { }

        public virtual void Active()
        {
            gameObject.SetActive(true);
            shown = true;
            if (mode != UIMode.HideOther) return;
            foreach (var page in allPages.Values)
            {
                // Fixed and PopUp pages are left alone; a Normal page already inactive is not
                // recorded, so showing again does not record it twice.
                if (page != this && page.type == UIType.Normal && page.isActive())
                {
                    page.gameObject.SetActive(false);
                    hiddenPages.Add(page);
                }
            }
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
            shown = false;
            foreach (var page in hiddenPages)
            {
                if (page.shown) page.gameObject.SetActive(true);
            }
            hiddenPages.Clear();
        }

        public bool isActive()
        {
            return gameObject != null && gameObject.activeSelf;
        }

        public static void ShowPage<T>() where T : TTUIPage, new()
        {
            string name = typeof(T).Name;
            TTUIPage page;
            if (!allPages.TryGetValue(name, out page))
            {
                page = new T();
                allPages[name] = page;
            }
            if (page.gameObject == null)
            {
                GameObject prefab = delegateSyncLoadUI("UI/" + name) as GameObject;
                GameObject go = Object.Instantiate(prefab, GetRoot(page.type));
                page.gameObject = go;
                page.transform = go.transform;
                page.Awake(go);
            }
            page.Active();
            page.Refresh();
        }

        public static void ClosePage<T>() where T : TTUIPage, new()
        {
            TTUIPage page;
            if (allPages.TryGetValue(typeof(T).Name, out page))
            {
                ClosePage(page);
            }
        }

        public static void ClosePage(TTUIPage target)
        {
            target.Hide();
        }

        static Transform GetRoot(UIType type)
        {
            // UIType.PopUp gives "PopUpRoot"; a root missing from the scene is created empty.
            string name = type + "Root";
            GameObject root = GameObject.Find(name);
            if (root == null) root = new GameObject(name);
            return root.transform;
        }
    }
}
