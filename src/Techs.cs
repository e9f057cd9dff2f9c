/*
 * Asset holding the Tech entries, reached through ResourceList's static lookups.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Studio/Techs")]
public class Techs : ResourceList<Tech, Techs> {
}
