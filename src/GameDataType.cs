/*
 * Point is an integer x, y pair defaulting to 0; LevelGuideData, held in LevelData.guideDataList,
 * starts with empty point lists, empty strings and page point (0, 0), so none are null.
 */
using System.Collections.Generic;

public class Point
{
    public Point(int x = 0,int y = 0)
    {
        this.x = x;
        this.y = y;
    }
    public int x { get; set; }
    public int y { get; set; }
}
//引导
public class LevelGuideData
{
    public List<Point> inputPoints;
    public List<Point> ViewPoints;
    public Point pagePoint;
    public string imageUrl;
    public string textUrl;

    public LevelGuideData()
    {
        inputPoints = new List<Point>();
        ViewPoints = new List<Point>();
        imageUrl = string.Empty;
        textUrl = string.Empty;
        pagePoint = new Point(0,0);
    }
}
