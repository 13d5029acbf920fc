// Stand-in for Behavior Designer's task attributes (TaskCategory, TaskDescription, TaskIcon, HelpURL, Tooltip): they hold the text they are given.
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public partial class TaskCategoryAttribute : Attribute
    {
        public readonly string Category;

        public TaskCategoryAttribute(string category)
        {
            Category = category;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public partial class TaskDescriptionAttribute : Attribute
    {
        public readonly string Description;

        public TaskDescriptionAttribute(string description)
        {
            Description = description;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public partial class TaskIconAttribute : Attribute
    {
        public readonly string IconPath;

        public TaskIconAttribute(string iconPath)
        {
            IconPath = iconPath;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public partial class HelpURLAttribute : Attribute
    {
        public readonly string URL;

        public HelpURLAttribute(string url)
        {
            URL = url;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public partial class TooltipAttribute : Attribute
    {
        public readonly string Tooltip;

        public TooltipAttribute(string tooltip)
        {
            Tooltip = tooltip;
        }
    }
}
