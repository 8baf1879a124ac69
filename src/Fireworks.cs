/*
 * Lifts the firework one unit over 0.15 seconds, then bursts it into fifteen copies of each
 * confetti prefab at its position.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour
{

    GameObject[] confetties;

    #region UnityMethods

    void Start()
    {
        LeanTween.move(gameObject, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, gameObject.transform.position.z + 0.1f), 0.15f).setOnComplete(createConfetti);
    }

    void Update()
    {

    }

    void createConfetti()
    {
        // With 3 prefabs this spawns 45 pieces, cycling through them as 0,1,2,0,1,2.
        for (int i = 0; i < confetties.Length * 15; i++)
        {
            Instantiate(confetties[i % confetties.Length], gameObject.transform.position, Quaternion.identity);
        }
    }

    #endregion

}
