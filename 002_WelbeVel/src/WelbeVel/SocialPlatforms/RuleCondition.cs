/*
 * Rule comparisons: GreaterOrEqual (0), Equal, or SmallerOrEqual.
 */
namespace WelbeVel.SocialPlatforms
{
    public enum RuleCondition
    {
        GreaterOrEqual,
        Equal,
        SmallerOrEqual
    }
}
