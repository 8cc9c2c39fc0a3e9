/*
 * Destroys its whole game object as soon as it awakes, on scene load.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsBannerDestroy : MonoBehaviour
{
    public bool isDestroy;
    void Awake()
    {
        Destroy(this.gameObject);
    }
}
