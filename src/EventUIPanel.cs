using UnityEngine;

// 이벤트별 특수 옵젝. 추후 각각 담당하는 스크립트에 각각 data control 만들고 그 속에 포함시킬 것.
public class EventUIPanel : MonoBehaviour {
    public GameObject[] halloweenObject;

    void Start () {
      // Each listed object is set explicitly, so it is shown only in the Halloween lobby.
      if (UserManager.instance.TimedInfo == LobbyBg.Halloween) {
        foreach (GameObject o in halloweenObject) {
                o.SetActive(true);
            }
        }
        else {
            foreach (GameObject o in halloweenObject) {
                o.SetActive(false);
            }
        }
    }
}
