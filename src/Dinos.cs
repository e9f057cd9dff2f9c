/*
 * List of Dino entries, reached through ResourceList's static lookups.
 */
using UnityEngine;

public class Dinos : ResourceList<Dino, Dinos> {
}
