/*
 * MonoBehaviour holding a result string that starts empty and is reset to empty in Start.
 */
using UnityEngine;

internal class BattleRezult : MonoBehaviour
{
    internal string ResultText;

    public BattleRezult()
    {
        this.ResultText = string.Empty;
    }

    private void Start()
    {
        this.ResultText = string.Empty;
    }

    private void SetResultText(string str)
    {
        this.ResultText = str;
    }
}
