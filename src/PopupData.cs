using UnityEngine;

public class PopupData : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void OnEventClose()
    {
        AudioController.Play("sfx_click");
        // Hide clears IsActive so the manager accepts the next OpenPopup.
        Destroy(gameObject);
        PopupManager.Instance.Hide();
    }
}
