// Stand-in for Plugin.CloudFirestore's attributes: a property marked [Ignored] is not stored.
using System;

namespace Plugin.CloudFirestore.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class IgnoredAttribute : Attribute
    {
    }
}
