using UnityEngine;

public class CarExit : MonoBehaviour
{
    public GameObject carObject;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

     /// <summary>
     /// Leaving the Map trigger means this car's exit sensor left the platform; the car starts its
     /// death.
     /// </summary>
     private void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag("Map")) {
            carObject.GetComponent<Car>().CarWillExit();
        }
    }
}
