/*
 * LoopScrollView calls OnUpdate with each row's RankItemData, which SetData copies into the rank,
 * name and score texts; the head sprite and a replacement name are set by separate calls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row: rank, name, score and head image.
/// </summary>
public class RankItem : MonoBehaviour, LoopScrollView.UILoopItem
{
    [SerializeField]
    Text rankText;
    [SerializeField]
    Text nameText;
    [SerializeField]
    Text scoreText;
    [SerializeField]
    Image headImage;

    public void SetData(RankItemData data)
    {
        rankText.text = data.rank.ToString();
        nameText.text = data.userName;
        scoreText.text = data.score;
    }

    public void SetPlayerName(string name)
    {
        nameText.text = name;
    }

    public void SetImageSprite(Sprite sprite)
    {
        headImage.sprite = sprite;
    }

    public void OnUpdate(int index, GameObject item, object userdata)
    {
        // The cast throws if userdata is not a RankItemData.
        SetData((RankItemData)userdata);
    }

    public void OnIndex()
    {
    }
}
