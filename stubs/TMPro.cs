// Stand-in for TextMeshPro's input validator base (TMPro): the validators of src/TMPro derive from it.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
