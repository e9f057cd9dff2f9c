/*
 * Deactivates its game object on start and whenever enabled, once a game instance exists and
 * reports low performance.
 */
using UnityEngine;

public class DisableOnLowPerformance : MonoBehaviour
{
    private void Start()
    {
        if (Game.HasInstance() && Game.Instance.LowPerformance)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (Game.HasInstance() && Game.Instance.LowPerformance)
        {
            gameObject.SetActive(false);
        }
    }
}
