/*
 * Keeps the camera trailing the player along z at the distance measured at Start, leaving the
 * camera's own x and y unchanged.
 */
using UnityEngine;

// Segue o jogador pela pista
public class CameraController : MonoBehaviour
{
    Vector3 offset;

    void Start()
    {
        // Player.controller must already be set when this Start runs.
        offset = transform.position - Player.controller.transform.position;
    }

    void Update()
    {
        Vector3 position = transform.position;
        position.z = Player.controller.transform.position.z + offset.z;
        transform.position = position;
    }
}
