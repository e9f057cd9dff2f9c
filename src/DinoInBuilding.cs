/*
 * Dresses a dino placed inside a building for the current age and world, and registers it with its
 * parent building while enabled. Once the game is ready, it looks up the dino's prefab, chooses an
 * outfit from the prefab's list, and rebuilds its own child hierarchy from a temporary copy of
 * that outfit.
 */
using UnityEngine;
using System.Collections;

public class DinoInBuilding : MonoBehaviour {
    public string DinoName;
    public Animator Animator;

    /// <summary>
    /// Registers with the nearest parent building while enabled and unregisters on disable.
    /// </summary>
    private void OnEnable () {
        var building = GetComponentInParent<BuildingBehaviour>();
        if (building) {
            building.Dinos.Add(this);
        }
        StartCoroutine(UpdateWhenReady());
    }

    private void OnDisable () {
        var building = GetComponentInParent<BuildingBehaviour>();
        if (building) {
            building.Dinos.Remove(this);
        }
    }

    /// <summary>
    /// Waits for the game to be ready, since clothing reads its incremental progress.
    /// </summary>
    IEnumerator UpdateWhenReady () {
        while (!Game.Instance.Ready) {
            yield return null;
        }

        UpdateClothes();
    }

    public void UpdateClothes () {
        // An empty DinoName falls back to the object's name for the prefab lookup.
        if (string.IsNullOrEmpty(DinoName)) {
            DinoName = name;
        }
        var prefab = Game.Instance.FindDinoPrefab(DinoName);
        var dino = prefab.GetComponent<DinoBehaviour>();

        var age = Game.Instance.Incremental.LastUnlockedAge().Name;
        var hasClothing = age != "Paleo" || Game.Instance.Incremental.IsTechUnlocked("Cloth");

        if (hasClothing) {

            var worldName = string.Empty;
            var world = GetComponentInParent<WorldBehaviour>();
            if (world != null) {
                worldName = world.World.Name;
            }
            else {
                Debug.LogError("DinoInBuilding outside of world", this);
            }
            // Uses the prefab's outfit list, but unlike DinoBehaviour it always takes the first
            // option.
            var dinoWear = DinoBehaviour.ChooseClothes(dino.Clothes, age, worldName);

            if (dinoWear != null) {
                SwapCharacter(dinoWear.Options[0], gameObject);
            }

        }

    }
    /// <summary>
    /// Moves the held props' contents from the target into the copy, then replaces all of the
    /// target's children with the copy's, so the dressed model keeps its props; Rebind lets the
    /// animator bind to the new bones.
    /// </summary>
    void SwapCharacter (GameObject source, GameObject target) {
        var temp = Instantiate(source);

        SwapProp(temp.transform, target.transform, "MP_Object_R");
        SwapProp(temp.transform, target.transform, "MP_HaySack_R");
        SwapProp(temp.transform, target.transform, "MP_Object_L");

        SwapChildren(temp.transform, target.transform);
        Destroy(temp);

        Animator = target.GetComponent<Animator>();
        Animator.Rebind();
    }

    void SwapProp (Transform source, Transform target, string name) {
        var tempObj = source.FindRecursive(name);
        var targetObj = target.FindRecursive(name);

        if (tempObj == null || targetObj == null) {
            return;
        }

        // Moves the target's prop contents into the same-named prop on the copy.
        SwapChildren(targetObj, tempObj);
    }

    void SwapChildren (Transform source, Transform target) {
        target.DestroyChildren();
        // Always takes child 0, since reparenting removes it from source; passing false keeps
        // local transforms.
        while (source.childCount > 0) {
            var child = source.GetChild(0);
            child.SetParent(target, false);
        }
    }
}
