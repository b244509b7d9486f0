using System.Collections.Generic;
using FruitGarden;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;
[Collection("Game")]
public class ScratchTests
{
    ITestOutputHelper o; public ScratchTests(ITestOutputHelper o) { this.o = o; }
    static LevelManager LM => LevelManager.Instance;
    static int[,] G() { var g = new int[LM.data.maxRows, LM.data.maxCols]; foreach (var s in LM.GetAllSquares()) g[s.row, s.col] = s.MiddleItem.baseData.color; return g; }
    static HashSet<(int,int)> Lines(int[,] g)
    {
        var set = new HashSet<(int,int)>(); int R = g.GetLength(0), C = g.GetLength(1);
        for (int r = 0; r < R; r++) for (int c = 0; c < C; c++)
        {
            if (c + 2 < C && g[r,c]==g[r,c+1] && g[r,c]==g[r,c+2]) { set.Add((r,c)); set.Add((r,c+1)); set.Add((r,c+2)); }
            if (r + 2 < R && g[r,c]==g[r+1,c] && g[r,c]==g[r+2,c]) { set.Add((r,c)); set.Add((r+1,c)); set.Add((r+2,c)); }
        }
        return set;
    }
    static Square[] Best()
    {
        var g = G(); Square[] best = null; double bs = 0;
        foreach (var a in LM.GetAllSquares()) foreach (var b in new[] { LM.GetSquare(a.row, a.col + 1), LM.GetSquare(a.row + 1, a.col) })
        {
            if (b == null || !a.Interactable || !b.Interactable) continue;
            int t = g[a.row,a.col]; g[a.row,a.col] = g[b.row,b.col]; g[b.row,b.col] = t;
            double sc = 0;
            foreach (var (r,c) in Lines(g))
            {
                sc += 0.01;
                var sq = LM.GetSquare(r,c);
                if (sq.BottomItem != null) sc += 2;
                for (int i = 0; i < LM.data.targetList.Count; i++) { var td = LM.data.targetList[i].itemData; if (td.id == 0 && td.color == g[r,c] && LM.gameData.targetCount[i] > 0) sc += 1; }
            }
            g[b.row,b.col] = g[a.row,a.col]; g[a.row,a.col] = t;
            if (sc > bs) { bs = sc; best = new[] { a, b }; }
        }
        return best;
    }
    [Fact]
    public void Scratch()
    {
        for (int lv = 1; lv <= 7; lv++)
        {
            int wins = 0, stars = 0, dead = 0; string left = "";
            for (int seed = 0; seed < 20; seed++)
            {
                Random.InitState(seed);
                LM.StartGame(JsonConvert.DeserializeObject<LevelData>(Resources.Load<TextAsset>("Levels/" + lv).text));
                EventSystem.Click(GameObject.Find("NormalRoot/TargetPage(Clone)/Trigger")); Player.Frame();
                while (LM.GameState == GameState.PLAYING)
                {
                    var s = Best(); if (s == null) { dead++; break; }
                    EventSystem.Click(s[0].gameObject); EventSystem.Click(s[1].gameObject); Player.Frame();
                    for (int i = 0; i < 600 && LM.GameState == GameState.DESTROYING; i++) Player.Frame();
                }
                if (LM.GameState == GameState.WIN) { wins++; stars += LM.GetCurrentStarCount(); GameObject.Find("NormalRoot/GameWinPage(Clone)")?.SetActive(false); }
                else left += string.Join(",", LM.gameData.targetCount) + " ";
                Player.Run(1f);
            }
            o.WriteLine($"level {lv}: wins {wins}/20 stars {stars} dead {dead} left {left}");
        }
    }
}
