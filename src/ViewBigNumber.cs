using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a big number as its value text and its unit word, e.g. "$1.5" and "million".
/// </summary>
public class ViewBigNumber : MonoBehaviour
{
    public Text TextNumber;
    public Text TextUnit;

    public void SetData(double value, string prefix)
    {
        string number, unit;
        BigNumberHelper.ToBigNumberString(value, out number, out unit);

        TextNumber.text = prefix + number;
        TextUnit.text = unit;
    }
}
