using UnityEngine;

/// <summary>
/// The missions in play order; loaded from the Resources asset "MissionList".
/// </summary>
[CreateAssetMenu(fileName = "Studio/MissionList")]
public class MissionList : ScriptableObject {
	public Mission[] list;
}
