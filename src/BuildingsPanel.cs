
/*
 * Starts a coroutine on Gui.Instance that yields each frame until Game.Instance.Ready is true and
 * then ends.
 */
using System.Collections;
using UnityEngine;

public class BuildingsPanel : Panel
{

    public override void Start()
    {
        base.Start();
        Gui.Instance.StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        while (!Game.Instance.Ready)
        {
            yield return null;
        }
    }
}   
