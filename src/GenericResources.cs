/*
 * Asset holding the GenericResource entries, reached through ResourceList's static lookups.
 */
using UnityEngine;

[CreateAssetMenu(fileName="Studio/Generics")]
public class GenericResources : ResourceList<GenericResource, GenericResources> {
}
