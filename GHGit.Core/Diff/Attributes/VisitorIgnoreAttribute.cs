/*
 * Empty marker attribute that can be applied only to properties and fields.
 */
using System;

namespace GHGit.Core.Diff.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    internal class VisitorIgnoreAttribute : Attribute { }
}
