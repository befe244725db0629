// Stand-in for Odin Inspector's attributes (namespace Sirenix.OdinInspector). It is not Odin: the
// attributes mark fields and methods for an inspector; Button keeps the label shown on its button.
using System;

namespace Sirenix.OdinInspector
{
    public sealed class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string p_group)
        {
        }
    }

    public sealed class ShowInInspectorAttribute : Attribute
    {
    }

    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    public sealed class RequiredAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string p_name)
        {
            Name = p_name;
        }

        public string Name { get; }
    }
}
