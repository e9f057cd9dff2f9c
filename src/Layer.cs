/*
 * Each named Unity layer's index is looked up once, when the class is first used, and paired with
 * a mask that has only that layer's bit set.
 */
using UnityEngine;
public class Layer
{
	public static int BuildingSite = LayerMask.NameToLayer("BuildingSite");
	/// <summary>
	/// The shift sets the bit at the layer index. For example, layer 8 gives 1 &lt;&lt; 8 = 256,
	/// and masks can be ORed together to cover several layers.
	/// </summary>
	public static int BuildingSiteMask = 1 << BuildingSite;
	public static int Dino = LayerMask.NameToLayer("Dino");
	public static int DinoMask = 1 << Dino;
	public static int DinoUnlock = LayerMask.NameToLayer("DinoUnlock");
	public static int DinoUnlockMask = 1 << DinoUnlock;
	public static int Building = LayerMask.NameToLayer("Building");
	public static int BuildingMask = 1 << Building;
	public static int World = LayerMask.NameToLayer("World");
	public static int WorldMask = 1 << World;
	public static int WorldMesh = LayerMask.NameToLayer("WorldMesh");
	public static int WorldMeshMask = 1 << WorldMesh;
	public static int Ovni = LayerMask.NameToLayer("Ovni");
	public static int OvniMask = 1 << Ovni;
}
