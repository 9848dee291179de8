using UnityEngine;

public class LookAt : MonoBehaviour
{
    public GameObject target; 

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Re-aims every frame so it keeps facing a moving target.
        this.transform.LookAt(target.transform);
    }
}
