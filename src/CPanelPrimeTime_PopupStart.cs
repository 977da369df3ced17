using UnityEngine;

/// <summary>
/// This component does nothing by itself and exists only to be attached to the start popup.
/// </summary>
public class CPanelPrimeTime_PopupStart : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
