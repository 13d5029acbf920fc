/*
 * Stores one achievement's rule and progress as serializable data. The Current setter can
 * constrain incoming values, and Validate recomputes Completed from Current and Goal and stores
 * it. Step achievements compare the Current/Goal ratio against 1, while Single ones test Current
 * against Goal under the chosen condition. Reset and Copy write the private field directly, so
 * they bypass the setter's constraint.
 */
using System;
using UnityEngine;

namespace WelbeVel.SocialPlatforms
{
    [Serializable]
    public class Achievement
    {
        public string Name;
        public string Collection = "none";
        public AchievementProgressType ProgressType;
        public RuleCondition Condition;
        public bool ConstraintValues;
        public int Goal;

        [SerializeField]
        private int current;

        public bool AllowReset;
        public bool Completed;

        public int Current
        {
            get { return current; }
            set
            {
                // Values pass through ValidateInput only when ConstraintValues is set; otherwise
                // any int, including a negative one, is stored.
                if (ConstraintValues)
                {
                    current = ValidateInput(value);
                }
                else
                {
                    current = value;
                }
            }
        }

        private int ValidateInput(int value)
        {
            // Only Step progress is constrained. GreaterOrEqual lets the value only rise and
            // SmallerOrEqual only fall: with current 5, setting 3 keeps 5 under GreaterOrEqual but
            // stores 3 under SmallerOrEqual. Equal accepts anything, and an unlisted condition
            // keeps current.
            switch (ProgressType)
            {
                case AchievementProgressType.Step:
                    switch (Condition)
                    {
                        case RuleCondition.Equal:
                            return value;
                        case RuleCondition.GreaterOrEqual:
                            return value > current ? value : current;
                        case RuleCondition.SmallerOrEqual:
                            return value < current ? value : current;
                        default:
                            return current;
                    }
            }

            // Single and any other progress type store the value unchanged.
            return value;
        }

        public float ProgressRatio
        {
            get
            {
                // Uses float division, so Current 2 and Goal 3 give about 0.667 rather than 0; a
                // Goal of 0 gives infinity, or NaN when Current is also 0.
                return (float) Current/(float) Goal;
            }
        }

        public int Progress
        {
            get
            {
                // Truncates toward zero, so a ratio of 0.667 reports 66, not 67.
                return (int) (ProgressRatio*100);
            }
        }

        public bool Validate()
        {
            switch (ProgressType)
            {
                case AchievementProgressType.Single:
                    Completed = ValidateSingle();
                    return Completed;
                case AchievementProgressType.Step:
                    // A NaN ratio compares false, so a Step achievement with Goal 0 and Current 0
                    // stays incomplete.
                    if (ProgressRatio >= 1)
                    {
                        Completed = true;
                        return true;
                    }

                    Completed = false;
                    break;
            }

            // Other progress types return false and leave Completed as it was.
            return false;
        }

        public void Reset()
        {
            if (AllowReset)
            {
                // Writes the field rather than Current, so the reset to zero happens even when a
                // GreaterOrEqual constraint would refuse a lower value.
                current = 0;
                Completed = false;
            }
            else
            {
                Debug.LogWarning("You are trying to reset progress of achievement " + Name + ", It is protected");
            }
        }

        private bool ValidateSingle()
        {
            switch (Condition)
            {
                case RuleCondition.Equal:
                    // Equal needs an exact match, so overshooting Goal never completes the
                    // achievement.
                    return current == Goal;
                case RuleCondition.GreaterOrEqual:
                    return current >= Goal;
                case RuleCondition.SmallerOrEqual:
                    return current <= Goal;
            }

            return false;
        }

        public static Achievement Copy(Achievement original)
        {
            // Copies every field, including the private progress, into a new object, so changing
            // the copy leaves the original alone; a null original throws NullReferenceException.
            return new Achievement()
            {
                Name = original.Name,
                Collection = original.Collection,
                ProgressType = original.ProgressType,
                Condition = original.Condition,
                ConstraintValues = original.ConstraintValues,
                Goal = original.Goal,
                current = original.current,
                AllowReset = original.AllowReset,
                Completed = original.Completed
            };
        }
    }
}
