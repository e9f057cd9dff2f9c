/*
 * A Unity UI button that keeps clicking while held. OnPointerDown records the press time, and
 * Update invokes onClick first after FirstRepeatTime and then every RepeatTime until release. The
 * FirstTap, RepeatTap and RepeatEnd events, particles and click audio mark each phase.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RepeatButton : Button
{
	float FirstRepeatTime = 0.4f;
	float RepeatTime = 0.07f;
	public ParticleSystem TapParticles, HoldParticles;
	
	public event System.Action RepeatTap;
	public event System.Action RepeatEnd;
	public event System.Action FirstTap;
	
	public AudioEvent ClickAudio;
	
	bool isDown;
	float downTime;
	float lastRepeat;
	bool repeating;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		repeating = false;
		isDown = false;
	}
	
	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);	
		
		isDown = true;
		// Both get the same time so Update can tell the first repeat from later ones. While
		// lastRepeat equals downTime the 0.4 s delay applies, and after that 0.07 s applies; a
		// press at 10 s repeats at 10.4, 10.47, 10.54 and so on.
		lastRepeat = downTime = Time.time;
		
		if(TapParticles != null && interactable)
		{
            TapParticles.Play();
		}
		
		if(FirstTap != null)
		{
			FirstTap();
		}
		
		if(interactable && ClickAudio != null)
		{
			ClickAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
		}
	}
	
	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);	
		
		isDown = false;
	}
	
	void Update()
	{
		if(isDown && interactable)
		{
			if((lastRepeat == downTime && Time.time - lastRepeat >= FirstRepeatTime) || (lastRepeat != downTime && Time.time - lastRepeat >= RepeatTime))
			{
				if(ClickAudio)
				{
					ClickAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
				}
				
				onClick.Invoke();
				lastRepeat = Time.time;
				
				if(HoldParticles != null && !HoldParticles.isPlaying)
				{
					HoldParticles.Play();
				}
				
				if(RepeatTap != null)
				{
					RepeatTap();
				}
				
				repeating = true;
			}
		}
		else if(repeating)
		{
            // This runs on the first frame after release or loss of interactability that follows
            // at least one repeat, so a short tap never raises RepeatEnd.
            repeating = false;

            if (HoldParticles != null && HoldParticles.isPlaying)
            {
                HoldParticles.Stop();
            }

			if(RepeatEnd != null)
			{
				RepeatEnd();
			}
		}
	}
}
