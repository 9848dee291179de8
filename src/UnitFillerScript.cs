using UnityEngine;
using UnityEngine.UI;

public class UnitFillerScript : MonoBehaviour
{

    public ScrollRect unitMenu;


    // Start is called before the first frame update
    void Start()
    {
        // Normalized position 1 is the top, so the list opens at its start.
        unitMenu.verticalNormalizedPosition = 1;
    }
}
