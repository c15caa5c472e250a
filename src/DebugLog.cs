/*
 * Forwards messages to Unity's log or warning output only when ServerInfo.type is anything other
 * than "LIVE".
 */
using UnityEngine;

public class DebugLog
{
    public static void Print(object message)
    {
        if (!(ServerInfo.type != "LIVE"))
            return;
        Debug.Log(message);
    }

    public static void Warning(object message)
    {
        if (!(ServerInfo.type != "LIVE"))
            return;
        Debug.LogWarning(message);
    }
}
