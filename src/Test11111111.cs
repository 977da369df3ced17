using UnityEngine;


/// <summary>
/// Empty behaviour that does nothing each frame.
/// </summary>
public class Test11111111 : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

}
