/*
 * Lists the kinds an incremental upgrade can be.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public enum IncrementalUpgradeType
{
    /// <summary>
    /// Zero value, so an unassigned field reads as Invalid.
    /// </summary>
    Invalid,
    Dino,
    Tech,
    Building,
    Generic,
}
