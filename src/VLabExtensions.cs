using UnityEngine;

public static class VLabExtensions
{
    /// <summary>
    /// trans.findChildObj(name) is VLab.findChildObj(trans, name).
    /// </summary>
    public static GameObject findChildObj(this Transform trans, string name)
    {
        return VLab.findChildObj(trans, name);
    }
}
