/*
 * A Button holding a boolean; setting Toggle activates the On object and graphic or the Off ones,
 * skipping any left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : Button
{
	public GameObject On, Off;
	
	public Graphic OnGraphic, OffGraphic;
	
	bool toggle;
	public bool Toggle
	{
		get
		{
			return toggle;
		}

		set
		{
			toggle = value;
			
			if(On)
			{
				On.SetActive(toggle);
			}
			
			if(Off)
			{
				Off.SetActive(!toggle);
			}
			
			if(OnGraphic)
			{
				OnGraphic.enabled = toggle;
			}
			
			if(OffGraphic)
			{
				OffGraphic.enabled = !toggle;
			}
		}
	}
}
