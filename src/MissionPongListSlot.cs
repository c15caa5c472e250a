/*
 * Clicking this row launches the Pong app through AndroidManager.
 */
using UnityEngine;

public class MissionPongListSlot : MonoBehaviour
{
    private void OnClick()
    {
        AndroidManager.instance.LaunchPong();
    }
}
