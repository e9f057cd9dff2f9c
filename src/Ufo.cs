/*
 * Flies one UFO as a coroutine: a two-second straight approach to a random point at Height, then
 * wandering along the sphere until its time runs out, it is tapped, the GUI fully hides or camera
 * drag is disabled. It then either crashes with a currency reward or leaves at rising speed, and
 * finally destroys its own object. Hit reports a mission event and sets the flag the flight loop
 * reads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class Ufo : MonoBehaviour
{
	public float Height = 37.5f;
	public float MinSpeed = 40;
	public float MaxSpeed = 120;
	public float MaxDirChange = 10;
	public float DirChangeChance = 0.02f;
	public PlayableDirector HitTimeline;

	public AudioEvent ArriveAudio, LoopAudio, LeaveAudio, CrashAudio;
	public AudioSource AudioSource;

	public float MinLoopVolume = 0.5f;
    public float MaxLoopVolume = 1f;
    public float MinLoopDistance = -10;
    public float MaxLoopDistance = 20;

	bool hit;

	public IEnumerator Fly()
	{
		gameObject.SetActive(true);

		// One draw sets both speed and reward, so faster UFOs pay more.
		float randomDraw = UnityEngine.Random.value;

		ArriveAudio.Play(AudioSource);

		hit = false;

		float speed = Mathf.Lerp(MinSpeed, MaxSpeed, randomDraw);
		Vector3 endPosition = UnityEngine.Random.onUnitSphere * Height;
		float approachTime = 2;
		Vector3 approachVelocity = new Vector3(-endPosition.z, endPosition.y, endPosition.x).normalized * speed;
		// Starting two seconds of travel behind the end point gives a straight approach at the
		// chosen speed.
		Vector3 startPosition = endPosition + -approachVelocity * approachTime;
		float startT = Time.time;
		while(Time.time - startT < approachTime)
		{
			float t = (Time.time - startT) / approachTime;
			transform.position = Vector3.Lerp(startPosition, endPosition, t);
			UpdateRotation();
			yield return null;
		}

		LoopAudio.Play(AudioSource);

		// Integer Random.Range excludes 20, so 8 to 19 seconds, counted from startT and so
		// including the approach.
		int flyTime = UnityEngine.Random.Range(8, 20);
		// Rotation carrying the current direction to where one second of motion ends; Slerp by
		// deltaTime applies that fraction each frame, keeping the distance from the centre at
		// Height.
		Quaternion wanderRotation = Quaternion.FromToRotation(endPosition.normalized, (endPosition + approachVelocity).normalized);
		Vector3 wanderDirection = approachVelocity;
		float turnAmount = UnityEngine.Random.Range(-MaxDirChange, MaxDirChange);
		
		while(Time.time - startT < flyTime && !hit && Gui.Views.GlobalHideMask != PanelMask.Full)
		{
			if(!Game.Instance.WorldCamera.EnableDrag)
				break;

			Vector3 wanderPos = Quaternion.Slerp(Quaternion.identity, wanderRotation, Time.deltaTime) * transform.position;
			wanderDirection = (wanderPos - transform.position).normalized * speed;
			transform.position = wanderPos;
			UpdateRotation();

            // Each frame the heading turns by turnAmount degrees about the radial axis, and with
            // chance DirChangeChance per frame a new turn is drawn.
            Quaternion turn = Quaternion.AngleAxis(turnAmount, transform.position.normalized);
			wanderRotation = Quaternion.FromToRotation(wanderPos.normalized, (wanderPos + turn * wanderDirection).normalized);
            if(Random.value < DirChangeChance)
				turnAmount = Random.Range(-MaxDirChange, MaxDirChange);

			Vector3 cameraPosition = Game.Instance.WorldCamera.Camera.transform.InverseTransformPoint(transform.position);
			Vector3 planetPosition = Game.Instance.WorldCamera.Camera.transform.InverseTransformPoint(Vector3.zero);
			// Positive when the UFO is nearer the camera than the planet centre.
			float distanceFromPlanet = planetPosition.z - cameraPosition.z;

            // Mathf.Lerp clamps; with the defaults, a distance of 5 gives t 0.5 and volume 0.75.
            AudioSource.volume = Mathf.Lerp(MinLoopVolume, MaxLoopVolume, ((distanceFromPlanet - MinLoopDistance) / (MaxLoopDistance - MinLoopDistance)));
            
			yield return null;
		}

		AudioSource.volume = 1f;
		if(hit)
		{
			CrashAudio.Play(AudioSource);

			float ufoRewardTime = Mathf.Lerp((float)GameVars.MinUfoRewardTime.TotalSeconds, (float)GameVars.MaxUfoRewardTime.TotalSeconds, randomDraw);
			BigNum reward = (Game.Instance.Incremental.CurrencyPerSecond * ufoRewardTime).Round();

			IncrementalAmount incrementalAmount = new IncrementalAmount(IncrementalCurrency.Taps, reward);
			// Ufos spawns only when a building exists, which this index needs.
			IncrementalCurrency rewardCurrency = Game.Instance.Incremental.Buildings[UnityEngine.Random.Range(0, Game.Instance.Incremental.Buildings.Count)].GenerationCurrency(Game.Instance.Incremental);
			incrementalAmount = Game.Instance.Incremental.AmountToCurrency(incrementalAmount, rewardCurrency);
			Game.Instance.Incremental.IncrementAmount(incrementalAmount);

			HitTimeline.Play();
			Gui.Views.UfoBonus.Show(incrementalAmount, transform.position);			

			// The object stays until both the timeline and the crash audio finish.
			while(HitTimeline.state == PlayState.Playing || AudioSource.isPlaying)
				yield return null;
		}
		else
		{
			LeaveAudio.Play(AudioSource);	

			startT = Time.time;
			while(Time.time - startT < approachTime)
			{
				transform.position += wanderDirection * Time.deltaTime;
				// The exit speeds up by 10% per frame for two seconds.
				wanderDirection *= 1.1f;
				UpdateRotation();

				yield return null;
			}
		}

		Destroy(gameObject);
	}

	void UpdateRotation()
	{
		transform.rotation = Quaternion.FromToRotation(Vector3.up, transform.position.normalized);
	}

	public void Hit()
	{
		MissionsManager.Inst.MissionEvent(MissionData.MissionType.TapUFO);
		hit = true;
	}
}
