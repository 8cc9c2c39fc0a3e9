/*
 * Holds inspector references to objects to disable or enable, a grid layout and rect transforms,
 * with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class iOSTweaks : MonoBehaviour
{
    public GameObject[] disableGameObjects;
    public GameObject[] enableGameObject;
    public GridLayoutGroup chooseTopPad;
    public RectTransform[] gameSoundMode;
}
