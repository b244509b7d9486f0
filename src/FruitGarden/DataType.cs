/*
 * Plain data types for the game's items and levels: item descriptions, per-cell item state built
 * on BaseItemData (id, color, hp), level layouts with targets, generators and spawn points, and
 * per-run GameData. Data fills int-keyed tables of ItemInfo and ItemData from JSON,
 * StartGameCommand deserializes LevelData from a level file, and GameData is built from a
 * LevelData. Copy constructors let callers duplicate an item without sharing the instance.
 */
using System.Collections.Generic;

namespace FruitGarden
{
    public class ItemConfig
    {
        //基础信息
        public string key;
        public int code;//ID
        public int kind;//物块种类，0为非物块，1为物块
        public string name;
        public string spriteName;
        //易变信息
        public int colorCnt;
    }

    /// <summary>
    /// hp starts at 1 through both the default argument and the parameterless constructor; id and
    /// color default to 0.
    /// </summary>
    public class BaseItemData
    {
        public int id;
        public int hp;
        public int color;
        public BaseItemData(int id, int color = 0, int hp = 1)
        {
            this.id = id;
            this.color = color;
            this.hp = hp;
        }

        public BaseItemData()
        {
            hp = 1;
        }

        /// <summary>
        /// Copies the three fields, so later changes to the copy leave data untouched; a null data
        /// throws.
        /// </summary>
        public BaseItemData(BaseItemData data)
        {
            this.id = data.id;
            this.color = data.color;
            this.hp = data.hp;
        }
    }

    public class MiddleItemData: BaseItemData
    {
        /// <summary>
        /// Runs BaseItemData's parameterless constructor, so a new instance has hp 1.
        /// </summary>
        public MiddleItemData()
        {
        }
    }

    public class AssetInfo
    {
        public string assetName;
        public string assetPath;
        public AssetInfo(string name, string path)
        {
            assetName = name;
            assetPath = path;
        }
    }
    public class MsgInfo
    {
        public int id;
        public object data;
        /// <summary>
        /// data is untyped, so receivers must cast it to whatever the sender put in.
        /// </summary>
        public MsgInfo(int id,object data = null)
        {
            this.id = id;
            this.data = data;
        }
    }

    /// <summary>
    /// Data.Initialize fills an int-keyed table of these from the Config/ItemInfo JSON, matching
    /// fields by name.
    /// </summary>
    public class ItemInfo
    {
        public int id;
        public string spriteName;
        public string name;
        public string type;
        public int kind;
        public int maxHP;
        public int spriteCnt;
        public int layer;
        public string Chinese;
        public bool canFall;
        public bool canSwitch;
        public bool Genable;
        public bool canLock;
        public int score;
        public string soundName;
        public string CrashEffect;
    }

    public class RemainData : BaseItemData
    {
        public int remain;

        /// <summary>
        /// Unlike BaseItemData, hp defaults to 0 here: new RemainData(3, 5) gives remain 3, id 5,
        /// color 0, hp 0.
        /// </summary>
        public RemainData(int remain,int id, int color = 0, int hp = 0) : base(id,color,hp)
        {
            this.remain = remain;
            this.id = id;
            this.hp = hp;
            this.color = color;
        }
    }
    public class OutItemData : BaseItemData
    {
        //出生点使用
        public int row;
        public int col;
        public int direction;

        public OutItemData()
        {
        }

        /// <summary>
        /// Starts hp at the item's maxLife; row, col and direction stay 0 for the caller to set.
        /// </summary>
        public OutItemData(ItemData itemData)
        {
            this.id = itemData.id;
            this.hp = itemData.maxLife;
            this.color = itemData.color;
        }

        /// <summary>
        /// Copies all six fields, including the spawn position and direction.
        /// </summary>
        public OutItemData(OutItemData data)
        {
            this.id = data.id;
            this.hp = data.hp;
            this.color = data.color;
            this.row = data.row;
            this.col = data.col;
            this.direction = data.direction;
        }

    }

    public class RelationData
    {
        public int beginRow;
        public int beginCol;
        public int endRow;
        public int endCol;
    }
    public class ItemData
    {
        public int id;
        public string name;
        public string type;
        public int kind;
        public int life;
        public int color;
        public int maxLife;
        public int remain;

        public ItemData()
        {
        }
        /// <summary>
        /// Copies all eight fields; the two strings are shared references to immutable text.
        /// </summary>
        public ItemData(ItemData data)
        {
            this.id = data.id;
            this.name = data.name;
            this.type = data.type;
            this.kind = data.kind;
            this.life = data.life;
            this.color = data.color;
            this.maxLife = data.maxLife;
            this.remain = data.remain;
        }
    }

    public class CollectData
    {
        public BaseItemData itemData;
        public int index;
        public int count;

        /// <summary>
        /// index is not set here and stays 0.
        /// </summary>
        public CollectData(BaseItemData data,int count)
        {
            this.itemData = data;
            this.count = count;
        }
    }

    public class GenData
    {
        public BaseItemData itemData;
        public int Probability;
        public int index;

        /// <summary>
        /// Gives probability 0 and a new BaseItemData with id 0, color 0 and hp 1; index stays 0.
        /// </summary>
        public GenData()
        {
            this.Probability = 0;
            this.itemData = new BaseItemData();
        }
    }


     public class GenSquareData
    {
        public int row;
        public int col;

        public bool useDefault;

        public List<GenData> genList;

        /// <summary>
        /// useDefault starts true, and genList stays null until assigned.
        /// </summary>
        public GenSquareData(int row = 0,int col = 0)
        {
            this.row = row;
            this.col = col;
            this.useDefault = true;
        }
    }

    public class LevelData
    {
        public int level;
        public Target target;
        public int moves;
        public int star1;
        public int star2;
        public int star3;
        public int maxRows;
        public int maxCols;
        public int colorLimit;
        public List<CollectData> targetList;
        public List<GenData> defaultGenList;
        public List<GenSquareData> genSquareList; 
        public BaseItemData[] bottomItems;
        public BaseItemData[] middleItems;
        public BaseItemData[] coverItems;
        public List<OutItemData> outItems;

        public bool[] squareFlag;//线条物块有物块时标记，true表示终点有物块 
        public List<List<OutItemData>> roadList;//线条物块
        public List<RelationData> doorList;
        public List<OutItemData> exitList;

        //引导
        public List<LevelGuideData> guideDataList;

        public LevelData()
        {

        }
    }
    public class GameData
    {
        public int level;
        public int totalScore;
        public int totalMoves;
        public int remainStep;
        public int currentCombo;    //当前记数
        public int matchCombo;      //消除次数记数
        public int maxCombo;        //多次消除中最多一次
        public List<int> targetCount;

        /// <summary>
        /// targetCount gets one entry per target in list order, so targets with counts 10 and 5
        /// give [10, 5]. data.targetList must not be null; score, moves and combo counters start at
        /// 0.
        /// </summary>
        public GameData(LevelData data)
        {
            remainStep = data.moves;

            targetCount = new List<int>();
            level = data.level;
            currentCombo = 0;
            maxCombo = 0;
            remainStep = data.moves;
            totalScore = 0;
            totalMoves = 0;
            matchCombo = 0;

            for (int i=0; i<data.targetList.Count; i++)
            {
                targetCount.Add(data.targetList[i].count);
            }
        }

    }

}
