/*
 * Chooses between a defined weight and a weight taken from key count.
 */
namespace WelbeVel.UI.SK
{
    public enum WeightType
    {
        UseDefinedWeight,
        UseKeyCount
    }
}
