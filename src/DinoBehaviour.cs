/*
 * Moves a dino over the surface of a spherical world and dresses it for the current age. Activate
 * sets the world used by UpdatePosition and Move, and places the dino at the world radius. The
 * Move coroutine repeatedly walks in a random heading along the sphere's tangent. While walking it
 * claims each grid cell it enters and stops at blocked, unwalkable or occupied cells; it then
 * turns, idles and waits for the idle animation. Tap pauses walking and sets a tremors flag that
 * Update clears after TapTimeout. UpdateClothes swaps the active Animator for one on the chosen
 * outfit.
 */
using UnityEngine;
using System.Collections;

public class DinoBehaviour : MonoBehaviour {
    public Dino Dino;
    public DinoWear[] Clothes;
    public Animator Animator;
    public ParticleSystem TapParticles;
    public AudioSource UnlockAudio;

    /// <summary>
    /// When flying is set, the dino ignores walkable terrain and occupants, stops only at blocked
    /// cells, and floats flyingHeight above the surface.
    /// </summary>
    [Header("Behaviour")]
    public bool flying = false;
    public float flyingHeight = 0f;

    public Vector3 CameraOffset = Vector3.up * 2f;
    public float Speed = 1f;
    public float AngleSpeed = 40f;
    public float MinIdleTime = 1f;
    public float MaxIdleTime = 10f;
    /// <summary>
    /// Seconds after a tap during which walking is held off and the tremors flag stays set.
    /// </summary>
    public float TapTimeout = 0.5f;
    /// <summary>
    /// Chance, from 0 to 1, that an idle pause starts with a timeout animation.
    /// </summary>
    public float TimeoutChance = 0.1f;

    /// <summary>
    /// Position relative to the parent; UpdatePosition keeps its length at the current radius.
    /// </summary>
    public Vector3 SpherePosition;
    Quaternion targetRotation;
    float lastTap = 0;

    IEnumerator moveCoroutine;
    /// <summary>
    /// Grid cell this dino last claimed as occupant; it is freed when the dino steps into the next
    /// one.
    /// </summary>
    SphereGrid.Cell cell;
    bool moving;

    public WorldBehaviour world;
    /// <summary>
    /// Starts at 0, so the first UpdatePosition snaps straight to the target radius.
    /// </summary>
    float radius = 0;

    public SphereGrid.TerrainType walkableTerrain { get { return Dino.walkableTerrain; } }

    public void Activate (WorldBehaviour world) {
        this.world = world;

        gameObject.SetActive(true);
        UpdatePosition(Quaternion.AngleAxis(-1f, Vector3.right)*SpherePosition-SpherePosition); // somehow Vector3.forward on a sphere only works sometimes, so this is a hack to fix it
        // Applies the rotation at once rather than turning toward it over frames.
        transform.localRotation = targetRotation;

        UpdateClothes();
    }

    public void StartMoving () {
        // Stopping first keeps a single Move coroutine running.
        StopMoving();
        moving = true;
        // An inactive object cannot start coroutines; the moving flag lets OnEnable start one
        // later.
        if (gameObject.activeInHierarchy) {
            StartCoroutine(moveCoroutine = Move());
        }
    }

    public void StopMoving () {
        moving = false;
        if (moveCoroutine != null) {
            StopCoroutine(moveCoroutine);
            moveCoroutine = null;
        }
    }

    private void OnEnable() {
        // Unity stops coroutines when the object is disabled, so walking resumes here.
        if (moving) {
            StartMoving();
        }
    }

