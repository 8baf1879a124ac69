/*
 * Tweens a confetti piece five units to a random side and ten units down over eight seconds, then
 * destroys it.
 */
using System;
using UnityEngine;

public class Confetti : MonoBehaviour
{



    #region UnityMethods

    void Start()
    {
        // A random value below zero gives +1, otherwise -1.
        float randomSide = UnityEngine.Random.Range(10f, -10f) < 0f ? 1f : -1f;
        LeanTween.move(gameObject, new Vector3(gameObject.transform.position.x + randomSide * 5, gameObject.transform.position.y - 10f, gameObject.transform.position.z + 0.1f), 8.0f).setOnComplete(DestroyObject);
    }

    void Update()
    {

    }

    /// <summary>
    /// Called once the move tween completes.
    /// </summary>
    void DestroyObject()
    {
        try
        {
            if (null != gameObject)
                Destroy(gameObject);
        }
        catch (Exception)
        {

        }
    }

    #endregion
}
