/*
 * Serializable ResourceType entry that adds no fields of its own.
 */
using System;
using UnityEngine;

[System.Serializable]
public class World : ResourceType {
}
