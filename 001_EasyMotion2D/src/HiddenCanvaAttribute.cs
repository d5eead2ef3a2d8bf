/*
 * Marker attribute without members for classes, structs, delegates and enums; subclasses do not
 * inherit it.
 */
using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Delegate | AttributeTargets.Enum, Inherited = false)]
public sealed class HiddenCanvaAttribute : Attribute {
}
