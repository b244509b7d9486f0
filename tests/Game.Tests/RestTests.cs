/*
 * Tests parts of the game outside level play. These cover config loading against the JSON files
 * under Resources.Root/Config, the weighted pool of the random item generator (read by
 * reflection), byte order conversion, socket dispatch to Lua, and single UI components built on
 * new GameObjects. Each component test creates its objects, drives them with Player frames, clicks
 * or input, and destroys them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FruitGarden;
using LuaFramework;
using Newtonsoft.Json.Linq;
using PribeZa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("Game")]
public class RestTests
{
    static JObject Config(string name)
    {
        // name is given without the ".json" extension.
        return JObject.Parse(File.ReadAllText(Path.Combine(Resources.Root, "Config", name + ".json")));
    }

    [Fact]
    public void StartLoadsItemDataAndItemConfigs()
    {
        JObject info = Config("ItemInfo");
        // The property names in ItemInfo.json are integer ids. ItemInfos and ItemDatas must both
        // hold exactly those ids, compared in sorted order.
        Assert.Equal(info.Properties().Select(p => int.Parse(p.Name)).OrderBy(k => k), Data.ItemInfos.Keys.OrderBy(k => k));
        Assert.Equal(Data.ItemInfos.Keys.OrderBy(k => k), Data.ItemDatas.Keys.OrderBy(k => k));
        foreach (JProperty p in info.Properties())
        {
            int id = int.Parse(p.Name);
            Assert.Equal((string)p.Value["spriteName"], Data.ItemInfos[id].spriteName);
            Assert.Equal((int)p.Value["score"], Data.ItemInfos[id].score);
            Assert.Equal((int)p.Value["maxHP"], Data.ItemInfos[id].maxHP);
            Assert.Equal((string)p.Value["type"], Data.ItemDatas[id].type);
            Assert.Equal((int)p.Value["id"], Data.ItemDatas[id].id);
        }

        DataManager manager = AppFacade.Instance.GetManager<DataManager>("DataManager");
        JObject config = Config("ItemConfig");
        // ItemConfigs is keyed by the property names as strings.
        Assert.Equal(config.Properties().Select(p => p.Name).OrderBy(k => k), manager.ItemConfigs.Keys.OrderBy(k => k));
        foreach (JProperty p in config.Properties())
        {
            Assert.Equal((int)p.Value["code"], manager.ItemConfigs[p.Name].code);
            Assert.Equal((int)p.Value["colorCnt"], manager.ItemConfigs[p.Name].colorCnt);
        }
    }

    static GenData Gen(int id, int color, int probability)
    {
        return new GenData { itemData = new BaseItemData(id, color), Probability = probability };
    }

    /// <summary>
    /// The creator's pool as "id:color" -> slots.
    /// </summary>
    static Dictionary<string, int> Pool(List<GenData> list, int colorLimit)
    {
        ItemRandomCreator creator = new ItemRandomCreator(list, colorLimit);
        // Reads the private probabilityMap list, where each entry is one slot, and counts the
        // slots per "id:color".
        var map = (List<BaseItemData>)typeof(ItemRandomCreator)
            .GetField("probabilityMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(creator);
        return map.GroupBy(d => d.id + ":" + d.color).ToDictionary(g => g.Key, g => g.Count());
    }

    [Fact]
    public void GeneratorPoolFollowsWeightsColourLimitAndLeftover()
    {
        // In list order: a non-base entry spends budget; the overflowing entry is cut to what is left.
        Assert.Equal(new Dictionary<string, int> { ["8:0"] = 20, ["0:0"] = 70, ["0:1"] = 10 },
            Pool(new List<GenData> { Gen(8, 0, 20), Gen(0, 0, 70), Gen(0, 1, 50) }, 3));

        // A colour at or above the limit is dropped and spends nothing; 40 left over go to the
        // three unconfigured colours, 13 each (40 % 5 leaves no remainder).
        Assert.Equal(new Dictionary<string, int> { ["0:0"] = 30, ["0:1"] = 30, ["0:2"] = 13, ["0:3"] = 13, ["0:4"] = 13 },
            Pool(new List<GenData> { Gen(0, 5, 30), Gen(0, 0, 30), Gen(0, 1, 30) }, 5));

        // No entries: an even spread, and the remainder (100 % 3) adds one slot to every colour.
        Assert.Equal(new Dictionary<string, int> { ["0:0"] = 34, ["0:1"] = 34, ["0:2"] = 34 }, Pool(null, 3));

        // A draw comes from the pool only.
        UnityEngine.Random.InitState(7);
        ItemRandomCreator one = new ItemRandomCreator(new List<GenData> { Gen(0, 2, 100) }, 3);
        // With a pool of only colour 2, all 50 draws are colour 2.
        Assert.All(Enumerable.Range(0, 50).Select(i => one.GetRandomItemData()), d => Assert.Equal(2, d.color));
        ItemRandomCreator even = new ItemRandomCreator(null, 3);
        // With seed 7, 200 draws from the even pool produce all three colours.
        Assert.Equal(3, Enumerable.Range(0, 200).Select(i => even.GetRandomItemData().color).Distinct().Count());
    }

    [Fact]
    public void ConverterSwapsBytesForBigEndianOnly()
    {
        Assert.Equal(0x04030201, Converter.GetBigEndian(0x01020304));
        // The byte order is reversed even when the sign bit is set: 0xFF000080 becomes 0x800000FF.
        Assert.Equal(unchecked((int)0x800000FF), Converter.GetBigEndian(unchecked((int)0xFF000080)));
        Assert.Equal(0xDDCCBBAAu, Converter.GetBigEndian(0xAABBCCDDu));
        Assert.Equal((ushort)0x3412, Converter.GetBigEndian((ushort)0x1234));
        Assert.Equal(0x0807060504030201L, Converter.GetBigEndian(0x0102030405060708L));
        Assert.Equal(unchecked((long)0x80000000000000FFUL), Converter.GetBigEndian(unchecked((long)0xFF00000000000080UL)));
        // Doubles and floats are compared through their bytes from BitConverter.
        Assert.Equal(BitConverter.GetBytes(1.5).Reverse(), BitConverter.GetBytes(Converter.GetBigEndian(1.5)));
        Assert.Equal(BitConverter.GetBytes(1.5f).Reverse(), BitConverter.GetBytes(Converter.GetBigEndian(1.5f)));

        // GetLittleEndian returns every value unchanged. This matches the little-endian host that
        // the BitConverter comparisons above rely on.
        Assert.Equal(0x01020304, Converter.GetLittleEndian(0x01020304));
        Assert.Equal(0xAABBCCDDu, Converter.GetLittleEndian(0xAABBCCDDu));
        Assert.Equal((ushort)0x1234, Converter.GetLittleEndian((ushort)0x1234));
        Assert.Equal(1.5, Converter.GetLittleEndian(1.5));
    }

    [Fact]
    public void SocketMessageGoesToLuaAndNullBodyIsIgnored()
    {
        List<string> logs = new List<string>();
        Action<LogType, string> keep = (type, message) => logs.Add(message);
        // Captures every logged message. The finally block detaches the handler even when an
        // assert fails.
        Debug.Logged += keep;
        try
        {
            // A null body produces no log at all.
            AppFacade.Instance.SendMessageCommand(NotiConst.DISPATCH_MESSAGE, null);
            Assert.Empty(logs);
            ByteBuffer buffer = new ByteBuffer();
            AppFacade.Instance.SendMessageCommand(NotiConst.DISPATCH_MESSAGE, new KeyValuePair<int, ByteBuffer>(104, buffer));
            // The message id and buffer reach Lua's Network.OnSocket as a single log line.
            Assert.Equal(new[] { "Lua Network.OnSocket(104, " + buffer + ")" }, logs);
        }
        finally
        {
            Debug.Logged -= keep;
        }
    }

    static void SetField(object target, string name, object value)
    {
        // Looks up a public or non-public instance field on the runtime type, so private fields
        // such as m_LoginActive can be set.
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
    }

    [Fact]
    public void ButtonTransitionSetsTriggersInsteadOfTheButtonsTransition()
    {
        GameObject go = new GameObject("ButtonTransition");
        // The Button and the Animator read below come with ButtonTransition, and after one frame
        // the Button's own transition is None.
        go.AddComponent<ButtonTransition>();
        Button button = go.GetComponent<Button>();
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        Player.Frame();
        Assert.Equal(Selectable.Transition.None, button.transition);

        EventSystem.Click(go);
        // A click sets "Pressed" then "Clicked" and still calls onClick once.
        Assert.Equal(new[] { "Pressed", "Clicked" }, go.GetComponent<Animator>().Triggers);
        Assert.Equal(1, clicks);
        UnityEngine.Object.Destroy(go);
    }

    [Fact]
    public void JEventListenerPassesADragToTheHandlersBelowOnce()
    {
        GameObject back = new GameObject("Back");
        GameObject front = new GameObject("Front");
        front.transform.SetParent(back.transform);
        int backDrags = 0, frontDrags = 0;
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.Drag };
        entry.callback.AddListener(d => backDrags++);
        back.AddComponent<JEventListener>().triggers.Add(entry);
        entry = new EventTrigger.Entry { eventID = EventTriggerType.Drag };
        entry.callback.AddListener(d => frontDrags++);
        front.AddComponent<JEventListener>().triggers.Add(entry);
        int errors = GameFixture.Errors.Count;

        // Dragging the child runs both its own drag entry and the parent's exactly once, with no
        // new errors.
        EventSystem.Drag(front, Vector3.zero, new Vector3(50, 0, 0));
        Assert.Equal(1, frontDrags);
        Assert.Equal(1, backDrags);
        Assert.Equal(errors, GameFixture.Errors.Count);
        UnityEngine.Object.Destroy(back);
    }

    [Fact]
    public void TweenPositionArcArrivesInASecondThenDestroysItself()
    {
        UnityEngine.Random.InitState(3);
        GameObject from = new GameObject("From"), to = new GameObject("To");
        // The arc runs from the origin to (3,4).
        to.transform.position = new Vector3(3, 4, 0);
        GameObject icon = new GameObject("Icon");
        TweenPositionArc arc = icon.AddComponent<TweenPositionArc>();
        arc.from = from.transform;
        arc.to = to.transform;

        Player.Run(0.5f);
        Vector3 mid = icon.transform.position;
        Assert.True(mid != from.transform.position && mid != to.transform.position);
        // |4x − 3y| / 5 is the distance from the point to the straight line through the origin and
        // (3,4). Halfway through, the icon is more than 0.5 off that line.
        Assert.True(Math.Abs(mid.x * 4 - mid.y * 3) / 5 > 0.5f);
        Player.Run(0.6f);
        Assert.True(icon.transform.position == to.transform.position);
        Assert.True(icon != null);
        Player.Run(0.3f);
        // About 1.4 seconds in, the icon has been destroyed, and Unity's == against null reports
        // this.
        Assert.True(icon == null);
        UnityEngine.Object.Destroy(from);
        UnityEngine.Object.Destroy(to);
    }

    [Fact]
    public void SquareLightingStartsHiddenFlashesAndHidesAgain()
    {
        GameObject go = new GameObject("Lighting");
        go.AddComponent<SpriteRenderer>().color = Color.clear;
        SquareLighting lighting = go.AddComponent<SquareLighting>();
        Player.Frame();
        // After one frame the light is hidden.
        Assert.False(go.activeSelf);

        lighting.DoLighting();
        Assert.True(go.activeSelf);
        float peak = 0;
        for (int i = 0; i < 25; i++)
        {
            Player.Frame();
            peak = Mathf.Max(peak, go.GetComponent<SpriteRenderer>().color.a);
        }
        // Within 25 frames the alpha peaks between 0.75 and 0.8, then drops back to 0 and the
        // object hides again.
        Assert.InRange(peak, 0.75f, 0.8f);
        Assert.Equal(0f, go.GetComponent<SpriteRenderer>().color.a, 2);
        Assert.False(go.activeSelf);
        UnityEngine.Object.Destroy(go);
    }

    [Fact]
    public void FBLoginActiveTurnsItselfOffWhenItsFlagIsOff()
    {
        foreach (bool flag in new[] { true, false })
        {
            GameObject go = new GameObject("Login");
            // The object stays inactive while the field is set, so the flag is already in place
            // when it is activated.
            go.SetActive(false);
            SetField(go.AddComponent<FBLoginActive>(), "m_LoginActive", flag);
            go.SetActive(true);
            Assert.Equal(flag, go.activeSelf);
            UnityEngine.Object.Destroy(go);
        }
    }

    [Fact]
    public void TestUIOpensGradePage()
    {
        GameFixture.Home();
        GameObject go = new GameObject("TestUI");
        go.AddComponent<TestUI>();
        // One frame after it is added, TestUI has opened the GradePage. The page is closed and the
        // game sent home so later tests start clean.
        Player.Frame();
        Assert.True(GameFixture.Find("PopUpRoot/GradePage(Clone)").activeInHierarchy);
        TTUIPage.ClosePage<GradePage>();
        UnityEngine.Object.Destroy(go);
        GameFixture.Home();
    }

    [Fact]
    public void TestLineRedererDrawsABezierArcOverTwoClicksAndFadesIt()
    {
        GameObject go = new GameObject("Line");
        LineRenderer line = go.AddComponent<LineRenderer>();
        go.AddComponent<TestLineRederer>();
        Player.Frame();
        // Two clicks at screen (100,100) and (400,100).
        void TwoClicks()
        {
            foreach (Vector3 at in new[] { new Vector3(100, 100, 0), new Vector3(400, 100, 0) })
            {
                Input.mousePosition = at;
                Input.SetMouseButtonDown(0);
                Player.Frame();
            }
        }
        TwoClicks();

        Player.Run(1.1f);
        // 31 points, running from (1,1,0) to (4,1,0). Point 15 is the middle one and lies 0.75
        // above the straight line.
        Assert.Equal(31, line.positionCount);
        Assert.True(line.GetPosition(0) == new Vector3(1, 1, 0));
        Assert.True(line.GetPosition(15) == new Vector3(2.5f, 1.75f, 0));
        Assert.True(line.GetPosition(30) == new Vector3(4, 1, 0));
        Player.Run(0.3f);
        TwoClicks();
        Player.Run(0.8f);
        // A second arc drawn 0.8 seconds after its clicks is fully opaque, and after a further 1.5
        // seconds it has faded to 0.
        Assert.Equal(1f, line.material.GetColor("_TintColor").a, 2);
        Player.Run(1.5f);
        Assert.Equal(0f, line.material.GetColor("_TintColor").a, 2);
        UnityEngine.Object.Destroy(go);
    }
}
