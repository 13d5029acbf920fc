using UnityEngine;
using WelbeVel;
using UnityEngine.UI;

/// <summary>
/// Shows a found treasure's reward, turning round its z axis at DegreesPerSecond (real time).
/// </summary>
public class TreasureSpin : MonoBehaviour
{
    public Image TreasureImage;
    public float DegreesPerSecond = 30f;

    public void SetTreasure(TreasureID treasureID)
    {
        var treasureQuest = Singleton<Database>.Instance.GetTreasureQuest(treasureID);
        if (TreasureImage != null && treasureQuest != null && treasureQuest.TreasureData != null)
        {
            TreasureImage.sprite = treasureQuest.TreasureData.RewardSprite;
        }
    }

    protected virtual void Update()
    {
        transform.Rotate(0f, 0f, DegreesPerSecond * Time.unscaledDeltaTime);
    }
}
