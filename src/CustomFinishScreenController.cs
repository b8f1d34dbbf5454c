/*
 * Holds no behaviour, since its Start and Update methods are empty.
 */
using UnityEngine;

public class CustomFinishScreenController : MonoBehaviour
{    
    void Start()
    {
      
    }
    
    void Update()
    {
        
    }
}
