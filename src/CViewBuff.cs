using UnityEngine;

/// <summary>
/// Shop buff view. Reset clears IsInit so that the next initialization runs again.
/// </summary>
public class CViewBuff : MonoBehaviour, IShopSubView
{
    bool IsInit;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Reset()
    {
        IsInit = false;
    }
}
