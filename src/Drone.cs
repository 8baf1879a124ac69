/*
 * Moves the object around an ellipse centred on its local origin, with radii radiusX and radiusY.
 * A repeating LeanTween value sweeps an angle from 0 to 2π times direction over speed seconds, and
 * each update sets local X to radiusX·cos and Y to radiusY·sin while keeping Z.
 */
using UnityEngine;

public class Drone : MonoBehaviour
{
    public float radiusX = +2.0f;
    public float radiusY = +2.0f;
    public float speed = 2.5f;
    /// <summary>
    /// A negative value makes the angle decrease, so the object circles clockwise.
    /// </summary>
    public float direction = 1;
    void Start()
    {        
        speed = 2.75f;
        LeanTween.value(gameObject, 0f, (Mathf.PI * 2)*direction, speed).setOnUpdate((float value) => {
            
            float tx = radiusX * Mathf.Cos(value);
            float ty = radiusY * Mathf.Sin(value);
            if(null != this)
            { 
                this.gameObject.transform.localPosition = new Vector3(tx, ty, this.gameObject.transform.localPosition.z);
            }
        }).setLoopClamp();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