    IEnumerator Move () {
        while (true) {
            var dir = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up)*Vector3.forward;
            var startTime = Time.time;
            var startedWalking = false;
            // Each walk lasts at most 10 seconds and ends early once a tap arrives, since a tap
            // resets lastTap.
            while (Time.time - startTime < 10f && Time.time-lastTap > TapTimeout) {
                // Rotates the random heading from the world up axis onto the plane tangent at the
                // dino's spot.
                var tangent = Quaternion.FromToRotation(Vector3.up, SpherePosition.normalized) *dir;
                // Probes 1.5 units ahead so the dino stops before entering a blocking cell.
                var targetCell = world.Grid.GetCell(transform.position + tangent *1.5f); // hack fix to stop walking
                if (targetCell.terrain == SphereGrid.TerrainType.Blocked || (!flying && ( !SphereGrid.HasTerrain(walkableTerrain, targetCell.terrain) ||
                    (targetCell.Occupant != null && targetCell.Occupant != gameObject)))) {
                    // Sets the facing from the probed cell's direction, with its sign flipped
                    // between an occupied cell and bad terrain, before ending this walk.
                    if (targetCell.Occupant != null) {
                        UpdatePosition(world.Grid.GetDirection(targetCell) - SpherePosition);
                    }
                    else {
                        UpdatePosition(SpherePosition - world.Grid.GetDirection(targetCell));
                    }
                    break;
                }
                if (Animator && !startedWalking) {
                    Animator.SetBool("isWalking", true);
                    startedWalking = true;
                }
                // Steps off the surface along the tangent; UpdatePosition then pulls the point
                // back to the radius.
                SpherePosition = transform.position + tangent * Speed * Time.deltaTime;
                UpdatePosition(tangent);
                Rotate();
                // Frees the old cell before claiming the new one; when both are the same cell, it
                // is claimed again right after.
                if (cell != null) {
                    cell.Occupant = null;
                }

                cell = world.Grid.GetCell(SpherePosition);
                cell.Occupant = gameObject;
                yield return null;
            }
            // Finishes turning toward the last target rotation before idling.
            while(Rotate()) {
                yield return null;
            }

            if (Animator) {
                Animator.SetBool("isWalking", false);
                if (Random.value < TimeoutChance) {
                    // Random.Range with ints excludes the upper bound, so this picks timeout01 or
                    // timeout02.
                    Animator.SetTrigger("timeout0" + Random.Range(1, 3));
                }
            }
            yield return new WaitForSeconds(Random.Range(MinIdleTime, MaxIdleTime));
            // Waits until the animator, if any, is back in "idle", so a timeout trigger plays out
            // before the next walk.
            while (Animator && !Animator.GetCurrentAnimatorStateInfo(0).IsName("idle")) {
                yield return null;
            }
        }
    }

    void Update () {
        // Clears tremors once TapTimeout has passed since the last tap.
        if (Animator && Time.time - lastTap > TapTimeout) {
            Animator.SetBool("tremors", false);
        }
    }

    /// <summary>
    /// Turns about AngleSpeed degrees per second: with 20 degrees left, AngleSpeed 40 and a 0.02 s
    /// frame, t is 0.04, a 0.8 degree step. Returns false once within 1 degree.
    /// </summary>
    bool Rotate () {
        var angle = Quaternion.Angle(transform.localRotation, targetRotation);
        if (angle < 1f) {
            return false;
        }
        transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, AngleSpeed * Time.deltaTime / angle);
        return true;
    }

    public void Tap () {
        if (Animator) {
            Animator.SetBool("tremors", true);
        }
        if (TapParticles) {
            TapParticles.Play();
        }
        // Also blocks the walking loop in Move until TapTimeout has passed.
        lastTap = Time.time;
    }

    void UpdatePosition (Vector3 forward) {
        // Uses the cell's own surface distance when known, else the world radius.
        var targetRadius =  cell != null && cell.Distance > 0 ? cell.Distance : world.Radius;
        if (flying) { targetRadius += flyingHeight; };
        // Jumps of over 5 units, such as from 0 on the first call, snap; smaller ones ease in by
        // 10% per call, so 10 toward 12 becomes 10.2.
        if (Mathf.Abs(radius - targetRadius) > 5f) {
            radius = targetRadius;
        }
        radius = Mathf.Lerp(radius, targetRadius, 0.1f);

        SpherePosition = SpherePosition.normalized * radius;
        transform.localPosition = SpherePosition;
        
        // The extra 90 degree turn about x maps the model's up axis onto the radial direction.
        targetRotation = Quaternion.LookRotation(SpherePosition, forward) * Quaternion.AngleAxis(90f, Vector3.right);

    }

    public void UpdateClothes () {
        int i, j;
        // Hides every outfit option first, so only the chosen one ends up visible.
        for (i = 0; i < Clothes.Length; i++) {
            for (j = 0; j < Clothes[i].Options.Length; j++) {
                if (Clothes[i].Options[j] != null) {
                    Clothes[i].Options[j].SetActive(false);
                }
            }
        }

        var age = Game.Instance.Incremental.LastUnlockedAge().Name;
        // In the Paleo age clothing needs the Cloth tech; without it every outfit option stays
        // hidden.
        var hasClothing = age != "Paleo" || Game.Instance.Incremental.IsTechUnlocked("Cloth");

        if (!hasClothing) {
            return;
        }

        var worldName = world == null ? string.Empty : world.World.Name;

        var dinoWear = ChooseClothes(Clothes, age, worldName);

        // With no outfit for the age, it is reported as missing clothes like an empty option.
        var optionIndex = dinoWear == null ? 0 : UnityEngine.Random.Range(0, dinoWear.Options.Length);
        // The chosen option's Animator becomes the dino's Animator; the old one's object is hidden
        // when it differs.
        if (dinoWear != null && dinoWear.Options[optionIndex] != null) {
            var animator = dinoWear.Options[optionIndex].GetComponent<Animator>();
            animator.gameObject.SetActive(true);
            if (animator != Animator) {
                Animator.gameObject.SetActive(false);
            }
            // Builds on the base controller, unwrapping a previous override so overrides never
            // stack.
            RuntimeAnimatorController rc = Animator.runtimeAnimatorController;
            if (rc is AnimatorOverrideController) {
                rc = (rc as AnimatorOverrideController).runtimeAnimatorController;
            }
            var overrideController = new AnimatorOverrideController(rc);
            var overrides = animator.GetComponent<AnimationOverride>();
            // Per-outfit clip overrides come from an optional AnimationOverride on the same
            // object.
            if (overrides) {
                overrideController.ApplyOverrides(overrides.OverridesDictionary);
            }
         
            animator.runtimeAnimatorController = overrideController;

            Animator = animator;
        }
        else {
            Debug.LogError("No clothes found for " + age + " and " + worldName);
        }

        // Resetting lastTap holds off walking for TapTimeout after a change of clothes.
        lastTap = Time.time;
    }

    /// <summary>
    /// Prefers an outfit matching both age and world, then any outfit for the age; entries without
    /// options are skipped, and null means none matched.
    /// </summary>
    public static DinoWear ChooseClothes (DinoWear[] clothes, string age, string world) {
        for (int i = 0; i < clothes.Length; i++) {
            if (age == clothes[i].Age && clothes[i].World == world && clothes[i].Options.Length > 0) {
                return clothes[i];
            }
        }

        for (int i=0; i < clothes.Length; i++) {
            if (age == clothes[i].Age && clothes[i].Options.Length > 0) {
                return clothes[i];
            }
        }

        return null;
    }


}


/// <summary>
/// One outfit entry: the age and world names it fits and the objects to pick one from.
/// </summary>
[System.Serializable]
public class DinoWear {
    public string Age;
    public string World;
    public GameObject[] Options;
}
