/*
 * Achievement progress kinds: Single (0) or Step.
 */
using System;

namespace WelbeVel.SocialPlatforms
{
    public enum AchievementProgressType
    {
        Single,
        Step
    }
}
