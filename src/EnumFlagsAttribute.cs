/*
 * Attribute with no data or behaviour of its own, used to mark fields.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute {
}
