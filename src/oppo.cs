/*
 * Button handlers that log a tag and forward more-games, exit and privacy clicks to the Constant
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
#pragma warning disable 618
public class oppo : MonoBehaviour
{
    public void More() {
        Debug.Log("jumpGame");
        Constant.instance.moreGame();
    }

    public void Close() {
        Debug.Log("exit");
        Constant.instance.exit();
    }

    public void Privacy() {
        Debug.Log("clickYS");
        Constant.instance.clickYS();
    }

}
