/*
 * Static helpers shared by game code for finding objects in a hierarchy, splitting and filtering
 * strings, formatting times, spawning and destroying children, and picking random values. The
 * class keeps no state, so each method can be called on its own.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


public class VLab : MonoBehaviour
{
    public static GameObject findChildObj(Transform trans, string name)
    {
        // Searches trans itself and all its descendants, inactive ones included, and takes the
        // first whose name matches exactly.
        Transform child = trans.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == name);

        if (child == null)
            return null;
        return child.gameObject;
    }
    /// <summary>
    /// Splits on a one-character separator and drops spaces that would start a piece. Example: "a|
    /// b|c" gives "a", then "b", then "c", which is added when the last character is reached. A
    /// trailing separator adds no empty piece.
    /// </summary>
    public static List<string> parseString(string sourceText, string separator = "|")
    {
        List<string> returnResult = new List<string>();
        string temp = string.Empty;
        if (sourceText == string.Empty)
        {
            Debug.LogError("Источник, пустая строка");
            return returnResult;
        }
        else
        {
            for (var i = 0; i < sourceText.Length; i++)
            {
                string c = sourceText[i].ToString();
                if (c == separator)
                {
                    returnResult.Add(temp);
                    temp = string.Empty;
                }
                else if (!(temp == string.Empty && c == " "))
                {
                    temp += c;
                    if (i == sourceText.Length - 1)
                    {
                        returnResult.Add(temp);
                    }

                }
            }
        }
        return returnResult;
    }
    public static void destroyAllChild(Transform trans, GameObject exceptObj = null)
    {
        List<GameObject> childObjs = new List<GameObject>();
        // Only direct children are collected, and exceptObj is kept if it is one of them.
        for (int i = 0; i < trans.childCount; i++)
        {
            if (exceptObj == null || exceptObj != trans.GetChild(i).gameObject)
            {
                childObjs.Add(trans.GetChild(i).gameObject);
            }
        }
        foreach (GameObject child in childObjs)
        {
            MonoBehaviour.Destroy(child);
        }
    }

    public static void mixList(System.Collections.IList list)
    {
        // Shuffles in place by swapping each position with a random position from it to the end.
        for (int i = 0; i < list.Count; ++i)
        {
            // Random.Range with ints excludes the upper bound, so rnd lies in i..Count-1 and may
            // equal i.
            int rnd = UnityEngine.Random.Range(i, list.Count);
            var mem = list[i];
            list[i] = list[rnd];
            list[rnd] = mem;

        }
    }

    public static string timeString(float time, int kol = 1)
    {
        switch (kol)
        {
            case 0:
                return time.ToString("0");
            case 1:
                // Example: 125.7 gives "02:05". With kol 2 the hundredths are added, giving
                // "02:05:70".
                return Mathf.Floor(time / 60).ToString("00") + ":" + ((int)time % 60).ToString("00");
            case 2:
                return Mathf.Floor(time / 60).ToString("00") + ":" + ((int)time % 60).ToString("00") + ":" + (time % 1 * 100).ToString("00");

        }
        // Any kol other than 0, 1 or 2 falls back to the default float text.
        return time.ToString();
    }

    public static GameObject spawnObj(GameObject obj, Transform parent, Vector3 pos, Vector3 scale, bool isLocal)
    {
        GameObject spawned = Instantiate<GameObject>(obj, parent);
        spawned.transform.localScale = scale;
        spawned.transform.localRotation = Quaternion.identity;
        // isLocal picks whether pos is relative to parent or in world space.
        if (isLocal)
            spawned.transform.localPosition = pos;
        else
            spawned.transform.position = pos;
        return spawned;
    }

    public static GameObject spawnObj(GameObject obj, Transform parent)
    {
        GameObject spawned = Instantiate<GameObject>(obj, parent);
        spawned.transform.localScale = Vector3.one;
        spawned.transform.localPosition = Vector3.zero;
        spawned.transform.localRotation = Quaternion.identity;
        return spawned;
    }
   
    public static T randomElement<T>(IList<T> list)
    {
        if (list.Count < 1)
            return default(T);
        return list.ElementAt(UnityEngine.Random.Range(0, list.Count));
    }

    public static string StringFloat(string source)
    {
        // Example: "v1.2.3" is first stripped to "1.2.3", then the match keeps the leading "1.2".
        // Input with no digits yields an empty string.
        source = Regex.Replace(source, @"[^0-9\.]", string.Empty);
        Match match = new Regex("[0-9]*\\.?[0-9]*").Match(source);
        source = match.Value;
        return source;
    }

    public static Color Alpha(Color col, float alpha = 1)
    {
        return new Color(col.r, col.g, col.b, alpha);
    }
    // dopAngle - сдвиг угла в градусах
    public static float AngleForTwoPoint(Vector2 a, Vector2 b, float dopAngle = 0)
    {
        // Angle in degrees of the vector from b to a, in the range -180..180, plus dopAngle. For
        // a=(0,1) and b=(0,0) it gives 90.
        return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg + dopAngle;
    }
    public static bool Rbool(float v = 0.5f)
    {
        // Random.value covers 0..1 inclusive, so a v of 1 always returns true.
        return UnityEngine.Random.value <= v;
    }
    public static int FirstSibling(IList<Transform> list)
    {
        List<int> siblingIndexes = list.Select(item => item.GetSiblingIndex()).ToList();

        // Min throws on an empty list. The result is the list index of the transform with the
        // smallest sibling index, taking the first one on a tie.
        int minSibling = siblingIndexes.Min();

        return list.IndexOf(list.FirstOrDefault(x => x.GetSiblingIndex() == minSibling));
    }
}
