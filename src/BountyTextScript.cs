/*
 * Turns a text mesh to face along the main camera, then raises it 0.2 units and lowers its alpha
 * each frame, destroying it a second after the fade.
 */
using System.Collections;
using UnityEngine;

public class BountyTextScript : MonoBehaviour
{

    float lerpAmount;

    // Start is called before the first frame update
    void Start()
    {
        this.transform.rotation = Camera.main.transform.rotation;
        StartCoroutine("TextAnim");
    }


    IEnumerator TextAnim()
    {
        lerpAmount = 0;
        while (lerpAmount < 1)
        {
            this.transform.position = this.transform.position + Vector3.up / 5;

            var c = this.GetComponent<TextMesh>().color;
            c.a = Mathf.Lerp(1, 0, lerpAmount);
            this.GetComponent<TextMesh>().color = c;
            // Steps of 0.01 make the fade last about 100 frames.
            lerpAmount += 0.01f;
            yield return null;

        }
        Destroy(this.gameObject, 1);
    }

}
