using UnityEngine;

/// <summary>
/// A purchase opens every item for good: PlayerPrefs "item"+i is what loadOpenItem reads on the
/// next start.
/// </summary>
public class MyReward : MonoBehaviour
{
    public void buySuccess()
    {
        for (int i = 0; i < Game.instance.openItemL.Count; i++)
        {
            PlayerPrefs.SetInt("item" + i, 1);
            Game.instance.openItemL[i] = true;
        }
        Game.instance.showChoose();
    }
}
