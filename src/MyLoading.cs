/*
 * Loading scene that waits two seconds after Start and then loads the scene at build index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
#pragma warning disable 618
public class MyLoading : MonoBehaviour
{
    void Start()
    {
        StartCoroutine("DelayToInvokeDo");
    }
    IEnumerator DelayToInvokeDo()
    {
        //等待n秒 
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(1);
          
    }
}
