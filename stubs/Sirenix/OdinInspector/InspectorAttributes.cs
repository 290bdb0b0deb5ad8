// Stand-in for Odin Inspector's Sirenix.OdinInspector attributes: plain markers that only the inspector reads; they keep their arguments.
using System;

namespace Sirenix.OdinInspector
{
    public enum InlineEditorObjectFieldModes
    {
        Boxed
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class RequiredAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AssetsOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideLabelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TableListAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowOdinSerializedPropertiesInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideReferenceObjectPickerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideInPlayModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideInEditorModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideInInlineEditorsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideInPrefabAssetsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DisableInPrefabInstancesAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TitleAttribute : Attribute
    {
        public readonly string Title;

        public TitleAttribute(string title)
        {
            Title = title;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TabGroupAttribute : Attribute
    {
        public readonly string TabName;

        public TabGroupAttribute(string tab)
        {
            TabName = tab;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class MinValueAttribute : Attribute
    {
        public readonly double MinValue;

        public MinValueAttribute(double minValue)
        {
            MinValue = minValue;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public int NumberOfItemsPerPage { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class AssetListAttribute : Attribute
    {
        public string Path { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class InlineEditorAttribute : Attribute
    {
        public readonly InlineEditorObjectFieldModes ObjectFieldMode;

        public InlineEditorAttribute(InlineEditorObjectFieldModes objectFieldMode = InlineEditorObjectFieldModes.Boxed)
        {
            ObjectFieldMode = objectFieldMode;
        }

        public bool Expanded { get; set; }
    }

    // Shows the member when the named member is true, or equals Value when one is given.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public readonly string Condition;
        public readonly object Value;
        public readonly bool Animate;

        public ShowIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }

        public ShowIfAttribute(string condition, object optionalValue, bool animate = true)
        {
            Condition = condition;
            Value = optionalValue;
            Animate = animate;
        }
    }

    // Hides the member when the named member is true, or equals Value when one is given.
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public readonly string Condition;
        public readonly object Value;
        public readonly bool Animate;

        public HideIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }

        public HideIfAttribute(string condition, object optionalValue, bool animate = true)
        {
            Condition = condition;
            Value = optionalValue;
            Animate = animate;
        }
    }
}
