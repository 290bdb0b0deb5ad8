// Stand-in for Odin Inspector's Sirenix.OdinInspector attributes: plain markers that only the inspector reads; nothing here reads their arguments.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Odin's InlineEditorObjectFieldModes also has Foldout, Hidden and CompletelyHidden; this stub
    /// has only Boxed.
    /// </summary>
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
        /// <summary>
        /// The title is dropped here, while Odin keeps it in the attribute's Title field, where the
        /// inspector reads it.
        /// </summary>
        public TitleAttribute(string title)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class MinValueAttribute : Attribute
    {
        /// <summary>
        /// The bound is dropped here, while Odin keeps it in the attribute's MinValue field.
        /// </summary>
        public MinValueAttribute(double minValue)
        {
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
        public InlineEditorAttribute(InlineEditorObjectFieldModes objectFieldMode = InlineEditorObjectFieldModes.Boxed)
        {
        }

        public bool Expanded { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, bool animate = true)
        {
        }

        public ShowIfAttribute(string condition, object optionalValue, bool animate = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition, bool animate = true)
        {
        }

        public HideIfAttribute(string condition, object optionalValue, bool animate = true)
        {
        }
    }
}
