using UnityEngine;

public class LookAtCamera : MonoBehaviour 
{
    // Update is called once per frame
    void Update()
    {
        // The flipped up vector turns the object upside down compared with a plain LookAt.
        transform.LookAt(Camera.main.transform.position, -Vector3.up);
    }
}
