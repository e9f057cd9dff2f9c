/*
 * Asset holding the Age entries, reached through ResourceList's static lookups.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Studio/Ages")]
public class Ages : ResourceList<Age, Ages> {
}
