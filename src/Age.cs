/*
 * Serializable ResourceType entry that adds no fields of its own.
 */
using UnityEngine;

[System.Serializable]
public class Age : ResourceType {
}
