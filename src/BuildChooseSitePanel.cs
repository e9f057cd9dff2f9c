
/*
 * Panel that only wires its Close button to Pop.
 */
using UnityEngine.UI;

public class BuildChooseSitePanel : Panel
{
	public Button Close;

	public override void Start()
	{
		base.Start();
		Close.onClick.AddListener(Pop);
	}
}
