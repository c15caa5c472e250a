/*
 * Shows only the scene objects that belong to the current game mode each time the component is
 * enabled. OnEnable first turns off all four object groups through InactiveAll, then turns on the
 * group that matches SharedData's mode.
 */
using UnityEngine;

public class ActivateByGameMode : MonoBehaviour
{
    public GameObject[] stageModeObject;
    public GameObject[] survivorModeObject;
    public GameObject[] pvpModeObject;
    public GameObject[] BossModeObject;

    void OnEnable()
    {
        // Deactivating first means an object listed in two groups ends active if either of its
        // groups matches the mode, and a change of mode never leaves an older group on.
        InactiveAll();

        switch(SharedData.GetGameMode())
        {
        // Normal and Hell share the stage group. A mode with no case here leaves every group off.
        case GameMode.Normal:
        case GameMode.Hell:
            for(int i = 0; i < stageModeObject.Length; ++i)
            {
                stageModeObject[i].SetActive(true);
            }
            break;
        case GameMode.Survivor:
            for (int i = 0; i < survivorModeObject.Length; ++i)
            {
                survivorModeObject[i].SetActive(true);
            }
            break;
        case GameMode.PvP:
            for (int i = 0; i < pvpModeObject.Length; ++i)
            {
                pvpModeObject[i].SetActive(true);
            }
            break;
        case GameMode.Boss:
            for (int i = 0; i < BossModeObject.Length; ++i)
            {
                BossModeObject[i].SetActive(true);
            }
            break;
        }
    }

    void InactiveAll()
    {
        for (int i = 0; i < stageModeObject.Length; ++i)
        {
            stageModeObject[i].SetActive(false);
        }

        for (int i = 0; i < survivorModeObject.Length; ++i)
        {
            survivorModeObject[i].SetActive(false);
        }

        for (int i = 0; i < pvpModeObject.Length; ++i)
        {
            pvpModeObject[i].SetActive(false);
        }

        for (int i = 0; i < BossModeObject.Length; ++i)
        {
            BossModeObject[i].SetActive(false);
        }
    }
}
